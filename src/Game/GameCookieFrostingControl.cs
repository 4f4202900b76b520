using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cookie's icing, which spreads out from the middle to its full size when it is put on.
	/// </summary>
	public class GameCookieFrostingControl : MonoBehaviour
	{
		/// <summary>
		/// The spread lasts as long as the wait before the cookie's toppings come back.
		/// </summary>
		public const float ShowTime = 0.5f;

		public void ShowCookieFrosting()
		{
			Vector3 scale = transform.localScale;
			LeanTween.cancel(gameObject);
			transform.localScale = scale * 0.1f;
			LeanTween.scale(gameObject, scale, ShowTime).setEase(LeanTweenType.easeOutBack);
		}
	}
}
