using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// A coin purchase's animation is over: the coin counter dispatches it when the last coin has
	/// flown to the bought item (at once for a free item), so the item can play its unlock effect.
	/// </summary>
	public class GoldReleaseLockSignal : Signal
	{
	}
}
