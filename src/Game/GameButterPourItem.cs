using UnityEngine;

namespace Game
{
	/// <summary>
	/// A filled cup (batter or juice). SetBakingEnd puts it in its finished look at once.
	/// </summary>
	public class GameButterPourItem : MonoBehaviour
	{
		bool m_BakingEnd;

		public void SetBakingEnd()
		{
			m_BakingEnd = true;
		}
	}
}
