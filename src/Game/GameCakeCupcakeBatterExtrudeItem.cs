/*
 * Exposes one batter animation for manual scrubbing: playBatterAni poses the object at a chosen
 * time in the clip, and getBatterAniLength gives that time's upper bound.
 */
using TabTale;
using UnityEngine;
using ZenmeNia;


namespace Game{
	public class GameCakeCupcakeBatterExtrudeItem : GameView {
		[SerializeField]
		private Animation m_AnimationBatter;

		protected override void Start()
		{
			base.Start ();
		}

		public void playBatterAni(float pTime)
		{
			m_AnimationBatter.clip.SampleAnimation(m_AnimationBatter.gameObject, pTime);
		}

		public float getBatterAniLength()
		{
			return m_AnimationBatter.clip.length;
		}

		public Animation getBatterAni()
		{
			return m_AnimationBatter;
		}

	}
}
