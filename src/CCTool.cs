using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ZenmeNia;

/// <summary>
/// Small helpers shared by the game's scripts: JSON keys, colours, alpha, random, and the
/// conversions between the scene (main camera), the screen and the UI (UI camera).
/// </summary>
public static class CCTool
{
	public static bool JSContainsKey(JsonData data, string key)
	{
		return data != null && data.IsObject && data.ContainsKey(key);
	}

	/// <summary>
	/// A colour from 0-255 channels.
	/// </summary>
	public static Color Color255To1(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// True or false, half the time each.
	/// </summary>
	public static bool RandomBool
	{
		get { return Random.Range(0, 2) == 0; }
	}

	/// <summary>
	/// Sets the alpha of the material's main colour.
	/// </summary>
	public static void SetMaterialAlpha(this Material material, float alpha)
	{
		Color color = material.color;
		color.a = alpha;
		material.color = color;
	}

	/// <summary>
	/// Sets the alpha of the image's colour.
	/// </summary>
	public static void SetImageAlpha(this Image image, float alpha)
	{
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}

	static Camera SceneCamera
	{
		get { return TallenorMainController.Instance != null && TallenorMainController.MainCamera != null ? TallenorMainController.MainCamera : Camera.main; }
	}

	static Camera UICamera
	{
		get { return TallenorMainController.Instance != null && TallenorMainController.UICamera != null ? TallenorMainController.UICamera : Camera.main; }
	}

	/// <summary>
	/// The UI canvas when it is drawn by the UI camera; null for a canvas laid over the screen,
	/// whose world positions are screen pixels.
	/// </summary>
	static Canvas CameraCanvas
	{
		get
		{
			Canvas canvas = TallenorMainController.Instance != null ? TallenorMainController.Canvas_UI : null;
			return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera ? canvas : null;
		}
	}

	/// <summary>
	/// The screen position at which the main camera sees a scene position.
	/// </summary>
	public static Vector3 GetSceneToScreenPos(this Vector3 scenePos)
	{
		return SceneCamera.WorldToScreenPoint(scenePos);
	}

	/// <summary>
	/// The UI world position (on the UI canvas) over a screen position.
	/// </summary>
	public static Vector3 GetScreenToUIWorldPos(Vector3 screenPos)
	{
		Canvas canvas = CameraCanvas;
		if (canvas == null)
		{
			return new Vector3(screenPos.x, screenPos.y, 0f);
		}
		return UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, canvas.planeDistance));
	}

	/// <summary>
	/// The UI world position over which a scene position is seen: where a hint for that object goes.
	/// </summary>
	public static Vector3 GetSceneToUIWorldPos(this Vector3 scenePos)
	{
		return GetScreenToUIWorldPos(GetSceneToScreenPos(scenePos));
	}

	/// <summary>
	/// The screen position of a UI world position.
	/// </summary>
	public static Vector3 GetUIToScreenPos(Vector3 uiPos)
	{
		Vector3 screen = CameraCanvas == null ? uiPos : UICamera.WorldToScreenPoint(uiPos);
		screen.z = 0f;
		return screen;
	}
}
