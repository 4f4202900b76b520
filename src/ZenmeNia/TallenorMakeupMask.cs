using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Where a canvas may be painted: the alpha of its texture stretched over the whole canvas.
	/// </summary>
	public class TallenorMakeupMask
	{
		readonly int m_Width;
		readonly int m_Height;
		readonly byte[] m_Alphas;

		public TallenorMakeupMask(Texture2D texture)
		{
			m_Width = texture.width;
			m_Height = texture.height;
			Color32[] pixels = texture.GetPixels32();
			m_Alphas = new byte[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
			{
				m_Alphas[i] = pixels[i].a;
			}
		}

		/// <summary>
		/// The mask's alpha at a canvas point, u and v 0..1.
		/// </summary>
		public byte AlphaAt(float u, float v)
		{
			int x = Mathf.Clamp((int)(u * m_Width), 0, m_Width - 1);
			int y = Mathf.Clamp((int)(v * m_Height), 0, m_Height - 1);
			return m_Alphas[y * m_Width + x];
		}
	}
}
