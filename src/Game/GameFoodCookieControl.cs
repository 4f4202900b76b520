using UnityEngine;

namespace Game
{
	/// <summary>
	/// Sits on the cookie recipe object: the cookies on its plate. When the food is boxed for the
	/// customer, the bakery fans them out in the box one beside the other.
	/// </summary>
	public class GameFoodCookieControl : MonoBehaviour
	{
		public GameSnacksCollider[] m_CookieCollider;
	}
}
