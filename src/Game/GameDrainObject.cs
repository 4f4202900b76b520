using UnityEngine;

namespace Game
{
	/// <summary>
	/// One piece of a topping (sprinkles, a straw, a sugar pearl): it drops from above onto its
	/// place on the snack when the topping is put on.
	/// </summary>
	public class GameDrainObject : MonoBehaviour
	{
		/// <summary>
		/// The drop takes as long as the snack keeps touch off for it.
		/// </summary>
		public const float DropTime = 0.5f;

		[SerializeField]
		private float m_DropHeight = 0.1f;

		private bool m_HasPlace;
		private Vector3 m_Place;

		/// <summary>
		/// Where the piece rests, as the prefab placed it.
		/// </summary>
		private Vector3 Place
		{
			get
			{
				if (!m_HasPlace)
				{
					m_Place = transform.localPosition;
					m_HasPlace = true;
				}
				return m_Place;
			}
		}

		public void ShowDecoration3d()
		{
			Vector3 place = Place;
			LeanTween.cancel(gameObject);
			transform.localPosition = place + Vector3.up * m_DropHeight;
			LeanTween.moveLocal(gameObject, place, DropTime).setEase(LeanTweenType.easeInQuad);
		}

		/// <summary>
		/// Puts the piece on its place at once.
		/// </summary>
		public void SetEndEffect()
		{
			LeanTween.cancel(gameObject);
			transform.localPosition = Place;
		}
	}
}
