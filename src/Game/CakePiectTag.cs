using UnityEngine;

namespace Game
{
	/// <summary>
	/// Marks the cake piece (the slice that can be decorated on its own); decorations put on it
	/// go under it.
	/// </summary>
	public class CakePiectTag : MonoBehaviour
	{
	}
}
