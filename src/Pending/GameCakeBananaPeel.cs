// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeBananaPeel.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeBananaPeel.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeBananaPeel : MonoBehaviour
	{
		public static GameCakeBananaPeel Create()
		{
			return new GameObject("GameCakeBananaPeel").AddComponent<GameCakeBananaPeel>();
		}
	}
}
