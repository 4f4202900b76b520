using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// A production step is over; the step control starts the next one.
	/// </summary>
	public class CakeStepFinishedSingal : Signal<CakeStep>
	{
	}
}
