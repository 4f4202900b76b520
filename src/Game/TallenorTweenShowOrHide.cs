using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Scales an object in when it is enabled and out when it is hidden. IsShowed holds while it
	/// is fully shown.
	/// </summary>
	public class TallenorTweenShowOrHide : MonoBehaviour
	{
		public float m_TweenTime = 0.3f;

		public bool IsShowed { get; private set; }

		void OnEnable()
		{
			IsShowed = false;
			transform.localScale = Vector3.zero;
			LeanTween.scale(gameObject, Vector3.one, m_TweenTime).setEase(LeanTweenType.easeOutBack).setOnComplete(() => IsShowed = true);
		}

		public void Hide(Action onFinished)
		{
			IsShowed = false;
			LeanTween.scale(gameObject, Vector3.zero, m_TweenTime).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
			{
				if (onFinished != null)
				{
					onFinished();
				}
			});
		}
	}
}
