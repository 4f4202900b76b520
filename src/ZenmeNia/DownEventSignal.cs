using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// A finger went down, handed on from the finger control.
	/// </summary>
	public class DownEventSignal : Signal<FingerDownEvent>
	{
	}
}
