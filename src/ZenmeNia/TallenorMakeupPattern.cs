using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// The picture a brush lays down. CanvasArea stretches it over the whole canvas, so a stroke
	/// uncovers the part of the picture under it; BrushArea stretches it over each stamp.
	/// </summary>
	public class TallenorMakeupPattern
	{
		public enum FillMode
		{
			CanvasArea,
			BrushArea
		}

		public FillMode Mode { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		/// <summary>
		/// The picture's pixels, row by row from the bottom; null when made from no texture (no
		/// picture: the brush lays plain white).
		/// </summary>
		public Color32[] PatternPixels { get; private set; }

		public TallenorMakeupPattern(Texture2D texture, FillMode mode)
		{
			Mode = mode;
			if (texture == null)
			{
				return;
			}
			Width = texture.width;
			Height = texture.height;
			PatternPixels = texture.GetPixels32();
		}

		/// <summary>
		/// The picture at a point, u and v 0..1 across the canvas or the stamp as the fill mode says.
		/// </summary>
		public Color32 PixelAt(float u, float v)
		{
			if (PatternPixels == null)
			{
				return Color.white;
			}
			int x = Mathf.Clamp((int)(u * Width), 0, Width - 1);
			int y = Mathf.Clamp((int)(v * Height), 0, Height - 1);
			return PatternPixels[y * Width + x];
		}
	}
}
