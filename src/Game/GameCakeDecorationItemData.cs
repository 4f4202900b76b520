using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The decoration items each category offers for a kind of recipe, as the decoration strip
	/// lists them: items 1 to the category's count, and for cake patterns four colours of each
	/// (index 100 * pattern + colour).
	/// </summary>
	public class GameCakeDecorationItemData
	{
		static GameCakeDecorationItemData s_Instance;

		public static GameCakeDecorationItemData Instance ()
		{
			if (s_Instance == null) {
				s_Instance = new GameCakeDecorationItemData ();
			}
			return s_Instance;
		}

		/// <summary>
		/// Empty when no recipe of that kind has the category.
		/// </summary>
		public List<CakeItemData> GetCategoryItemData (RecipeType pRecipeType, DecorationCategory pCategory)
		{
			List<CakeItemData> pItems = new List<CakeItemData> ();
			GameGlobalData pGlobalData = TallenorRoot.GetInstance<GameGlobalData> ();
			GameRecipeItemData pRecipe = pGlobalData.GetRecipeItemData (pGlobalData.GetRecipeTypeItem (pRecipeType));
			foreach (GameRecipeDecorationCategory pCategoryData in pRecipe.m_DecorationCategorys) {
				if (pCategoryData.m_DecorationCategory != pCategory)
					continue;
				for (int i = 1; i <= pCategoryData.m_CategoryItemCount; i++) {
					if (pCategory == DecorationCategory.Cake_Patten) {
						for (int j = 1; j <= 4; j++) {
							pItems.Add (new CakeItemData (pRecipeType, pCategory, i * 100 + j, pCategoryData.m_CategoryItemPath));
						}
					} else {
						pItems.Add (new CakeItemData (pRecipeType, pCategory, i, pCategoryData.m_CategoryItemPath));
					}
				}
			}
			return pItems;
		}
	}
}
