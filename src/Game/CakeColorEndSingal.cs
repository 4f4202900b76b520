using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// The frosting stroke ended: the brush left the cake or the drag ended.
	/// </summary>
	public class CakeColorEndSingal : Signal
	{
	}
}
