using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// The loading picture shown while a scene is entered.
	/// </summary>
	public class TallenorGameAnimation : MonoBehaviour
	{
	}
}
