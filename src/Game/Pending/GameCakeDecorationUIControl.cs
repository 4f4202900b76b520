using TabTale;

namespace Game
{
	/// <summary>
	/// Pending: the decoration UI (the first commit's Game/GameCakeDecorationUIControl.cs, brought
	/// in by another issue), which the snack slots only look up. Drop this file when that one is in
	/// the build.
	/// </summary>
	public class GameCakeDecorationUIControl : GameView
	{
	}
}
