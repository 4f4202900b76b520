using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// The coins paid for an item have flown to it: the item is released.
	/// </summary>
	public class GoldReleaseLockSignal : Signal
	{
	}
}
