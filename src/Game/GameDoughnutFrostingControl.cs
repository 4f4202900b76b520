using System.Collections;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A doughnut's frosting, which flows over the ring by its clip when it is put on; the
	/// contest shows it already set (showFinalEffect, before Start).
	/// </summary>
	public class GameDoughnutFrostingControl : MonoBehaviour
	{
		[SerializeField]
		private Animation m_Animation;

		public bool showFinalEffect;

		private Animation FrostingAnimation
		{
			get
			{
				if (m_Animation == null)
				{
					m_Animation = GetComponentInChildren<Animation>();
				}
				return m_Animation;
			}
		}

		void Start()
		{
			Animation animation = FrostingAnimation;
			if (showFinalEffect && animation != null && animation.clip != null)
			{
				animation.clip.SampleAnimation(animation.gameObject, animation.clip.length);
			}
		}

		/// <summary>
		/// Plays the flow and ends when it has run.
		/// </summary>
		public IEnumerator Show()
		{
			Animation animation = FrostingAnimation;
			if (animation != null)
			{
				yield return animation.WaitForPlay();
			}
		}
	}
}
