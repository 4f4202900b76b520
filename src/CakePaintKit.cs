/*
 * Keeps a CPU copy of a 256x256 texture bound to one material slot and stamps a brush mask into
 * it. In normal mode a stamp copies pattern pixels, tinted by the mix color once one is set. In
 * erase mode it restores the starting fill color. PaintProcess turns a UV into texels and fills
 * the gap since the previous point with evenly spaced stamps. It then stamps the current point and
 * uploads the buffer through PaintPost. PaintEnd closes the stroke, and SetBrush and SetPattern
 * must be called before painting.
 */
using System;
using UnityEngine;
using ZenmeNia;

public class CakePaintKit
{
	private const int TEXTURE_SIZE = 256;
	private Texture2D m_TargetTexture;
	private Color32[] m_PixelColor;
	private int m_TextureWidth;
	private int m_TextureHeight;

	private TallenorMakeupBrush CurrentBrush;

	private bool m_IsPainting;
	private Vector2 m_PaintLastPos;

	private bool m_MixEnable;
	private Color m_MixColor;				// 混合的顏色
	private TallenorMakeupPattern m_Patten;		// 花紋貼圖
	private Color32 m_OriginColor;	// 原始的顏色

	private bool m_EraseMode;

	public CakePaintKit (Material mat, string name, Color32 color)
	{
		// The buffer starts filled with the constructor color, which is also the color erase mode
		// writes back.
		m_PixelColor = TallenorData.CreateArray<Color32> (TEXTURE_SIZE * TEXTURE_SIZE, color);

		m_TargetTexture = new Texture2D (TEXTURE_SIZE, TEXTURE_SIZE, TextureFormat.ARGB32, false);
		m_TargetTexture.SetPixels32 (m_PixelColor);
		m_TargetTexture.Apply ();

		mat.SetTexture (name, m_TargetTexture);
		m_TextureWidth = TEXTURE_SIZE;
		m_TextureHeight = TEXTURE_SIZE;
		m_OriginColor = color;
	}

	public bool EraseMode{
		set{ m_EraseMode = value;}
	}

	public void SetPattern(TallenorMakeupPattern patten){
		m_Patten = patten;
	}

	public void SetBrush (TallenorMakeupBrush brush)
	{
		CurrentBrush = brush;
	}

	public void PaintPost ()
	{
		m_TargetTexture.SetPixels32 (m_PixelColor);
		m_TargetTexture.Apply ();
	}

	void PaintTap (Vector2 pPaintPos)
	{
		int brushOriginTextureX = (int)pPaintPos.x;
		int brushOriginTextureY = (int)pPaintPos.y;
		int brushWidth = (int)CurrentBrush.Size.x;
		int brushHeight = (int)CurrentBrush.Size.y;
		// The scale is mask texels per texture texel; a 64-wide mask on a 128-wide brush gives
		// 0.5. Starting at half a step samples the mask at texel centers.
		float brushMaskXScale = (float)CurrentBrush.MaskWidth / brushWidth;
		float brushMaskYScale = (float)CurrentBrush.MaskHeight / brushHeight;
		float maskStartX = brushMaskXScale * 0.5f, maskStartY = brushMaskYScale * 0.5f;
		//check boundary
		if (brushOriginTextureX < 0) {
			brushWidth += brushOriginTextureX;
			maskStartX -= brushOriginTextureX * brushMaskXScale;
			brushOriginTextureX = 0;
		}
		// Right clip: an origin of 200 with width 128 shrinks to 56, so the span ends at the
		// texture edge.
		if (brushOriginTextureX + brushWidth >= m_TextureWidth) {
			brushWidth = m_TextureWidth - brushOriginTextureX;
		}
		if (brushOriginTextureY < 0) {
			brushHeight += brushOriginTextureY;
			maskStartY -= brushOriginTextureY * brushMaskYScale;
			brushOriginTextureY = 0;
		}
		if (brushOriginTextureY + brushHeight >= m_TextureHeight) {
			brushHeight = m_TextureHeight - brushOriginTextureY;
		}
		//copy pixel
		int pixelIndex = brushOriginTextureY * m_TextureWidth + brushOriginTextureX;
		// This is a fractional mask index: the truncated row times the mask width, plus the
		// fractional column. Each pixel adds one column step to it.
		float maskIndexRow = (int)maskStartY * CurrentBrush.MaskWidth + maskStartX;
		
		for (int y=0; y < brushHeight ; y++) {
			for (int x=0; x < brushWidth; x++) {
				// Only the truncated index is read, so a column step below 1 samples the same mask
				// texel more than once.
				int pixelAlpha = CurrentBrush.MaskAlphas [(int)maskIndexRow];
				if (pixelAlpha != 0) {
					if (m_EraseMode){
						m_PixelColor[pixelIndex] = m_OriginColor;
					}else if ( m_MixEnable){
						// Pattern pixels are read at the same index as the target, so the pattern
						// is addressed on the same 256-wide grid.
						Color color = (Color)m_Patten.PatternPixels[pixelIndex] * m_MixColor;
						m_PixelColor[pixelIndex] = color;
					}else{
						m_PixelColor[pixelIndex] = m_Patten.PatternPixels [pixelIndex];
					}
				}
				pixelIndex++;
				maskIndexRow += brushMaskXScale;
			}
			// Jumps to the start of the clipped span and the mask row of the next row.
			pixelIndex += m_TextureWidth - brushWidth;
			maskIndexRow = (int)(maskStartY + (y + 1) * brushMaskYScale) * CurrentBrush.MaskWidth + maskStartX;
		}
	}
	
