// Stand-in for Unity's PlayerPrefs (UnityEngine): ints, floats and strings kept in the JSON file
// PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store != null && loadedFrom == path) return store;
                loadedFrom = path;
                store = null;
                try { if (File.Exists(path)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
                catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
                return store ?? (store = new Store());
            }
        }
        static void Write() { var d = Data; File.WriteAllText(loadedFrom, JsonSerializer.Serialize(d)); }
        static void Remove(Store d, string key) { d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each Set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { var d = Data; Remove(d, key); d.ints[key] = value; Write(); }
        public static void SetFloat(string key, float value) { var d = Data; Remove(d, key); d.floats[key] = value; Write(); }
        public static void SetString(string key, string value) { var d = Data; Remove(d, key); d.strings[key] = value ?? ""; Write(); }
        public static bool HasKey(string key) { var d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(Data, key); Write(); }
        public static void DeleteAll() { Data.ints.Clear(); store.floats.Clear(); store.strings.Clear(); Write(); }
        public static void Save() => Write();

        internal static void ResetCache() { store = null; loadedFrom = null; }
    }
}
