// Stand-in for UnityEngine.TextGenerator and TextGenerationSettings: text is measured roughly,
// half the font size a character wide.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public class TextGenerator
    {
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (string line in (str ?? "").Split('\n')) longest = Mathf.Max(longest, line.Length);
            // Unlike Unity, the font, style and rich-text tags are ignored: lines "Hi" and "there"
            // at size 20 give 5 × 20 × 0.5 = 50.
            return longest * settings.fontSize * 0.5f * (settings.scaleFactor > 0f ? settings.scaleFactor : 1f);
        }
    }
}
