using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A paint brush: the alpha of its texture is the stamp's mask, Size is the stamp in canvas
	/// texels, and PointMaxSpacing is the largest gap between two stamps of one stroke.
	/// </summary>
	public class TallenorMakeupBrush
	{
		public Vector2 Size;
		public Vector2 PointMaxSpacing;

		public int MaskWidth { get; private set; }
		public int MaskHeight { get; private set; }
		/// <summary>
		/// The mask's alpha, 0..255, row by row from the bottom.
		/// </summary>
		public byte[] MaskAlphas { get; private set; }

		public TallenorMakeupBrush(Texture2D texture)
		{
			MaskWidth = texture.width;
			MaskHeight = texture.height;
			Color32[] pixels = texture.GetPixels32();
			MaskAlphas = new byte[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
			{
				MaskAlphas[i] = pixels[i].a;
			}
			Size = new Vector2(MaskWidth, MaskHeight);
			PointMaxSpacing = Size * 0.5f;
		}

		/// <summary>
		/// The mask's alpha at a point of the stamp, u and v 0..1.
		/// </summary>
		public byte AlphaAt(float u, float v)
		{
			int x = Mathf.Clamp((int)(u * MaskWidth), 0, MaskWidth - 1);
			int y = Mathf.Clamp((int)(v * MaskHeight), 0, MaskHeight - 1);
			return MaskAlphas[y * MaskWidth + x];
		}
	}
}
