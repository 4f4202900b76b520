// Placeholder, not game code: issue 8 brings the first-commit file src/Game/GameCakeJuiceControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeJuiceControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeJuiceControl : MonoBehaviour
	{
		public static GameCakeJuiceControl CreateElectric()
		{
			return new GameObject("GameCakeJuiceControl").AddComponent<GameCakeJuiceControl>();
		}

		public static GameCakeJuiceControl CreateManual()
		{
			return new GameObject("GameCakeJuiceControl").AddComponent<GameCakeJuiceControl>();
		}
	}
}
