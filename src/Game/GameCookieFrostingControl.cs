using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cookie's frosting: ShowCookieFrosting fades it in over m_ShowTime seconds.
	/// </summary>
	public class GameCookieFrostingControl : MonoBehaviour
	{
		[SerializeField]
		float m_ShowTime = 0.5f;

		public void ShowCookieFrosting()
		{
			Renderer renderer = GetComponentInChildren<Renderer>();
			if (renderer == null)
			{
				return;
			}
			CCTool.SetMaterialAlpha(renderer.material, 0f);
			LeanTween.value(gameObject, 0f, 1f, m_ShowTime).setOnUpdate((float alpha) => CCTool.SetMaterialAlpha(renderer.material, alpha));
		}
	}
}
