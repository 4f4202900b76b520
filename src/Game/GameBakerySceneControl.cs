/*
 * Holds the scene's stove switch and oven switch transforms.
 */
using UnityEngine;

namespace Game
{
	public class GameBakerySceneControl : MonoBehaviour
	{
		public Transform m_StoveSwitch;
		public Transform m_OvenSwitch;
	}
}
