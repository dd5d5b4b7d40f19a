// Stand-in for Unity's PlayerPrefs: values kept in memory, written to one JSON file on Save and
// read back on first use. The host sets the file's path; without one nothing is written.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        private static string _path;
        private static Dictionary<string, object> _values;

        private class StoredFile {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        /// <summary>Setting the path drops the values in memory, so the next use reads that file.</summary>
        public static string path {
            // Unity's PlayerPrefs has no such property; its storage place is fixed per platform.
            get { return _path; }
            set { _path = value; _values = null; }
        }

        private static Dictionary<string, object> Values {
            get {
                if (_values == null) {
                    _values = new Dictionary<string, object>();
                    if (_path != null && File.Exists(_path)) {
                        StoredFile stored = JsonConvert.DeserializeObject<StoredFile>(File.ReadAllText(_path));
                        foreach (KeyValuePair<string, int> pair in stored.ints) _values[pair.Key] = pair.Value;
                        foreach (KeyValuePair<string, float> pair in stored.floats) _values[pair.Key] = pair.Value;
                        foreach (KeyValuePair<string, string> pair in stored.strings) _values[pair.Key] = pair.Value;
                    }
                }
                return _values;
            }
        }

        /// <summary>
        /// Nothing reaches disk in this stub until Save is called, while Unity also writes the
        /// prefs when the application quits.
        /// </summary>
        public static void Save() {
            if (_path == null) {
                return;
            }
            StoredFile stored = new StoredFile();
            foreach (KeyValuePair<string, object> pair in Values) {
                if (pair.Value is int i) stored.ints[pair.Key] = i;
                else if (pair.Value is float f) stored.floats[pair.Key] = f;
                else stored.strings[pair.Key] = (string)pair.Value;
            }
            File.WriteAllText(_path, JsonConvert.SerializeObject(stored, Formatting.Indented));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void SetString(string key, string value) => Values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
    }
}
