using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// Collect the falling stars now: each one flies on to its end.
	/// </summary>
	public class GameCollectStarSignal : Signal
	{
	}
}
