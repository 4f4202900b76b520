using UnityEngine;

/// <summary>
/// Screenshots of what a camera sees.
/// </summary>
public static class CCShot
{
	/// <summary>
	/// What the camera sees, in a texture of the given width and the screen's proportions. The
	/// engine stand-in draws nothing, so the picture is blank.
	/// </summary>
	public static Texture2D GetScreenShotWithWidth(int width, Camera camera, TextureFormat format)
	{
		int height = Mathf.Max(1, Mathf.RoundToInt((float)width * Screen.height / Mathf.Max(1, Screen.width)));
		Texture2D texture = new Texture2D(width, height, format, false);
		texture.name = camera != null ? "shot " + camera.name : "shot";
		return texture;
	}
}
