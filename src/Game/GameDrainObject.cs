using UnityEngine;

namespace Game
{
	/// <summary>
	/// A sprinkle of grains on a topping. SetEndEffect shows it settled at once, without falling.
	/// </summary>
	public class GameDrainObject : MonoBehaviour
	{
		bool m_EndEffect;

		public void SetEndEffect()
		{
			m_EndEffect = true;
		}
	}
}
