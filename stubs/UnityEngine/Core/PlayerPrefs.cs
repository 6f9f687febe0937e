// Stand-in for UnityEngine.PlayerPrefs (the engine is absent): a key-value store kept in memory and saved to a JSON file the host names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        private static string file;

        /// Host hook: the file that Save writes (null = memory only). Setting it loads that file, if present.
        public static string StandInFile
        {
            get { return file; }
            set
            {
                // Setting a file reads it at once. Unity loads saved preferences by itself at
                // startup, but this stub starts empty until the host names a file.
                file = value;
                if (file != null && File.Exists(file)) Load();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            store[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            store[key] = value;
        }

        public static void SetString(string key, string value)
        {
            store[key] = value ?? "";
        }

        public static void DeleteAll()
        {
            store.Clear();
        }

        /// Writes the store as one JSON object: ints as integers, floats always with a point or exponent, strings as strings.
        public static void Save()
        {
            // With no file named, Save keeps nothing beyond memory, whereas Unity writes
            // preferences to the platform's storage.
            if (file == null) return;
            StringBuilder sb = new StringBuilder("{\n");
            int n = 0;
            foreach (KeyValuePair<string, object> entry in store)
            {
                sb.Append("  ").Append(JsonSerializer.Serialize(entry.Key)).Append(": ");
                if (entry.Value is int i) sb.Append(i.ToString(CultureInfo.InvariantCulture));
                else if (entry.Value is float f) sb.Append(FloatText(f));
                else sb.Append(JsonSerializer.Serialize((string)entry.Value));
                sb.Append(++n < store.Count ? ",\n" : "\n");
            }
            sb.Append("}\n");
            string directory = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            string temporary = file + ".tmp";
            File.WriteAllText(temporary, sb.ToString());
            File.Move(temporary, file, true);
        }

        private static string FloatText(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) return "0.0";
            string s = f.ToString("R", CultureInfo.InvariantCulture);
            return s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s;
        }

        private static void Load()
        {
            store.Clear();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in document.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.String) store[p.Name] = p.Value.GetString();
                    else if (p.Value.ValueKind != JsonValueKind.Number) continue;
                    else if (p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) store[p.Name] = (float)p.Value.GetDouble();
                    else store[p.Name] = p.Value.GetInt32();
                }
            }
        }

        internal static void ClearMemory()
        {
            store.Clear();
        }
    }
}
