using UnityEngine;

/// <summary>
/// Size helpers for UI rects.
/// </summary>
public static class RectTransformExtension
{
	/// <summary>
	/// Sets the rect's height, keeping its width.
	/// </summary>
	public static void SetHeight(this RectTransform rectTrans, float height)
	{
		rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.x, height);
	}
}
