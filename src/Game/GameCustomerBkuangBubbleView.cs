using System.Collections;
using TabTale;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The framed bubble with the customer's verdict on the food: a happy face when the order was
	/// met, a sad one when it was not. It pops up, stays a moment and goes.
	/// </summary>
	public class GameCustomerBkuangBubbleView : GameView
	{
		public const float ShowTime = 0.3f;
		public const float StayTime = 1.5f;

		[SerializeField]
		private GameObject m_Bubble;
		[SerializeField]
		private GameObject m_Happy;
		[SerializeField]
		private GameObject m_Sad;

		public IEnumerator Show(bool pComplete)
		{
			m_Happy.SetActive(pComplete);
			m_Sad.SetActive(!pComplete);
			m_Bubble.SetActive(true);
			m_Bubble.transform.localScale = Vector3.zero;
			LeanTween.scale(m_Bubble, Vector3.one, ShowTime).setEase(LeanTweenType.easeOutBack);
			yield return new WaitForSeconds(ShowTime + StayTime);
			LeanTween.scale(m_Bubble, Vector3.zero, ShowTime);
			yield return new WaitForSeconds(ShowTime);
			m_Bubble.SetActive(false);
		}
	}
}
