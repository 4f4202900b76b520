namespace Game
{
	/// <summary>
	/// The coin price of each decoration item. The first two items of a category, and the "none"
	/// item 0, are free; from the third on each costs 5 coins more than the one before, from 10.
	/// Pattern items (group * 100 + colour) are priced by their group, so the colours of one
	/// pattern cost the same.
	/// </summary>
	public class GameCakeDecorationItemData
	{
		static GameCakeDecorationItemData s_Instance;

		public static GameCakeDecorationItemData Instance()
		{
			if (s_Instance == null)
			{
				s_Instance = new GameCakeDecorationItemData();
			}
			return s_Instance;
		}

		public int GetPrice(RecipeType recipeType, DecorationCategory category, int index)
		{
			int order = category == DecorationCategory.Cake_Patten ? index / 100 : index;
			if (order <= 2)
			{
				return 0;
			}
			return 10 + (order - 3) * 5;
		}
	}
}