	public void PaintProcess (Vector2 pTextureCoord)
	{
		Vector2 texelLocation = pTextureCoord;
		// UV becomes texels, for example (0.5, 0.25) becomes (128, 64).
		texelLocation.x *= m_TextureWidth;
		texelLocation.y *= m_TextureHeight;
		//init pointer history
		if (!m_IsPainting) {
			m_IsPainting = true;
			m_PaintLastPos = texelLocation;
		}
		//calculate paint count    
		Vector2 lPaintPos = new Vector2 (m_PaintLastPos.x - CurrentBrush.Size.x * 0.5f, m_PaintLastPos.y - CurrentBrush.Size.y * 0.5f);
		float distance = Vector2.Distance(m_PaintLastPos, texelLocation);
		// A jump of a quarter texture or more (64 texels here) gets no gap stamps, so it is
		// painted like a fresh touch.
		if (distance < m_TextureWidth * 0.25f && distance < m_TextureHeight * 0.25f)
		{
			// The gap is split into segments of at most the spacing. A distance of 30 with spacing
			// 10 gives 3, and the loop stamps at 1/3 and 2/3. The endpoint is stamped below.
			int lPaintCount = Mathf.CeilToInt (distance / CurrentBrush.PointMaxSpacing.x);
			if (lPaintCount != 0) {
				Vector2 paintInterval = (texelLocation - m_PaintLastPos) / lPaintCount;
				for (int time = 1; time < lPaintCount; time++) {
					lPaintPos.x += paintInterval.x;
					lPaintPos.y += paintInterval.y;
					PaintTap (lPaintPos);
					
				}
			}
		}

		Vector2 brushPos = new Vector2 (texelLocation.x - CurrentBrush.Size.x * 0.5f, texelLocation.y - CurrentBrush.Size.y * 0.5f);


		
		PaintTap (brushPos);
		
		m_PaintLastPos = texelLocation;
		
		// The buffer is uploaded to the GPU on every call, not only when the stroke ends.
		PaintPost ();
	}

	public void PaintEnd(){
		m_IsPainting = false;
	}

	/// <summary>
	/// Once set, mixing stays on for this kit, since nothing here turns it off.
	/// </summary>
	public void SetMixColor(Color color){
		m_MixColor = color;
		m_MixEnable = true;
	}

	public void ClearAsset ()
	{
		UnityEngine.Object.Destroy(m_TargetTexture);
		m_TargetTexture = null;
	}
       
}
