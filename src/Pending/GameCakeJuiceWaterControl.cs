// Placeholder, not game code: issue 8 writes GameCakeJuiceWaterControl (the juice in the blender).
// Only the type GameCakeStepControl's field names; delete this file when issue 8's class comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeJuiceWaterControl : MonoBehaviour
	{
	}
}
