// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeKiwiControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeKiwiControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeKiwiControl : MonoBehaviour
	{
		public static GameCakeKiwiControl Create()
		{
			return new GameObject("GameCakeKiwiControl").AddComponent<GameCakeKiwiControl>();
		}
	}
}
