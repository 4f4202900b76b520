using UnityEngine;

namespace Game
{
	/// <summary>
	/// The photo topper: shows the photo taken on its picture.
	/// </summary>
	public class CakePhotoTopperView : MonoBehaviour
	{
		[SerializeField]
		Renderer m_PhotoRenderer;

		public Texture2D Photo { get; private set; }

		public void setCamerPhoto(Texture2D photo)
		{
			Photo = photo;
			Renderer renderer = m_PhotoRenderer != null ? m_PhotoRenderer : GetComponentInChildren<Renderer>();
			if (renderer != null)
			{
				renderer.material.mainTexture = photo;
			}
		}
	}
}
