using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A UI button that pulses in scale to draw the eye until it is stopped.
	/// </summary>
	public class TallenorUITweenScaleButton : TallenorUINormalButton
	{
		public float m_TweenScale = 1.1f;
		public float m_TweenTime = 0.5f;

		public void PlayTweenScale()
		{
			StopTweenScale();
			LeanTween.scale(gameObject, Vector3.one * m_TweenScale, m_TweenTime).setLoopPingPong();
		}

		public void StopTweenScale()
		{
			LeanTween.cancel(gameObject);
			transform.localScale = Vector3.one;
		}
	}
}
