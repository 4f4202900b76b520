using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Pay this price in coins; the coins fly from the counter to the given target.
	/// </summary>
	public class GoldBuyItemSignal : Signal<int, Transform>
	{
	}
}
