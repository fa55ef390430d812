// Stand-in for Unity's PlayerPrefs (UnityEngine): saved in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> floats = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Current
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                    store = store ?? new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        internal static void Reload()
        {
            store = null;
            loadedFrom = null;
        }

        static void Remove(string key)
        {
            Store s = Current;
            s.floats.Remove(key);
            s.ints.Remove(key);
            s.strings.Remove(key);
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue) =>
            Current.floats.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Current.floats[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) =>
            Current.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Current.ints[key] = value;
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) =>
            Current.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Remove(key);
            Current.strings[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.floats.ContainsKey(key) || s.ints.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
            loadedFrom = FilePath;
        }

        public static void Save()
        {
            Store s = Current;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s, Formatting.Indented));
        }
    }
}
