// Placeholder, not game code: issue 8 brings the first-commit file src/Game/GameCupCakeOverControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCupCakeOverControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCupCakeOverControl : MonoBehaviour
	{
		public static GameCupCakeOverControl Create()
		{
			return new GameObject("GameCupCakeOverControl").AddComponent<GameCupCakeOverControl>();
		}
	}
}
