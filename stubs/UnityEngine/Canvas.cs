// Stand-in for UnityEngine.Canvas and CanvasGroup: a canvas keeps its render mode, camera and
// sorting; a canvas group's alpha, interactable and blocksRaycasts are honoured by the stand-in's
// pointer delivery (StandIn.Pointer) and by UI.Selectable.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>Whether the groups over a transform let the pointer through (blocksRaycasts) and let it act (interactable).</summary>
        internal static void Allows(Transform t, out bool raycasts, out bool interact)
        {
            raycasts = interact = true;
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    raycasts &= g.blocksRaycasts;
                    interact &= g.interactable;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) return;
            }
        }
    }
}
