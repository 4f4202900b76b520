// Stand-in for UnityEngine.Input and KeyCode: the mouse position, mouse buttons and keys as the
// game reads them. The host part sets them through StandIn.InputState; a press or release shows
// as GetMouseButtonDown/Up (and a key press as GetKeyDown) during the next frame.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return InputState.MousePosition; } }
        public static bool multiTouchEnabled { get { return InputState.MultiTouchEnabled; } set { InputState.MultiTouchEnabled = value; } }
        public static int touchCount { get { return InputState.TouchCount; } }

        public static bool GetMouseButton(int button) { return InputState.IsHeld(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return InputState.WentDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return InputState.WentUp(KeyCode.Mouse0 + button); }
        public static bool GetKeyDown(KeyCode key) { return InputState.WentDown(key); }
    }
}
