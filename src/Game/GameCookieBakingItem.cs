using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cookie on the oven tray: its baked look, a second renderer over the dough, fades in as it
	/// bakes.
	/// </summary>
	public class GameCookieBakingItem : MonoBehaviour
	{
		[SerializeField]
		private Renderer m_BakeRenderer;
		[SerializeField]
		private float m_BakingTime = 3f;

		void Awake()
		{
			m_BakeRenderer.material.SetMaterialAlpha(0);
		}

		public void PlayBaking()
		{
			LeanTween.value(gameObject, (float alpha) =>
			{
				m_BakeRenderer.material.SetMaterialAlpha(alpha);
			}, 0f, 1f, m_BakingTime);
		}

		/// <summary>
		/// Shows the cookie baked at once.
		/// </summary>
		public void SetBakingEnd()
		{
			LeanTween.cancel(gameObject);
			m_BakeRenderer.material.SetMaterialAlpha(1);
		}
	}
}
