using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cake in the oven: SetBakingEnd shows it fully baked (the baked look opaque, the raw one
	/// hidden).
	/// </summary>
	public class GameCakeBakingItem : MonoBehaviour
	{
		[SerializeField]
		Renderer m_RawRenderer;
		[SerializeField]
		Renderer m_BakedRenderer;

		public bool IsBakingEnd { get; private set; }

		/// <summary>
		/// Shows the cake in its baked look at once.
		/// </summary>
		public void SetEndEffect()
		{
			SetBakingEnd();
		}

		public void SetBakingEnd()
		{
			IsBakingEnd = true;
			if (m_RawRenderer != null) m_RawRenderer.enabled = false;
			if (m_BakedRenderer != null) CCTool.SetMaterialAlpha(m_BakedRenderer.material, 1f);
		}
	}
}
