// Stand-in for Unity's AssetBundle, AssetBundleManifest, Hash128 and the bundle requests (engine stand-in: a bundle is a zip file).
// Each zip entry is an asset named by its path; GetAllAssetNames gives the paths lowercased ("assets/.../x.prefab").
// LoadAsset matches a name to an entry by full path (with or without extension) or by file name, without regard to case.
// Entries are read as in Resources.cs: text -> TextAsset, .prefab -> prefab, .asset -> ScriptableObject JSON, art -> blank asset.
// The manifest bundle holds an entry named AssetBundleManifest (any extension or folder), a JSON object:
//   { "bundles": [ { "name": "preset/hall", "hash": "<32 hex digits>", "dependencies": [ "common" ] } ] }
// Bundle names are lowercase; a name with a dot ("name.variant") is a variant.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (File.Exists(path)) return Open(File.ReadAllBytes(path), Path.GetFileName(path));
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary) => Open(binary, "");

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The bundle is loaded at once, and the request is already done when it is returned,
            // unlike Unity, which completes it over later frames.
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Complete();
            return request;
        }

        static AssetBundle Open(byte[] data, string name)
        {
            try
            {
                var bundle = new AssetBundle { name = name };
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0))
                    {
                        var ms = new MemoryStream();
                        using (var s = entry.Open()) s.CopyTo(ms);
                        bundle._entries[entry.FullName] = ms.ToArray();
                    }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + name + "'.");
                return null;
            }
        }

        public string[] GetAllAssetNames() => _entries.Keys.Select(k => k.ToLowerInvariant()).ToArray();

        string Find(string name)
        {
            bool Is(string a) => string.Equals(a, name, StringComparison.OrdinalIgnoreCase);
            return _entries.Keys.FirstOrDefault(k => Is(k))
                ?? _entries.Keys.FirstOrDefault(k => Is(Path.ChangeExtension(k, null)) || Is(Path.GetFileName(k)) || Is(Path.GetFileNameWithoutExtension(k)));
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            string entry = name == null ? null : Find(name);
            if (entry == null) return null;
            string key = entry + (entry.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) ? "" : "|" + type.FullName);
            if (!_loaded.TryGetValue(key, out var asset) || !asset)
                asset = _loaded[key] = Assets.Make(Path.GetFileNameWithoutExtension(entry), Path.GetExtension(entry), _entries[entry], type);
            return Assets.As(asset, type);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            // The load is synchronous, so the request is done on return, unlike Unity, where it
            // finishes on a later frame.
            var request = new AssetBundleRequest { asset = LoadAsset(name, typeof(T)) };
            request.Complete();
            return request;
        }

        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            // Only the main asset is returned, never its sub-assets, unlike Unity, which returns
            // the main asset together with its sub-assets.
            var asset = LoadAsset<T>(name);
            return asset == null ? new T[0] : new[] { asset };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in _loaded.Values) EngineHost.DestroyNow(asset);
            _loaded.Clear();
            _destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        readonly List<(string name, string hash, string[] dependencies)> _bundles = new List<(string, string, string[])>();

        internal static AssetBundleManifest Parse(string json)
        {
            var manifest = new AssetBundleManifest();
            foreach (var b in JObject.Parse(json)["bundles"] ?? new JArray())
                manifest._bundles.Add(((string)b["name"], (string)b["hash"], b["dependencies"]?.ToObject<string[]>() ?? new string[0]));
            return manifest;
        }

        int Index(string name) => _bundles.FindIndex(b => b.name == name);

        public string[] GetAllAssetBundles() => _bundles.Select(b => b.name).ToArray();
        public string[] GetAllAssetBundlesWithVariant() => _bundles.Select(b => b.name).Where(n => n.Contains('.')).ToArray();
        public Hash128 GetAssetBundleHash(string assetBundleName) => Index(assetBundleName) is int i && i >= 0 ? Hash128.Parse(_bundles[i].hash) : new Hash128();

        // Direct and indirect dependencies.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Stack<string>(new[] { assetBundleName });
            while (todo.Count > 0)
            {
                int i = Index(todo.Pop());
                if (i < 0) continue;
                foreach (var d in _bundles[i].dependencies)
                    if (!all.Contains(d) && !string.Equals(d, assetBundleName, StringComparison.OrdinalIgnoreCase))
                    {
                        all.Add(d);
                        todo.Push(d);
                    }
            }
            return all.ToArray();
        }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong _high, _low;

        Hash128(ulong high, ulong low)
        {
            _high = high;
            _low = low;
        }

        // 32 hex digits; a shorter or invalid string gives what parses of it, zeros elsewhere.
        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").Trim().ToLowerInvariant().PadRight(32, '0');
            ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var high);
            ulong.TryParse(s.Substring(16, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var low);
            return new Hash128(high, low);
        }

        public bool isValid => _high != 0 || _low != 0;
        public override string ToString() => _high.ToString("x16") + _low.ToString("x16");
        public bool Equals(Hash128 other) => _high == other._high && _low == other._low;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => HashCode.Combine(_high, _low);
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }
}
