using UnityEngine;

namespace Game
{
	/// <summary>
	/// One decoration item in the item strip: the recipe kind, its category, its index in that
	/// category (0 is the "none" or eraser item) and the prefab path of the category's buttons.
	/// </summary>
	public class CakeItemData
	{
		public RecipeType recipeType;
		public DecorationCategory category;
		public int index;
		public string path;

		public CakeItemData(RecipeType recipeType, DecorationCategory category, int index, string path)
		{
			this.recipeType = recipeType;
			this.category = category;
			this.index = index;
			this.path = path;
		}

		/// <summary>
		/// The item's key in the saved records, for example "RecipeType_BirthdayCake_Cake_Cream_003".
		/// </summary>
		public string ItemId
		{
			get { return string.Format("{0}_{1}_{2:D3}", recipeType, category, index); }
		}

		/// <summary>
		/// Makes the button that applies this item, as its category needs.
		/// </summary>
		public GameCakeItemButton CreateButton(Transform parent)
		{
			switch (category)
			{
				case DecorationCategory.Cake_Frosting:
					return GameCakeFrostingButton.CreateButton(parent, this);
				case DecorationCategory.Cake_Cream:
					return GameCakeCreamButton.CreateButton(parent, this);
				case DecorationCategory.Cake_Decoration3D:
					return GameCakeDecoration3DButton.CreateButton(parent, this);
				case DecorationCategory.Cake_Topper:
					return GameCakeTopperButton.CreateButton(parent, this);
				case DecorationCategory.Cake_Ribbon:
					return GameCakeRibbonButton.CreateButton(parent, this);
				case DecorationCategory.Cake_Patten:
					return GameCakePattenButton.CreateButton(parent, this);
				case DecorationCategory.CupCake_Frosting:
				case DecorationCategory.CupCake_Topper:
				case DecorationCategory.CupCake_Decoration3D:
				case DecorationCategory.Dough_Frosting:
				case DecorationCategory.Dough_Decoration3D:
				case DecorationCategory.Cookie_Frosting:
				case DecorationCategory.Cookie_Decoration3D:
				case DecorationCategory.Drink_Straw:
					return GameCakeSnackButton.CreateButton(parent, this);
				default:
					return GameCakeItemButton.CreateButton(parent, this);
			}
		}
	}
}
