using strange.extensions.signal.impl;

namespace ZenmeNia
{
	/// <summary>
	/// Asks the lockable views to look again at their rewarded-video lock (a video became ready, or
	/// one was watched).
	/// </summary>
	public class UpdateRvStatusSignal : Signal
	{
	}
}
