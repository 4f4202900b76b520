// Placeholder, not game code: issue 8 brings the first-commit file src/Game/GameFlattenTheDoughControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameFlattenTheDoughControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameFlattenTheDoughControl : MonoBehaviour
	{
		public static GameFlattenTheDoughControl Create(Transform parent)
		{
			return new GameObject("GameFlattenTheDoughControl").AddComponent<GameFlattenTheDoughControl>();
		}
	}
}
