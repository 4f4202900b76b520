// Stand-in for UnityEngine.PlayerPrefs: keys and values kept in a file under
// Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
        }

        static void Write(Dictionary<string, string> prefs)
        {
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        /// <summary>
        /// Writes to disk on every call, where the engine keeps changes in memory until Save or
        /// quitting.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static void DeleteAll() { File.Delete(FilePath); }
        public static void Save() { if (!File.Exists(FilePath)) Write(new Dictionary<string, string>()); }
    }
}
