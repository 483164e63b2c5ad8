// Stand-in for Unity's Resources (engine stand-in: files under EngineHost.ResourcesPath).
// A path has no extension and is matched without regard to case. What a file gives:
//   .csv .txt .json .bytes .xml  -> TextAsset (text and bytes)
//   .prefab                      -> a prefab GameObject: one component type name a line (full or short name;
//                                   empty lines and lines starting with # are skipped); its fields are filled as a prefab's
//   .asset                       -> a ScriptableObject: a JSON object of its serialized fields (JsonUtility rules), of the
//                                   requested type, or, when a base type is requested, of the type named by an "m_Script" member
//   any other file (art)         -> a blank asset of the requested type named after the file
// Sprite, Texture2D, AudioClip, Font, Material and AnimationClip load as blank assets even with no file:
// the repository never had the art. A missing text, prefab or asset gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (!_cache.TryGetValue(key, out var asset) || !asset)
            {
                string file = Assets.FindFile(EngineHost.ResourcesPath, path, systemTypeInstance);
                // A prefab is one object whatever the type asked for.
                bool prefab = file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
                if (!(prefab && _cache.TryGetValue(file, out asset) && asset))
                    asset = file != null
                        ? Assets.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), systemTypeInstance)
                        : Assets.ArtAlways.Contains(systemTypeInstance.Name) ? Assets.Placeholder(systemTypeInstance, Path.GetFileName(path)) : null;
                if (asset is null) return null;
                _cache[key] = asset;
                if (prefab) _cache[file] = asset;
            }
            return Assets.As(asset, systemTypeInstance);
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // What Resources and AssetBundle make of a file.
    internal static class Assets
    {
        static readonly string[] TextExtensions = { ".csv", ".txt", ".json", ".bytes", ".xml" };
        internal static readonly HashSet<string> ArtAlways = new HashSet<string> { "Sprite", "Texture2D", "AudioClip", "Font", "Material", "AnimationClip" };
        static readonly Dictionary<string, string> ArtByExtension = new Dictionary<string, string>
        {
            [".png"] = "Texture2D", [".jpg"] = "Texture2D", [".jpeg"] = "Texture2D", [".psd"] = "Texture2D", [".tga"] = "Texture2D",
            [".wav"] = "AudioClip", [".mp3"] = "AudioClip", [".ogg"] = "AudioClip", [".ttf"] = "Font", [".otf"] = "Font",
            [".mat"] = "Material", [".anim"] = "AnimationClip",
        };

        static bool Fits(string ext, Type type)
        {
            ext = ext.ToLowerInvariant();
            if (TextExtensions.Contains(ext)) return type.IsAssignableFrom(typeof(TextAsset));
            if (ext == ".prefab") return type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
            if (ext == ".asset") return type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type);
            return type == typeof(Object) || !(typeof(TextAsset).IsAssignableFrom(type) || typeof(GameObject) == type
                || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type));
        }

        // The file for a path without extension, each segment matched without regard to case.
        internal static string FindFile(string root, string path, Type type)
        {
            var parts = path.Replace('\\', '/').Trim('/').Split('/');
            string dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f =>
                string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)
                && !f.EndsWith(".meta") && Fits(Path.GetExtension(f), type));
        }

        internal static Object Make(string name, string ext, byte[] bytes, Type type)
        {
            ext = ext.ToLowerInvariant();
            Object asset;
            if (type == typeof(AssetBundleManifest)) asset = AssetBundleManifest.Parse(Text(bytes));
            else if (TextExtensions.Contains(ext)) asset = new TextAsset(bytes);
            else if (ext == ".prefab") asset = Prefab(name, Text(bytes));
            else if (ext == ".asset") asset = Scriptable(Text(bytes), type);
            else asset = Placeholder(type == typeof(Object) && ArtByExtension.TryGetValue(ext, out var art) ? typeof(Object).Assembly.GetType("UnityEngine." + art) : type, name);
            if (asset is null) return null;
            asset.name = name;
            return asset;
        }

        internal static Object As(Object asset, Type type) => asset is GameObject go && typeof(Component).IsAssignableFrom(type)
            ? go.GetComponent(type) : type.IsInstanceOfType(asset) ? asset : null;

        static string Text(byte[] bytes) => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();

        // A blank asset (art the repository never had).
        internal static Object Placeholder(Type type, string name)
        {
            if (type == null || type.IsAbstract || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)
                || typeof(ScriptableObject).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static GameObject Prefab(string name, string text)
        {
            var types = new List<Type>();
            foreach (var line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var t = EngineHost.FindType(line, typeof(Component));
                if (t == null) Debug.LogError("Prefab " + name + ": no component type " + line);
                else types.Add(t);
            }
            var go = EngineHost.CreatePrefab(name, types.ToArray());
            EngineHost.FillPendingPrefabs(EngineHost._pendingPrefabs[EngineHost._pendingPrefabs.Count - 1]);
            return go;
        }

        static ScriptableObject Scriptable(string json, Type type)
        {
            if (type == typeof(ScriptableObject) || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var script = (string)JObject.Parse(json)["m_Script"];
                type = script == null ? null : EngineHost.FindType(script, typeof(ScriptableObject));
            }
            if (type == null) return null;
            var asset = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(json, asset);
            return asset;
        }
    }
}
