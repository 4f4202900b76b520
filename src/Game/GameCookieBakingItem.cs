using UnityEngine;

namespace Game
{
	public class GameCookieBakingItem : MonoBehaviour
	{
		public void Play() { }
		public void PlayBaking() { }
	}
}
