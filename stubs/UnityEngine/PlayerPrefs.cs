// Stand-in for the Unity engine: PlayerPrefs, kept in <Application.persistentDataPath>/playerprefs.json and
// written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, int> cache;
        static string cachePath;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        // Loaded from the file on first use, and again when the data folder changes.
        static Dictionary<string, int> Prefs
        {
            get
            {
                string path = FilePath;
                if (cache == null || cachePath != path)
                {
                    cachePath = path;
                    cache = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
                }
                return cache;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        internal static void DropCache() { cache = null; cachePath = null; }
    }
}
