using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Frosting paint at a point of a cake layer: the frosting item, the layer number, the texture coordinate.
	/// </summary>
	public class CakeColorSingal : Signal<int, int, Vector2>
	{
	}
}
