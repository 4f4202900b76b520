using System.Collections;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A doughnut's frosting: Show grows it onto the doughnut over m_ShowTime seconds.
	/// </summary>
	public class GameDoughnutFrostingControl : MonoBehaviour
	{
		[SerializeField]
		float m_ShowTime = 0.5f;

		/// <summary>
		/// Set before Start to show the frosting in its finished look, without the show animation.
		/// </summary>
		public bool showFinalEffect;

		public IEnumerator Show()
		{
			if (showFinalEffect)
			{
				yield break;
			}
			Vector3 scale = transform.localScale;
			transform.localScale = Vector3.zero;
			LeanTween.scale(gameObject, scale, m_ShowTime);
			yield return new WaitForSeconds(m_ShowTime);
			transform.localScale = scale;
		}
	}
}
