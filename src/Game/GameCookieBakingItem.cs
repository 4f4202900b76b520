using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cookie in the oven: its clip runs from raw batter to baked. The decorating stage shows it
	/// baked at once.
	/// </summary>
	public class GameCookieBakingItem : MonoBehaviour
	{
		[SerializeField]
		private Animation m_Animation;

		public void SetBakingEnd()
		{
			if (m_Animation == null)
			{
				m_Animation = GetComponentInChildren<Animation>();
			}
			if (m_Animation != null && m_Animation.clip != null)
			{
				m_Animation.clip.SampleAnimation(m_Animation.gameObject, m_Animation.clip.length);
			}
		}
	}
}
