using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// One recipe: its kind, the area of its first step, its production steps ending in the
	/// decoration, its decoration categories, and the coins and experience it pays.
	/// </summary>
	public class GameRecipeItemData
	{
		public RecipeItemID m_RecipeItemID;
		public RecipeType m_RecipeType;
		public FirstStepArea m_FirstStepArea;
		public List<CakeStep> m_CakeSteps = new List<CakeStep>();
		public List<GameRecipeDecorationCategory> m_DecorationCategorys = new List<GameRecipeDecorationCategory>();
		public CakeShapeType m_CakeShapeType;
		public CakeColorType m_CakeColorType;
		public CakeFrostingType m_CakeFrostingType;
		public List<CakeJuiceType> m_AddJuiceTypes;
		public bool m_FrostingUsePaintKit;
		public int m_RecipeLayer = 1;
		public int m_WeddingShapeIndex;
		public int m_Coin;
		public string m_RecipeItemPath;
		public string m_RecipeItemIcon;
	}
}
