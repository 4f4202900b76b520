// Stand-in for UnityEngine.Screen: the size of the game's screen in pixels and its dots per inch,
// 1024 x 768 at 160 dpi unless the host part sets them (Player.Reset sets them back).
namespace UnityEngine
{
    public static class Screen
    {
        static Screen() { StandIn.Player.ResetHooks += ResetSize; }

        static void ResetSize() { width = 1024; height = 768; dpi = 160f; }

        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 160f;
    }
}
