// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeAppleCutControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeAppleCutControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeAppleCutControl : MonoBehaviour
	{
		public static GameCakeAppleCutControl Create()
		{
			return new GameObject("GameCakeAppleCutControl").AddComponent<GameCakeAppleCutControl>();
		}
	}
}
