using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// A coin payment is over: its coins have flown and the coin counter is settled, so what was
	/// bought may unlock.
	/// </summary>
	public class GoldReleaseLockSignal : Signal
	{
	}
}
