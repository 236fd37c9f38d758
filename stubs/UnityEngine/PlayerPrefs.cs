// Stand-in for UnityEngine.PlayerPrefs: values kept in a file under the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly string _file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        private static Dictionary<string, string> _values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(_file))
                        foreach (string line in File.ReadAllLines(_file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return _values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(_file, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value.Replace("\n", " "));
        }
    }
}
