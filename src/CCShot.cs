using UnityEngine;

/// <summary>
/// Screenshots of what a camera sees.
/// </summary>
public static class CCShot
{
	/// <summary>
	/// What the camera sees, in a texture of the given width and the screen's proportions: the
	/// camera renders into a texture of that size, whose pixels are read back.
	/// </summary>
	public static Texture2D GetScreenShotWithWidth(int width, Camera camera, TextureFormat format)
	{
		int height = Mathf.Max(1, Mathf.RoundToInt((float)width * Screen.height / Mathf.Max(1, Screen.width)));
		RenderTexture target = new RenderTexture(width, height, 24);
		camera.targetTexture = target;
		camera.Render();
		RenderTexture.active = target;
		Texture2D texture = new Texture2D(width, height, format, false);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Object.Destroy(target);
		return texture;
	}
}
