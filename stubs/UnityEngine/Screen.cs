// Stand-in for UnityEngine.Screen: the size of the game's screen in pixels and its dots per inch,
// always 1024 x 768 at 160 dpi.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1024;
        public static int height { get; } = 768;
        public static float dpi { get; } = 160f;
    }
}
