// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeApplePeelControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeApplePeelControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeApplePeelControl : MonoBehaviour
	{
		public static GameCakeApplePeelControl Create()
		{
			return new GameObject("GameCakeApplePeelControl").AddComponent<GameCakeApplePeelControl>();
		}
	}
}
