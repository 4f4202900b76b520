using System.Collections.Generic;
using ZenmeNia;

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

		/// <summary>
		/// The items a recipe kind offers in a category, numbered from 1 (patterns as group * 100 +
		/// colour); empty when no recipe of that kind has the category.
		/// </summary>
		public List<CakeItemData> GetCategoryItemData(RecipeType recipeType, DecorationCategory category)
		{
			List<CakeItemData> items = new List<CakeItemData>();
			GameGlobalData globalData = TallenorRoot.GetInstance<GameGlobalData>();
			GameRecipeItemData recipe = globalData.GetRecipeItemData(globalData.GetRecipeTypeItem(recipeType));
			foreach (GameRecipeDecorationCategory categoryData in recipe.m_DecorationCategorys)
			{
				if (categoryData.m_DecorationCategory != category)
				{
					continue;
				}
				for (int i = 1; i <= categoryData.m_CategoryItemCount; i++)
				{
					if (category == DecorationCategory.Cake_Patten)
					{
						for (int j = 1; j <= 4; j++)
						{
							items.Add(new CakeItemData(recipeType, category, i * 100 + j, categoryData.m_CategoryItemPath));
						}
					}
					else
					{
						items.Add(new CakeItemData(recipeType, category, i, categoryData.m_CategoryItemPath));
					}
				}
			}
			return items;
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
