// Placeholder, not game code: issue 7 brings the first-commit file src/Game/GameCakeFourFruitControl.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameCakeFourFruitControl.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameCakeFourFruitControl : MonoBehaviour
	{
		public static GameCakeFourFruitControl Create(CakeStep step, CakeJuiceType juicetype, Transform parent)
		{
			return new GameObject("GameCakeFourFruitControl").AddComponent<GameCakeFourFruitControl>();
		}

		public void SetPlaneRoot(Transform root)
		{
		}
	}
}
