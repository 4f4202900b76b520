using UnityEngine;

namespace Game
{
	/// <summary>
	/// A topping piece that falls into place: ShowDecoration3d drops it from m_DropHeight above its
	/// place over m_DropTime seconds.
	/// </summary>
	public class GameDrainObject : MonoBehaviour
	{
		[SerializeField]
		float m_DropHeight = 0.1f;
		[SerializeField]
		float m_DropTime = 0.5f;

		/// <summary>
		/// Shows the decoration in its place at once, as it looks at the end.
		/// </summary>
		public void SetEndEffect()
		{
			LeanTween.cancel(gameObject);
		}

		public void ShowDecoration3d()
		{
			Vector3 place = transform.localPosition;
			transform.localPosition = place + Vector3.up * m_DropHeight;
			LeanTween.moveLocal(gameObject, place, m_DropTime).setEase(LeanTweenType.easeInQuad);
		}
	}
}
