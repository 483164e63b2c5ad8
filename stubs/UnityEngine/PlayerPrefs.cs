// Stand-in for Unity's PlayerPrefs (engine stand-in: a JSON file PlayerPrefs.json under Application.persistentDataPath, written at every change).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal class Data
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        internal static Data _data;
        static string _path;

        static Data D
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                // The store is read again whenever Application.persistentDataPath changes, so a
                // new folder starts from its own file or empty, unlike Unity, whose PlayerPrefs
                // live in a per-platform store (registry, plist, shared preferences) that does not
                // follow that path.
                if (_data == null || _path != path)
                {
                    _path = path;
                    try { _data = File.Exists(path) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(path)) : null; }
                    catch (JsonException) { _data = null; }
                    _data = _data ?? new Data();
                }
                return _data;
            }
        }

        public static bool HasKey(string key) => D.Ints.ContainsKey(key) || D.Floats.ContainsKey(key) || D.Strings.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => D.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => D.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, () => D.Ints[key] = value);
        public static void SetFloat(string key, float value) => Set(key, () => D.Floats[key] = value);
        public static void SetString(string key, string value) => Set(key, () => D.Strings[key] = value);

        // A key holds one type at a time: setting it drops its value of any other type.
        static void Set(string key, System.Action set)
        {
            D.Ints.Remove(key);
            D.Floats.Remove(key);
            D.Strings.Remove(key);
            set();
            Save();
        }

        public static void Save()
        {
            var data = D;
            File.WriteAllText(_path, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
