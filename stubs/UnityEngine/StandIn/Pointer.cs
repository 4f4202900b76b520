// Stand-in-only counterpart of the engine's input module: the host part (the start, a test) names
// the UI object under the pointer and the screen position, and the pointer's down, drag, up and
// click are delivered to that object's handlers (IPointerDownHandler…) the way the event system's
// standalone input module does, with one PointerEventData for the press. Nothing is delivered
// while the event systems in the scene are all disabled, nor to an object under a CanvasGroup
// that does not block raycasts.
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Pointer
    {
        static PointerEventData pressed;
        static GameObject over;

        static Pointer() { Player.ResetHooks += () => { pressed = null; over = null; IsOverUI = false; }; }

        /// <summary>What EventSystem.IsPointerOverGameObject answers: true while a press on a UI object is held, or as set.</summary>
        public static bool IsOverUI { get; set; }

        /// <summary>The held press, or null.</summary>
        public static PointerEventData Pressed { get { return pressed; } }

        static GameObject Hit(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || !EventSystem.DeliversInput) return null;
            CanvasGroup.Allows(target.transform, out bool raycasts, out bool _);
            return raycasts ? target : null;
        }

        static Camera EventCamera(GameObject target)
        {
            Canvas canvas = target == null ? null : target.GetComponentInParent<Canvas>();
            return canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
        }

        /// <summary>Presses the pointer on the target at a screen position: pointer down, and the potential drag.</summary>
        public static PointerEventData Down(GameObject target, Vector2 position, int pointerId = -1)
        {
            if (pressed != null) Up(pressed.position);
            over = Hit(target);
            var data = new PointerEventData(EventSystem.current)
            {
                pointerId = pointerId,
                position = position,
                pressPosition = position,
                delta = Vector2.zero,
                eligibleForClick = true,
                dragging = false,
                useDragThreshold = true,
                clickTime = Time.unscaledTime,
                clickCount = 1,
                button = pointerId == -2 ? PointerEventData.InputButton.Right : pointerId == -3 ? PointerEventData.InputButton.Middle : PointerEventData.InputButton.Left,
            };
            pressed = data;
            IsOverUI = over != null;
            if (over == null) return data;
            var ray = new RaycastResult { gameObject = over, screenPosition = position };
            data.pointerCurrentRaycast = ray;
            data.pointerPressRaycast = ray;
            data.pointerEnter = over;
            data.enterEventCamera = data.pressEventCamera = EventCamera(over);

            GameObject newPressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            if (newPressed == null) newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            data.pointerPress = newPressed;
            data.rawPointerPress = over;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            return data;
        }

        /// <summary>Moves the held pointer: the drag begins once it is past the event system's drag threshold, then each move is a drag.</summary>
        public static PointerEventData Drag(Vector2 position)
        {
            PointerEventData data = pressed;
            if (data == null) return null;
            data.delta = position - data.position;
            data.position = position;
            if (!data.IsPointerMoving() || data.pointerDrag == null || !EventSystem.DeliversInput) return data;
            if (!data.dragging)
            {
                float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10f;
                if (!data.useDragThreshold || (data.pressPosition - position).sqrMagnitude >= threshold * threshold)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                    data.dragging = true;
                }
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            return data;
        }

        /// <summary>
        /// Releases the pointer at a position over an object (by default the one pressed): pointer up,
        /// a click when it is released over the pressed object and was not dragged, then the drop and
        /// the end of the drag.
        /// </summary>
        public static PointerEventData Up(Vector2 position, GameObject releasedOver = null)
        {
            PointerEventData data = pressed;
            if (data == null) return null;
            if (position != data.position)
            {
                Drag(position);
                data.delta = Vector2.zero;
            }
            pressed = null;
            IsOverUI = false;
            GameObject currentOver = releasedOver != null ? Hit(releasedOver) : over;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = currentOver, screenPosition = position };

            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOver);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            else if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.ExecuteHierarchy(currentOver, data, ExecuteEvents.dropHandler);
            data.eligibleForClick = false;
            data.lastPress = data.pointerPress;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (data.pointerDrag != null && data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;
            over = null;
            return data;
        }

        /// <summary>A press and release on the target at the position.</summary>
        public static PointerEventData Click(GameObject target, Vector2 position)
        {
            Down(target, position);
            return Up(position);
        }

        /// <summary>A click at the target's screen position (its world position seen by its canvas's camera, or its position on an overlay canvas).</summary>
        public static PointerEventData Click(GameObject target) { return Click(target, ScreenPositionOf(target)); }

        /// <summary>Presses on the target at from, drags to to in the given number of moves, and releases there.</summary>
        public static PointerEventData DragFromTo(GameObject target, Vector2 from, Vector2 to, int moves = 5, GameObject releasedOver = null)
        {
            Down(target, from);
            for (int i = 1; i <= moves; i++) Drag(Vector2.Lerp(from, to, (float)i / moves));
            return Up(to, releasedOver);
        }

        public static Vector2 ScreenPositionOf(GameObject target)
        {
            Camera cam = EventCamera(target);
            return cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : (Vector2)target.transform.position;
        }
    }
}
