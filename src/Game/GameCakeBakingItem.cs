using UnityEngine;

namespace Game
{
	public class GameCakeBakingItem : MonoBehaviour
	{
		public void Play() { }
		public void PlayBaking() { }
	}
}
