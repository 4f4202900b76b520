using TabTale;

namespace Game
{
	/// <summary>
	/// Pending: the part of the step chain's control (the first commit's Game/GameCakeStepControl.cs,
	/// brought in by another issue) that the drink, cookie and doughnut steps use: the shared juice
	/// water and the mixing bowl's removal. Drop this file when that one is in the build.
	/// </summary>
	public class GameCakeStepControl : GameView
	{
		public GameCakeJuiceWaterControl waterControl;

		/// <summary>
		/// The mixing bowl belongs to the chain; this part holds none, so there is nothing to remove.
		/// </summary>
		public void DestoryPlane()
		{
		}
	}
}
