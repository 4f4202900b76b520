// Stand-in for UnityEngine.EventSystems: the event system, the pointer event data, the handler
// interfaces the UI scripts implement, and ExecuteEvents, which finds and calls those handlers.
// There is no UI raycasting: the host part names the object under the pointer through
// StandIn.Pointer, which delivers down, up, click and drag the way the event system would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        static readonly HashSet<EventSystem> existing = new HashSet<EventSystem>();

        static EventSystem() { StandIn.Player.ResetHooks += () => { enabledSystems.Clear(); existing.Clear(); }; }

        /// <summary>The last event system enabled (as in the engine), or null.</summary>
        public static EventSystem current
        {
            get { return enabledSystems.LastOrDefault(e => e != null); }
            set { if (value != null) { enabledSystems.Remove(value); enabledSystems.Add(value); } }
        }

        public int pixelDragThreshold { get; set; } = 10;
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// This stub only records the object, unlike Unity, which also sends deselect to the old
        /// selection and select to the new one. The second overload ignores its event data in the
        /// same way.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }

        /// <summary>Stand-in only: whether the host part's pointer is held over a UI object (set by StandIn.Pointer).</summary>
        public bool IsPointerOverGameObject() { return StandIn.Pointer.IsOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return StandIn.Pointer.IsOverUI; }

        void Awake() { existing.Add(this); }
        void OnEnable() { enabledSystems.Remove(this); enabledSystems.Add(this); }
        void OnDisable() { enabledSystems.Remove(this); }
        void OnDestroy() { existing.Remove(this); enabledSystems.Remove(this); }

        /// <summary>UI input is delivered unless there are event systems and none is active and enabled.</summary>
        internal static bool DeliversInput
        {
            get
            {
                existing.RemoveWhere(e => e == null);
                return existing.Count == 0 || existing.Any(e => e.isActiveAndEnabled);
            }
        }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = null; this.eventSystem = eventSystem; }

        internal EventSystem eventSystem;
        /// <summary>
        /// This is always null in this stub, unlike Unity, where it reads the current input module
        /// of the event system the data was made with.
        /// </summary>
        public object currentInputModule { get; private set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; internal set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera enterEventCamera { get; set; }
        public Camera pressEventCamera { get; set; }

        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static T Pointer<T>(BaseEventData data) where T : class { return data as T; }

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return (h, d) => h.OnInitializePotentialDrag(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag(Pointer<PointerEventData>(d)); } }
        public static EventFunction<IDropHandler> dropHandler { get { return (h, d) => h.OnDrop(Pointer<PointerEventData>(d)); } }

        /// <summary>The active and enabled components of the object that handle T.</summary>
        static List<T> Handlers<T>(GameObject target) where T : class, IEventSystemHandler
        {
            var found = new List<T>();
            if (target == null || !target.activeInHierarchy) return found;
            foreach (Component c in target.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) found.Add(h);
            return found;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : class, IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        /// <summary>The object itself or the nearest parent that handles T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        /// <summary>Calls every handler of T on the object; true when there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (System.Exception e)
                {
                    // Unity also logs a handler's exception and goes on to the next handler. This
                    // stub does the same, and it also records the exception in
                    // StandIn.Player.Errors.
                    StandIn.Player.Errors.Add(e);
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on the nearest object up the hierarchy that handles T; returns it, or null.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler == null) return null;
            Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }
}
