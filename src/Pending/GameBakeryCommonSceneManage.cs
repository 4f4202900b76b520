// Placeholder, not game code: issue 10 brings the first-commit file src/Game/GameBakeryCommonSceneManage.cs into the build.
// Only what GameCakeStepControl (issue 6) names, so the step chain compiles; delete this file when src/Game/GameBakeryCommonSceneManage.cs comes in.
using UnityEngine;

namespace Game
{
	public class GameBakeryCommonSceneManage : MonoBehaviour
	{
		[SerializeField]
		private GameCakeStepControl cakeStepControl;

		/// <summary>
		/// The production is over: as the real scene does first, the bowl goes before decoration.
		/// </summary>
		public void StartDecoration()
		{
			cakeStepControl.DestoryPlane();
		}
	}
}
