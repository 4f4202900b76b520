using UnityEngine;

/// <summary>
/// Reads and sets a UI rectangle's width and height.
/// </summary>
public static class CCRectTransformExtensions
{
	public static void SetWidth(this RectTransform rectTrans, float width)
	{
		rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
	}

	public static void SetHeight(this RectTransform rectTrans, float height)
	{
		rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
	}

	public static float GetHeight(this RectTransform rectTrans)
	{
		return rectTrans.rect.height;
	}
}
