// Stand-in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Image (sprite, fill), RawImage
// (texture, uv rect) and Text. They keep what they show (colour, sprite, texture, fill, text) and
// draw nothing; SetNativeSize sizes the RectTransform from the sprite or texture.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        static Material defaultGraphicMaterial;
        Material assignedMaterial;

        /// <summary>The assigned material, or the UI's shared default material when none is assigned.</summary>
        public virtual Material material
        {
            get
            {
                if (assignedMaterial != null) return assignedMaterial;
                // Unity's default UI material uses the UI/Default shader. This one has a null
                // shader and is shared by every graphic that has no material assigned.
                if (defaultGraphicMaterial == null) defaultGraphicMaterial = new Material((Shader)null) { name = "Default UI Material" };
                return defaultGraphicMaterial;
            }
            set { assignedMaterial = value; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
                return (RectTransform)transform;
            }
        }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public virtual Texture mainTexture { get { return null; } }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        float fill = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        /// <summary>
        /// With no sprite this is null here, while Unity falls back to the material's main texture,
        /// or else a white texture.
        /// </summary>
        public override Texture mainTexture { get { Sprite s = overrideSprite ?? sprite; return s != null ? s.texture : null; } }

        public override void SetNativeSize()
        {
            Sprite s = overrideSprite ?? sprite;
            if (s == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Unity divides the sprite's pixel size by its pixels per unit over the canvas's
            // reference value. Here the pixel size is taken as is, so the two match only when
            // those values are equal.
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture { get { return texture; } }

        public override void SetNativeSize()
        {
            if (texture == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string value = "";

        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font, color = color, fontSize = fontSize, richText = supportRichText,
                scaleFactor = 1f, fontStyle = fontStyle, textAnchor = alignment, resizeTextForBestFit = resizeTextForBestFit,
                horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, generationExtents = extents,
                pivot = rectTransform.pivot,
            };
        }
    }
}
