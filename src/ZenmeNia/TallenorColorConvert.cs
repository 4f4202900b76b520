using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Colour space conversions.
	/// </summary>
	public static class TallenorColorConvert
	{
		/// <summary>
		/// Hue, saturation and lightness, each 0..1, to an opaque RGB colour.
		/// </summary>
		public static Color Hsl2Rgb(float h, float s, float l)
		{
			if (s <= 0f)
			{
				return new Color(l, l, l, 1f);
			}
			float q = l < 0.5f ? l * (1f + s) : l + s - l * s;
			float p = 2f * l - q;
			return new Color(HueToRgb(p, q, h + 1f / 3f), HueToRgb(p, q, h), HueToRgb(p, q, h - 1f / 3f), 1f);
		}

		static float HueToRgb(float p, float q, float t)
		{
			if (t < 0f) t += 1f;
			if (t > 1f) t -= 1f;
			if (t < 1f / 6f) return p + (q - p) * 6f * t;
			if (t < 0.5f) return q;
			if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
			return p;
		}
	}
}
