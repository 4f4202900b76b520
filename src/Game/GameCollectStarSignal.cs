using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// Collect every fallen star and coin now: each one waiting on the floor flies to its counter at
	/// once instead of after its wait.
	/// </summary>
	public class GameCollectStarSignal : Signal
	{
	}
}
