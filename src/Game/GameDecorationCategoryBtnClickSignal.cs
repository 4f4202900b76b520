using strange.extensions.signal.impl;

namespace Game
{
	/// <summary>
	/// A decoration category button was clicked; the decoration panel shows that category.
	/// </summary>
	public class GameDecorationCategoryBtnClickSignal : Signal<GameDecorationCategoryButton>
	{
	}
}
