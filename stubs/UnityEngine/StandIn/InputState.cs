// Stand-in-only counterpart of UnityEngine.Input: the host part (the start, a test) moves the
// mouse and presses and releases mouse buttons and keys here.
// What was pressed or released between two frames shows as "down"/"up" for the whole next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class InputState
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedSince = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedSince = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static int syncedFrame = -1;

        static InputState() { Player.ResetHooks += Clear; }

        /// <summary>The mouse (finger) position in screen pixels, origin at the bottom left.</summary>
        public static Vector3 MousePosition { get; set; }

        /// <summary>What Input.touchCount answers (0 by default: the stand-in feeds the mouse).</summary>
        public static int TouchCount { get; set; }

        public static bool MultiTouchEnabled { get; set; } = true;

        /// <summary>Moves the mouse to the given screen position.</summary>
        public static void MoveMouse(Vector2 position) { MousePosition = new Vector3(position.x, position.y, 0f); }
        public static void MoveMouse(float x, float y) { MoveMouse(new Vector2(x, y)); }

        /// <summary>Presses a mouse button (0 = left) at the current position.</summary>
        public static void PressMouse(int button = 0) { Press(KeyCode.Mouse0 + button); }
        public static void ReleaseMouse(int button = 0) { Release(KeyCode.Mouse0 + button); }

        public static void PressKey(KeyCode key) { Press(key); }
        public static void ReleaseKey(KeyCode key) { Release(key); }

        static void Press(KeyCode key)
        {
            if (!held.Add(key)) return;
            pressedSince.Add(key);
        }

        static void Release(KeyCode key)
        {
            if (!held.Remove(key)) return;
            releasedSince.Add(key);
        }

        /// <summary>Turns the presses and releases since the last frame into this frame's down/up state.</summary>
        internal static void Sync()
        {
            if (syncedFrame == Time.frameCount) return;
            syncedFrame = Time.frameCount;
            down.Clear();
            up.Clear();
            down.UnionWith(pressedSince);
            up.UnionWith(releasedSince);
            pressedSince.Clear();
            releasedSince.Clear();
        }

        internal static bool IsHeld(KeyCode key) { return held.Contains(key); }
        internal static bool WentDown(KeyCode key) { Sync(); return down.Contains(key); }
        internal static bool WentUp(KeyCode key) { Sync(); return up.Contains(key); }

        static void Clear()
        {
            held.Clear();
            pressedSince.Clear();
            releasedSince.Clear();
            down.Clear();
            up.Clear();
            syncedFrame = -1;
            MousePosition = Vector3.zero;
            TouchCount = 0;
            MultiTouchEnabled = true;
        }
    }
}
