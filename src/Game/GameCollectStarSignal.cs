using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// Sends every fallen star or coin still waiting on its way to the counter.
	/// </summary>
	public class GameCollectStarSignal : Signal
	{
	}
}
