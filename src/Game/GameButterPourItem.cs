using UnityEngine;

namespace Game
{
	/// <summary>
	/// The filling of a cup: the juice in a glass or the batter in a cupcake cup. Its clip runs
	/// from empty to full; the pouring step plays it or drives it by time, and a finished snack
	/// shows it full.
	/// </summary>
	public class GameButterPourItem : MonoBehaviour
	{
		[SerializeField]
		private Animation m_Animation;
		[SerializeField]
		private ParticleSystem m_CompleteEffect;

		private Animation FillAnimation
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

		/// <summary>
		/// Shows the filling as it is pTime seconds into its clip.
		/// </summary>
		public void playBatterAni(float pTime)
		{
			Animation animation = FillAnimation;
			if (animation != null && animation.clip != null)
			{
				animation.clip.SampleAnimation(animation.gameObject, pTime);
			}
		}

		/// <summary>
		/// Plays the whole fill by itself.
		/// </summary>
		public void playBatterAni()
		{
			Animation animation = FillAnimation;
			if (animation != null)
			{
				animation.Play();
			}
		}

		public void ShowCompleteEffect()
		{
			if (m_CompleteEffect != null)
			{
				m_CompleteEffect.Play();
			}
		}

		/// <summary>
		/// Shows the cup full at once, as the decorating stage and the contest show it.
		/// </summary>
		public void SetBakingEnd()
		{
			Animation animation = FillAnimation;
			if (animation != null && animation.clip != null)
			{
				animation.clip.SampleAnimation(animation.gameObject, animation.clip.length);
			}
		}
	}
}
