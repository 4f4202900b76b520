using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// A UI button was clicked; the scene and the open popups hear it.
	/// </summary>
	public class TallenorUIButtonClickSignal : Signal<TallenorUINormalButton>
	{
	}
}
