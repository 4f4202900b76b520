using UnityEngine;

namespace Game
{
	/// <summary>
	/// A cake or cupcake in the oven. SetEndEffect puts it in its baked look at once.
	/// </summary>
	public class GameCakeBakingItem : MonoBehaviour
	{
		bool m_EndEffect;

		public void SetEndEffect()
		{
			m_EndEffect = true;
		}
	}
}
