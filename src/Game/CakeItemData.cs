namespace Game
{
	/// <summary>
	/// One decoration item of a category for a kind of recipe: its index within the category and
	/// the path its pictures load from.
	/// </summary>
	public class CakeItemData
	{
		public RecipeType recipeType;
		public DecorationCategory category;
		public int index;
		public string path;

		public CakeItemData (RecipeType pRecipeType, DecorationCategory pCategory, int pIndex, string pPath)
		{
			recipeType = pRecipeType;
			category = pCategory;
			index = pIndex;
			path = pPath;
		}
	}
}
