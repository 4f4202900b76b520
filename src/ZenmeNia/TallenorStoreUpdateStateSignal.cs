using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// The store's state changed: a product was bought, so views showing locks or prices refresh.
	/// </summary>
	public class TallenorStoreUpdateStateSignal : Signal
	{
	}
}
