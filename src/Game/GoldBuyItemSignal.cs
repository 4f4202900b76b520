using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Spend coins on an item: the price, and the item's transform the coins fly to. The coin
	/// counter takes the price off the saved total and plays the coin flight.
	/// </summary>
	public class GoldBuyItemSignal : Signal<int, Transform>
	{
	}
}
