using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// A drag's started, updated and ended events, handed on from the finger control.
	/// </summary>
	public class DragGestureSignal : Signal<DragGesture>
	{
	}
}
