using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// A finger went up, handed on from the finger control.
	/// </summary>
	public class UpEventSignal : Signal<FingerUpEvent>
	{
	}
}
