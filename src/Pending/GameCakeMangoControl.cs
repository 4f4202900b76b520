// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeMangoControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeMangoControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeMangoControl : MonoBehaviour
	{
		public static GameCakeMangoControl Create()
		{
			return new GameObject("GameCakeMangoControl").AddComponent<GameCakeMangoControl>();
		}
	}
}
