// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeStrawberryControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeStrawberryControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeStrawberryControl : MonoBehaviour
	{
		public static GameCakeStrawberryControl Create()
		{
			return new GameObject("GameCakeStrawberryControl").AddComponent<GameCakeStrawberryControl>();
		}
	}
}
