using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Pays a price with coins that fly from the counter to the given place.
	/// </summary>
	public class GoldBuyItemSignal : Signal<int, Transform>
	{
	}
}
