using UnityEngine;

namespace Game
{
	/// <summary>
	/// A shop building on the map, the button that enters its bakery. Written here only as far as
	/// GameMapData names it (the building being unlocked); the map's issue writes it whole.
	/// </summary>
	public class GameEnterSceneButton : MonoBehaviour
	{
	}
}
