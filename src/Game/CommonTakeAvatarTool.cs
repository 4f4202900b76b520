using System.IO;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Takes a portrait of a model: a camera placed at camPos/camEulr relative to the target renders
	/// it into an avatarSize picture, which is kept as avatarTexture and saved under the data folder
	/// in the file named textureName.
	/// </summary>
	public class CommonTakeAvatarTool : MonoBehaviour
	{
		public Transform targetTrans;
		public string textureName;
		public Vector3 camPos;
		public Vector3 camEulr;
		public Vector2 avatarSize = new Vector2 (240f, 240f);

		public Texture avatarTexture { get; private set; }

		Camera m_Camera;
		RenderTexture m_RenderTexture;

		public static CommonTakeAvatarTool CreateTakeAvatarTool ()
		{
			GameObject pToolObj = new GameObject ("TakeAvatarTool");
			CommonTakeAvatarTool pTool = pToolObj.AddComponent<CommonTakeAvatarTool> ();
			pTool.m_Camera = pToolObj.AddComponent<Camera> ();
			pTool.m_Camera.enabled = false;
			pTool.m_Camera.clearFlags = CameraClearFlags.SolidColor;
			pTool.m_Camera.backgroundColor = new Color (0f, 0f, 0f, 0f);
			return pTool;
		}

		public void TakeAvatarImage ()
		{
			int pWidth = (int)avatarSize.x;
			int pHeight = (int)avatarSize.y;
			transform.position = targetTrans.TransformPoint (camPos);
			transform.rotation = targetTrans.rotation * Quaternion.Euler (camEulr);

			m_RenderTexture = new RenderTexture (pWidth, pHeight, 24);
			m_Camera.targetTexture = m_RenderTexture;
			m_Camera.Render ();

			RenderTexture pActive = RenderTexture.active;
			RenderTexture.active = m_RenderTexture;
			Texture2D pTexture = new Texture2D (pWidth, pHeight, TextureFormat.RGBA32, false);
			pTexture.ReadPixels (new Rect (0, 0, pWidth, pHeight), 0, 0);
			pTexture.Apply ();
			RenderTexture.active = pActive;
			m_Camera.targetTexture = null;

			avatarTexture = pTexture;
			File.WriteAllBytes (Path.Combine (Application.persistentDataPath, textureName), pTexture.EncodeToPNG ());
		}

		public void DestoryTakeAvatarTool ()
		{
			if (m_RenderTexture != null) {
				m_RenderTexture.Release ();
			}
			Destroy (gameObject);
		}
	}
}
