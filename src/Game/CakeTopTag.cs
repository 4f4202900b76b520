using UnityEngine;

namespace Game
{
	/// <summary>
	/// Marks the cake's top area; its collider is where top cream and toppers are dropped.
	/// </summary>
	public class CakeTopTag : MonoBehaviour
	{
	}
}
