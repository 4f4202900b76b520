// Stand-in for the publisher framework's modality manager: opens a popup prefab, found by its
// resource path, in a holder object and hands back the handle with that holder as Parent. A path
// with nothing under it opens nothing and answers null.
using UnityEngine;
using UnityEngine.StandIn;

namespace TabTale
{
    public class AppModalHandle
    {
        public string path;
        public IModalMaskType maskType;
        /// <summary>The object holding the open popup.</summary>
        public GameObject Parent;

        public AppModalHandle(string path, IModalMaskType maskType)
        {
            this.path = path;
            this.maskType = maskType;
        }
    }

    public interface IModalityManager
    {
        AppModalHandle Add(AppModalHandle handle, bool overlay, bool queue = false);
    }

    public class ModalityManager : IModalityManager
    {
        public AppModalHandle Add(AppModalHandle handle, bool overlay, bool queue = false)
        {
            Object prefab = ResourceStore.Find(handle.path, typeof(GameObject));
            if (prefab == null) return null;
            handle.Parent = new GameObject("Modal " + handle.path);
            Object.Instantiate((GameObject)prefab, handle.Parent.transform);
            return handle;
        }
    }
}
