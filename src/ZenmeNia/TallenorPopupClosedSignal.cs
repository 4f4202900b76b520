using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// A popup closed; carries the popup's key to the scene.
	/// </summary>
	public class TallenorPopupClosedSignal : Signal<string>
	{
	}
}
