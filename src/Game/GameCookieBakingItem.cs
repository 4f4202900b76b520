using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cookie in the oven: SetBakingEnd shows it fully baked (the baked look opaque, the raw one
	/// hidden).
	/// </summary>
	public class GameCookieBakingItem : MonoBehaviour
	{
		[SerializeField]
		Renderer m_RawRenderer;
		[SerializeField]
		Renderer m_BakedRenderer;

		public bool IsBakingEnd { get; private set; }

		public void SetBakingEnd()
		{
			IsBakingEnd = true;
			if (m_RawRenderer != null) m_RawRenderer.enabled = false;
			if (m_BakedRenderer != null) CCTool.SetMaterialAlpha(m_BakedRenderer.material, 1f);
		}
	}
}
