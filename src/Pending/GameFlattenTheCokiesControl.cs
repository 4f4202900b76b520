// Placeholder, not game code: issue 8 brings the first-commit file src/Game/GameFlattenTheCokiesControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameFlattenTheCokiesControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameFlattenTheCokiesControl : MonoBehaviour
	{
		public static GameFlattenTheCokiesControl Create(Transform parent)
		{
			return new GameObject("GameFlattenTheCokiesControl").AddComponent<GameFlattenTheCokiesControl>();
		}
	}
}
