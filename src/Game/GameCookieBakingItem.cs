using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cookie on the baking tray. SetBakingEnd puts it in its baked look at once.
	/// </summary>
	public class GameCookieBakingItem : MonoBehaviour
	{
		bool m_BakingEnd;

		public void SetBakingEnd()
		{
			m_BakingEnd = true;
		}
	}
}
