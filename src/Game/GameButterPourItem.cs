using UnityEngine;

namespace Game
{
	/// <summary>
	/// What was poured into a cup: the juice in a glass or the batter in a cupcake cup. Its clip runs
	/// from empty to full; the pouring step plays it or drives it by time. SetBakingEnd shows it
	/// finished (the pouring stream hidden, the finished look shown, the clip at its end).
	/// </summary>
	public class GameButterPourItem : MonoBehaviour
	{
		[SerializeField]
		GameObject m_PourObject;
		[SerializeField]
		GameObject m_EndObject;
		[SerializeField]
		Animation m_Animation;
		[SerializeField]
		ParticleSystem m_CompleteEffect;

		public bool IsBakingEnd { get; private set; }

		Animation FillAnimation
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

		public void SetBakingEnd()
		{
			IsBakingEnd = true;
			if (m_PourObject != null) m_PourObject.SetActive(false);
			if (m_EndObject != null) m_EndObject.SetActive(true);
			Animation animation = FillAnimation;
			if (animation != null && animation.clip != null)
			{
				animation.clip.SampleAnimation(animation.gameObject, animation.clip.length);
			}
		}
	}
}
