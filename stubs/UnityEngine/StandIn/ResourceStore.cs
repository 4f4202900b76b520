// Stand-in-only counterpart of the game's Resources folders: the host part (the start, a test)
// puts here, under a path, the assets that Resources.Load should return — a prefab built in code
// with its fields wired, a material, a texture, an animator controller. A prefab put here becomes
// an asset: it leaves the scene, its scripts do not run, and Instantiate makes the live copy.
// Player.Reset forgets the registrations (put them again after a reset) and the placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class ResourceStore
    {
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        /// <summary>Every path the game asked Resources to load, in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        static ResourceStore() { Player.ResetHooks += Clear; }

        static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        /// <summary>Puts an asset under a path (more than one of different types may share a path). A GameObject becomes a prefab asset.</summary>
        public static T Put<T>(string path, T asset) where T : Object
        {
            if (asset is GameObject go) go.MarkAsAsset();
            string key = Key(path);
            if (!assets.TryGetValue(key, out List<Object> list)) assets[key] = list = new List<Object>();
            list.RemoveAll(o => o.GetType() == asset.GetType());
            list.Add(asset);
            return asset;
        }

        /// <summary>A new empty prefab under the path, named after its last part; add components and children to it, then Instantiate copies it.</summary>
        public static GameObject NewPrefab(string path, string name = null)
        {
            var go = new GameObject(name ?? LastPart(path));
            go.MarkAsAsset();
            return Put(path, go);
        }

        /// <summary>Forgets what was put under the path.</summary>
        public static void Remove(string path) { assets.Remove(Key(path)); }

        public static void Clear()
        {
            assets.Clear();
            placeholders.Clear();
            Requests.Clear();
        }

        internal static string LastPart(string path)
        {
            string key = Key(path);
            int slash = key.LastIndexOf('/');
            return slash < 0 ? key : key.Substring(slash + 1);
        }

        /// <summary>What is under the path that is (or, for a prefab, carries) the asked type.</summary>
        internal static Object Find(string path, Type type)
        {
            if (!assets.TryGetValue(Key(path), out List<Object> list)) return null;
            Object direct = list.FirstOrDefault(o => type.IsInstanceOfType(o) && o);
            if (direct != null) return direct;
            if (typeof(Component).IsAssignableFrom(type))
                foreach (GameObject go in list.OfType<GameObject>())
                    if (go && go.GetComponent(type) is Component c) return c;
            return null;
        }

        internal static IEnumerable<Object> FindAll(string folder, Type type)
        {
            string key = Key(folder);
            return assets.Where(p => key.Length == 0 || p.Key == key || p.Key.StartsWith(key + "/"))
                         .SelectMany(p => p.Value)
                         .Select(o => type.IsInstanceOfType(o) ? o : typeof(Component).IsAssignableFrom(type) && o is GameObject g ? g.GetComponent(type) : null)
                         .Where(o => o != null && o)
                         .ToList();
        }

        /// <summary>The same blank stand-in each time for a path and type.</summary>
        internal static Object Placeholder(string path, Type type)
        {
            var key = (Key(path), type);
            if (placeholders.TryGetValue(key, out Object found) && found) return found;
            Object made = MakePlaceholder(LastPart(path), type);
            if (made != null) placeholders[key] = made;
            return made;
        }

        static Object MakePlaceholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.MarkAsAsset();
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = new GameObject(name);
                go.MarkAsAsset();
                return go.AddComponent(type);
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Sprite)) { Sprite s = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            if (type == typeof(RenderTexture)) return new RenderTexture(4, 4, 0) { name = name };
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
