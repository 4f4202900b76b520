// Stand-in for the publisher framework's modality manager: it opens a popup prefab (from Resources,
// by the handle's path) and hands back the handle with the opened popup as its Parent.
using UnityEngine;

namespace TabTale
{
    public class AppModalHandle
    {
        public string path;
        public IModalMaskType maskType;
        /// <summary>The opened popup; null until it is opened.</summary>
        public GameObject Parent;

        public AppModalHandle(string path, IModalMaskType maskType)
        {
            this.path = path;
            this.maskType = maskType;
        }
    }

    public interface IModalityManager
    {
        AppModalHandle Add(AppModalHandle handle, bool isOverlay, bool closeOthers = false);
    }

    public class ModalityManager : IModalityManager
    {
        /// <summary>Opens the popup; null when no prefab is under the path.</summary>
        public AppModalHandle Add(AppModalHandle handle, bool isOverlay, bool closeOthers = false)
        {
            GameObject prefab = Resources.Load<GameObject>(handle.path);
            if (prefab == null) return null;
            handle.Parent = Object.Instantiate(prefab);
            if (handle.Parent.GetComponent<AppModalView>() == null) handle.Parent.AddComponent<AppModalView>();
            return handle;
        }
    }
}
