// Stand-in for UnityEngine.UI's controls: Selectable, Button (onClick called by a pointer click
// delivered through StandIn.Pointer, when interactable), and ScrollRect (content moved by a drag,
// and onValueChanged; it does not scroll by itself).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        /// <summary>Interactable, and so are the canvas groups over it.</summary>
        public virtual bool IsInteractable()
        {
            CanvasGroup.Allows(transform, out bool _, out bool groups);
            return interactable && groups;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        OwnedEvent<ButtonClickedEvent> clicked;

        public ButtonClickedEvent onClick { get { return clicked.Get(this); } set { clicked.Set(this, value); } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        OwnedEvent<ScrollRectEvent> changed;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        public ScrollRectEvent onValueChanged { get { return changed.Get(this); } set { changed.Set(this, value); } }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>A drag moves the content by the pointer's movement along the allowed axes, and tells the listeners (the stand-in keeps no normalized position: they get zero).</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            Vector2 d = eventData.delta;
            if (!horizontal) d.x = 0f;
            if (!vertical) d.y = 0f;
            content.anchoredPosition += d;
            onValueChanged.Invoke(Vector2.zero);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
