// Stand-in for UnityEngine.Time: game time advanced by the host part, one thirtieth of a second a frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 30f;
        internal static double now, unscaledNow;

        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)now; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static float deltaTime { get { return FrameLength * timeScale; } }
        public static float unscaledDeltaTime { get { return FrameLength; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }
}
