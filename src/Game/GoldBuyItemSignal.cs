using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An item is bought with coins: the price, and where the coins fly to.
	/// </summary>
	public class GoldBuyItemSignal : Signal<int, Transform>
	{
	}
}
