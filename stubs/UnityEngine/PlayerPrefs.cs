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
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Read from the file on first use, and again when the folder changes or the host starts anew.
        static Store Current
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        internal static void Reload()
        {
            store = null;
        }

        // Floats are kept as round-trip text, so a saved value reads back exactly.
        public static float GetFloat(string key) =>
            Current.floats.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;

        public static void SetFloat(string key, float value)
        {
            Current.strings.Remove(key);
            Current.floats[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string GetString(string key) => Current.strings.TryGetValue(key, out string v) ? v : "";

        public static void SetString(string key, string value)
        {
            Current.floats.Remove(key);
            Current.strings[key] = value ?? "";
        }

        public static bool HasKey(string key) => Current.floats.ContainsKey(key) || Current.strings.ContainsKey(key);

        /// <summary>
        /// Nothing reaches the file unless Save is called; Unity also writes the prefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented));
        }
    }
}
