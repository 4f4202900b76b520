/*
 * The kind of product a recipe makes, kept by GameRecipeItemData.
 */
namespace Game
{
	public enum RecipeType
	{
		RecipeType_BirthdayCake,
		RecipeType_WeddingCake,
		RecipeType_PrincessCake,
		RecipeType_CupCake,
		RecipeType_Juice,
		RecipeType_Donuts,
		RecipeType_Cookie
	}
}
