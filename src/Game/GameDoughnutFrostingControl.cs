using UnityEngine;

namespace Game
{
	/// <summary>
	/// A doughnut's frosting. With showFinalEffect set before it starts, it shows at once in its
	/// finished look (the contest's vote dishes) instead of spreading.
	/// </summary>
	public class GameDoughnutFrostingControl : MonoBehaviour
	{
		public bool showFinalEffect;
	}
}
