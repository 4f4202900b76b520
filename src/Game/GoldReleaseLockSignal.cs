using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// The coins paid for an item have flown off the counter: the item may show itself unlocked.
	/// </summary>
	public class GoldReleaseLockSignal : Signal
	{
	}
}
