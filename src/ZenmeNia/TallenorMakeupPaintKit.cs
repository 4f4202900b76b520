using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A paintable canvas bound to one texture of a material. A stroke stamps the current brush
	/// along the path, at most PointMaxSpacing apart; each stamp lays the current pattern, tinted
	/// by the mix colour once one is set, where both the brush and the paint mask let it through.
	/// With no brush or no mask nothing is painted; with no pattern the stamp lays white.
	/// </summary>
	public class TallenorMakeupPaintKit
	{
		public const int CanvasSize = 256;

		public TallenorMakeupMask CurrentPaintMask;
		public TallenorMakeupPattern CurrentPattern;
		public TallenorMakeupBrush CurrentBrush;

		readonly Texture2D m_Texture;
		readonly Color32[] m_Pixels;
		bool m_MixEnable;
		Color m_MixColor = Color.white;
		bool m_IsPainting;
		Vector2 m_LastPos;

		public TallenorMakeupPaintKit(Material material, string textureName, Color32 startColor)
		{
			m_Pixels = TallenorData.CreateArray<Color32>(CanvasSize * CanvasSize, startColor);
			m_Texture = new Texture2D(CanvasSize, CanvasSize, TextureFormat.ARGB32, false);
			m_Texture.SetPixels32(m_Pixels);
			m_Texture.Apply();
			material.SetTexture(textureName, m_Texture);
		}

		public Texture2D Texture
		{
			get { return m_Texture; }
		}

		public void SetMixColor(Color color)
		{
			m_MixColor = color;
			m_MixEnable = true;
		}

		/// <summary>
		/// Paints at a texture coordinate (0..1), joined to the last point of the running stroke.
		/// </summary>
		public void Paint(Vector2 textureCoord)
		{
			if (CurrentBrush == null || CurrentPaintMask == null)
			{
				return;
			}
			Vector2 pos = new Vector2(textureCoord.x * CanvasSize, textureCoord.y * CanvasSize);
			if (!m_IsPainting)
			{
				m_IsPainting = true;
				m_LastPos = pos;
			}
			float spacing = Mathf.Max(1f, CurrentBrush.PointMaxSpacing.x);
			int steps = Mathf.CeilToInt(Vector2.Distance(m_LastPos, pos) / spacing);
			for (int i = 1; i < steps; i++)
			{
				Stamp(Vector2.Lerp(m_LastPos, pos, (float)i / steps));
			}
			Stamp(pos);
			m_LastPos = pos;
			m_Texture.SetPixels32(m_Pixels);
			m_Texture.Apply();
		}

		/// <summary>
		/// Ends the stroke, so the next point starts a new one.
		/// </summary>
		public void PaintEnd()
		{
			m_IsPainting = false;
		}

		void Stamp(Vector2 center)
		{
			int width = Mathf.Max(1, (int)CurrentBrush.Size.x);
			int height = Mathf.Max(1, (int)CurrentBrush.Size.y);
			int left = (int)(center.x - width * 0.5f);
			int bottom = (int)(center.y - height * 0.5f);
			for (int y = Mathf.Max(0, bottom); y < Mathf.Min(CanvasSize, bottom + height); y++)
			{
				for (int x = Mathf.Max(0, left); x < Mathf.Min(CanvasSize, left + width); x++)
				{
					float bu = (x - left + 0.5f) / width;
					float bv = (y - bottom + 0.5f) / height;
					float cu = (x + 0.5f) / CanvasSize;
					float cv = (y + 0.5f) / CanvasSize;
					float alpha = CurrentBrush.AlphaAt(bu, bv) / 255f * (CurrentPaintMask.AlphaAt(cu, cv) / 255f);
					if (alpha <= 0f)
					{
						continue;
					}
					Color color = Color.white;
					if (CurrentPattern != null)
					{
						color = CurrentPattern.Mode == TallenorMakeupPattern.FillMode.CanvasArea ? CurrentPattern.PixelAt(cu, cv) : CurrentPattern.PixelAt(bu, bv);
					}
					if (m_MixEnable)
					{
						color *= m_MixColor;
					}
					int index = y * CanvasSize + x;
					m_Pixels[index] = Color.Lerp(m_Pixels[index], color, alpha);
				}
			}
		}
	}
}
