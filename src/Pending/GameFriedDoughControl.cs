// Placeholder, not game code: issue 8 brings the first-commit file src/Game/GameFriedDoughControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameFriedDoughControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameFriedDoughControl : MonoBehaviour
	{
		public static GameFriedDoughControl Create(Transform parent)
		{
			return new GameObject("GameFriedDoughControl").AddComponent<GameFriedDoughControl>();
		}
	}
}
