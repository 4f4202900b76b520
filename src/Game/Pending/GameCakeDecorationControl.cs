using TabTale;

namespace Game
{
	/// <summary>
	/// Pending: the part of the decoration control (the first commit's
	/// Game/GameCakeDecorationControl.cs, brought in by another issue) that the snack slots use.
	/// Drop this file when that one is in the build.
	/// </summary>
	public class GameCakeDecorationControl : GameView
	{
		bool m_EnableTouch = true;

		public bool EnableTouch
		{
			get { return m_EnableTouch; }
			set { m_EnableTouch = value; }
		}

		/// <summary>
		/// The stock is kept by the item buttons of the decoration UI, which this part has none of.
		/// </summary>
		public void UseItemCount(int index)
		{
		}

		public void ResetItemCount(int index)
		{
		}
	}
}
