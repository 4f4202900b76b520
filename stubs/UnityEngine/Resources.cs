// Stand-in for UnityEngine.Resources: Load returns what the host part put under the path
// (StandIn.ResourceStore), and otherwise a blank placeholder of the asked type named after the
// path's last part (a prefab placeholder is an empty asset object, out of the scene); an empty
// path loads nothing, as in the engine. Unloading does nothing.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public int priority { get; set; }
        public event Action<AsyncOperation> completed { add { value?.Invoke(this); } remove { } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            ResourceStore.Requests.Add(path);
            if (path == "") return null;
            Object found = ResourceStore.Find(path, systemTypeInstance);
            if (found != null) return found;
            if (systemTypeInstance == typeof(Object)) found = ResourceStore.Find(path, typeof(GameObject));
            return found ?? ResourceStore.Placeholder(path, systemTypeInstance);
        }

        /// <summary>Only what the host part put in the folder (no placeholders).</summary>
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return ResourceStore.FindAll(path, systemTypeInstance).ToArray(); }
        public static T[] LoadAll<T>(string path) where T : Object { return ResourceStore.FindAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
