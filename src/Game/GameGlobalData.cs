/*
 * Holds values that scenes share and builds the table of recipes in its constructor. For each
 * recipe it stores the kind, the area of the first step, the coin value, the shape, the colour, an
 * ordered list of steps, the resource paths and the decoration categories. AddCake, AddCupCake,
 * AddDonut and AddCookie build each step list from a fixed opening and closing around the recipe's
 * own steps, then pass it to Add, which stores the entry. Lookups read that table, and
 * ClearContestData resets the contest values.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The game's shared state: the scene being played and the one before, the shop and recipe
	/// chosen for the bakery, the recipe table, and the contest, task and reward values handed
	/// from scene to scene.
	/// </summary>
	public class GameGlobalData
	{
		public TallenorSceneID CurSceneID { get; set; }
		public TallenorSceneID FrontSceneID { get; set; }
		public TallenorSceneID BackToSceneID { get; set; }

		/// <summary>
		/// These are the shop and recipe in use before any choice changes them.
		/// </summary>
		public BakeryStore m_CurBakeryStore = BakeryStore.shop_1;
		public RecipeItemID m_CurRecipeItemID = RecipeItemID.ChocolateBirthdayCake;

		public int MakerFoodCoins { get; set; }
		public int MakerFoodXP { get; set; }
		public int curCakeCompleteCount;
		public bool rateUsShowed;
		public bool m_TaskFinished;
		public int ShowRVCount;

		public GameObject VoteFood;
		public int useRvCountForContest;
		public int useDecorationTypesForContest;

		public Signal<int> updateGoldAndExpSignal = new Signal<int>();

		[Inject]
		public TallenorRoleControl roleControl { get; set; }
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public TallenorStoreControl storeControl { get; set; }

		/// <summary>
		/// The debug popup that asks whether to skip a rewarded video (GameDebugSkipRVPopup).
		/// </summary>
		public string RVConfigPopupAssetPath
		{
			// A fixed asset name.
			get { return "DebugSkipRVPopup"; }
		}

		public bool IsPurchased(TallenorStoreID id)
		{
			return storeControl.IsPurchased(id);
		}

		/// <summary>
		/// The first shop on the map that offers the recipe (the map's shop table).
		/// </summary>
		public BakeryStore GetBakeryStoreById(RecipeItemID id)
		{
			BakeryStore store;
			// Every recipe in the table is mapped here, so shop_1 is returned only for an id
			// outside this map. For example, BananaDonut gives shop_9.
			return RecipeStores.TryGetValue(id, out store) ? store : BakeryStore.shop_1;
		}

		/// <summary>
		/// One recipe per key, and each shop here offers one to three recipes; shop_8 offers none.
		/// </summary>
		static readonly Dictionary<RecipeItemID, BakeryStore> RecipeStores = new Dictionary<RecipeItemID, BakeryStore>()
		{
			{ RecipeItemID.ChocolateBirthdayCake, BakeryStore.shop_1 },
			{ RecipeItemID.StrawberryBirthdayCake, BakeryStore.shop_2 },
			{ RecipeItemID.StrawberryBananaSmoothie, BakeryStore.shop_2 },
			{ RecipeItemID.PrincessCake, BakeryStore.shop_3 },
			{ RecipeItemID.ClassicCookie, BakeryStore.shop_3 },
			{ RecipeItemID.AppleYogurtSmoothie, BakeryStore.shop_3 },
			{ RecipeItemID.MangoBananaSmoothie, BakeryStore.shop_4 },
			{ RecipeItemID.BananaChocolateCupCake, BakeryStore.shop_4 },
			{ RecipeItemID.StrawberryCookie, BakeryStore.shop_4 },
			{ RecipeItemID.ChocolateChipCookie, BakeryStore.shop_5 },
			{ RecipeItemID.StrawberryVanillaCupCake, BakeryStore.shop_5 },
			{ RecipeItemID.RainbowDonut, BakeryStore.shop_5 },
			{ RecipeItemID.CheeseWeddingCake, BakeryStore.shop_6 },
			{ RecipeItemID.CarrotBirthdayCake, BakeryStore.shop_6 },
			{ RecipeItemID.ChocolateDonut, BakeryStore.shop_6 },
			{ RecipeItemID.ChocolateWeddingCake, BakeryStore.shop_7 },
			{ RecipeItemID.FunfettiDonut, BakeryStore.shop_7 },
			{ RecipeItemID.BananaDonut, BakeryStore.shop_9 },
		};

		/// <summary>
		/// Starts the decoration's count of rewarded videos watched to release items afresh, at the
		/// start of a bakery visit; the count goes to the contest when the decoration is done.
		/// </summary>
		public void ClearDecorationRvRelease()
		{
			// The bakery data is fetched through TallenorRoot rather than injected into this
			// class.
			TallenorRoot.GetInstance<GameBakeryCommonData>().UseRVNum = 0;
		}

		/// <summary>
		/// Filled once, by the constructor.
		/// </summary>
		readonly Dictionary<RecipeItemID, GameRecipeItemData> m_RecipeItemDatas = new Dictionary<RecipeItemID, GameRecipeItemData>();

		public GameGlobalData()
		{
			// The table uses no injected member, so it is complete as soon as the object exists.
			InitRecipeItemDatas();
		}

		public GameRecipeItemData GetRecipeItemData(RecipeItemID id)
		{
			// The dictionary indexer throws KeyNotFoundException for an id that Add never stored.
			return m_RecipeItemDatas[id];
		}

		/// <summary>
		/// The first recipe of the given kind in the table.
		/// </summary>
		public RecipeItemID GetRecipeTypeItem(RecipeType type)
		{
			// Returns the first match in the dictionary's enumeration order.
			foreach (GameRecipeItemData data in m_RecipeItemDatas.Values)
			{
				if (data.m_RecipeType == type)
				{
					return data.m_RecipeItemID;
				}
			}
			// Reached only for a kind that no recipe in the table has.
			return RecipeItemID.ChocolateBirthdayCake;
		}

		public TallenorRoleEntity CreateRandomGirlCustomer(string name, int skinColorIndex)
		{
			return CreateCustomer("customer_girl", name, skinColorIndex);
		}

		public TallenorRoleEntity CreateRandomBoyCustomer(string name, int skinColorIndex)
		{
			return CreateCustomer("customer_boy", name, skinColorIndex);
		}

		TallenorRoleEntity CreateCustomer(string prefabName, string name, int skinColorIndex)
		{
			TallenorRoleEntity customer = roleControl.CreateTempRole(prefabName, name, null, true);
			// Gives the new customer the skin colour at the given index.
			recordStateModel.SetRoleSkinColor(customer.transform, skinColorIndex);
			return customer;
		}

		public void ClearContestData()
		{
			VoteFood = null;
			useRvCountForContest = 0;
			useDecorationTypesForContest = 0;
		}

		#region recipes
		// The batter is mixed (Flour_Mix) after the flour and the flavour; dough is kneaded (Mix_Heavy).
		static readonly CakeStep[] CakeBatter = { CakeStep.Egg, CakeStep.Milk, CakeStep.Sugar_Weight, CakeStep.Sugar_Pour, CakeStep.Butter_Melt, CakeStep.Butter_Pour,
			CakeStep.BakingPowder_Weight, CakeStep.BakingPowder_Pour, CakeStep.Flour_Shake };

		void InitRecipeItemDatas()
		{
			// Traced for chocolate: None, the nine batter steps, Cocoa_Weight, Cocoa_Pour,
			// Flour_Mix, Flour_Pour, Baking and CakeDesign make 16 steps.
			AddCake(RecipeItemID.ChocolateBirthdayCake, RecipeType.RecipeType_BirthdayCake, 60, CakeColorType.Brown, CakeFrostingType.FrostingType_Birthday,
				CakeStep.Cocoa_Weight, CakeStep.Cocoa_Pour);
			AddCake(RecipeItemID.StrawberryBirthdayCake, RecipeType.RecipeType_BirthdayCake, 70, CakeColorType.Pink, CakeFrostingType.FrostingType_Birthday,
				CakeStep.StrawBerry_Cut, CakeStep.StrawBerry_Bowl);
			AddCake(RecipeItemID.CarrotBirthdayCake, RecipeType.RecipeType_BirthdayCake, 80, CakeColorType.Yellow, CakeFrostingType.FrostingType_Birthday,
				CakeStep.Carrot_Zest, CakeStep.Carrot_Pour);
			AddCake(RecipeItemID.CheeseWeddingCake, RecipeType.RecipeType_WeddingCake, 120, CakeColorType.White, CakeFrostingType.FrostingType_Wedding,
				CakeStep.Cheese_Grate, CakeStep.Cheese_Pour);
			AddCake(RecipeItemID.ChocolateWeddingCake, RecipeType.RecipeType_WeddingCake, 130, CakeColorType.Brown, CakeFrostingType.FrostingType_Wedding,
				CakeStep.Chocolate_Melt, CakeStep.Chocolate_Pour);
			AddCake(RecipeItemID.PrincessCake, RecipeType.RecipeType_PrincessCake, 100, CakeColorType.Pink, CakeFrostingType.FrostingType_Princess,
				CakeStep.Lemon_Zest, CakeStep.Lemon_Put);

			// Cupcakes have no Flour_Shake in their opening, so each flavour list brings its own.
			// Strawberry vanilla comes to 15 steps, from None through Bowl_Create to CakeDesign.
			AddCupCake(RecipeItemID.StrawberryVanillaCupCake, 50, CakeColorType.Pink,
				CakeStep.FragranceBottle, CakeStep.Flour_Shake, CakeStep.StrawBerry_Cut, CakeStep.StrawBerry_Bowl);
			AddCupCake(RecipeItemID.BananaChocolateCupCake, 55, CakeColorType.Brown,
				CakeStep.Flour_Shake, CakeStep.Banana_Peel, CakeStep.Banana_Bowl);

			// Smoothies call Add directly, so they get no baking or closing steps. They start in
			// area C, and each one sets its three juices on the entry that Add returns.
			Add(RecipeItemID.StrawberryBananaSmoothie, RecipeType.RecipeType_Juice, FirstStepArea.StepArea_C, 40, CakeShapeType.Drink1, CakeColorType.Pink,
				CakeStep.StrawBerry_Cut, CakeStep.Banana_Peel, CakeStep.Mix_Fruit, CakeStep.CakeDesign)
				.m_AddJuiceTypes = new List<CakeJuiceType>() { CakeJuiceType.StawBerry, CakeJuiceType.Banana, CakeJuiceType.Milk };
			Add(RecipeItemID.AppleYogurtSmoothie, RecipeType.RecipeType_Juice, FirstStepArea.StepArea_C, 40, CakeShapeType.Drink2, CakeColorType.Greend,
				CakeStep.Apple_Peel, CakeStep.Apple_Cut, CakeStep.Kiwi_Peel, CakeStep.Mix_Fruit, CakeStep.CakeDesign)
				.m_AddJuiceTypes = new List<CakeJuiceType>() { CakeJuiceType.Apple, CakeJuiceType.Kiwi, CakeJuiceType.Milk };
			Add(RecipeItemID.MangoBananaSmoothie, RecipeType.RecipeType_Juice, FirstStepArea.StepArea_C, 45, CakeShapeType.Drink3, CakeColorType.Yellow,
				CakeStep.Mango_Peel, CakeStep.Banana_Peel, CakeStep.Mix_Fruit, CakeStep.CakeDesign)
				.m_AddJuiceTypes = new List<CakeJuiceType>() { CakeJuiceType.Mango, CakeJuiceType.Banana, CakeJuiceType.Ice };

			AddDonut(RecipeItemID.RainbowDonut, 50, CakeColorType.Rainbow, CakeStep.RainbowFoodColors_Pour);
			// Without extra steps, a doughnut's list is None, Egg, Sugar_Weight, Sugar_Pour,
			// Flour_Shake, Mix_Heavy, FlattenTheDough, FriedDough and CakeDesign, nine in all.
			// Chocolate and banana differ only in colour and coin.
			AddDonut(RecipeItemID.ChocolateDonut, 50, CakeColorType.Brown);
			AddDonut(RecipeItemID.FunfettiDonut, 55, CakeColorType.Funfetti, CakeStep.RainbowSprinkles_Pour);
			AddDonut(RecipeItemID.BananaDonut, 55, CakeColorType.Yellow);

			// A cookie without extras has 12 steps: None, seven opening steps, then four closing
			// steps.
			AddCookie(RecipeItemID.ClassicCookie, 40, CakeColorType.White);
			AddCookie(RecipeItemID.StrawberryCookie, 45, CakeColorType.Pink);
			AddCookie(RecipeItemID.ChocolateChipCookie, 45, CakeColorType.ChocoLatChips, CakeStep.ChocolateChips_Pour);
		}

		void AddCake(RecipeItemID id, RecipeType type, int coin, CakeColorType color, CakeFrostingType frosting, params CakeStep[] flavourSteps)
		{
			// The list is a new copy of CakeBatter, so appending to it never alters the shared
			// array.
			var steps = new List<CakeStep>(CakeBatter);
			steps.AddRange(flavourSteps);
			steps.AddRange(new[] { CakeStep.Flour_Mix, CakeStep.Flour_Pour, CakeStep.Baking, CakeStep.CakeDesign });
			GameRecipeItemData data = Add(id, type, FirstStepArea.StepArea_A, coin, CakeShapeType.Round, color, steps.ToArray());
			data.m_CakeFrostingType = frosting;
			// Wedding cakes get 2 layers; every other cake gets 1.
			data.m_RecipeLayer = type == RecipeType.RecipeType_WeddingCake ? 2 : 1;
			// Only birthday cakes are frosted with the paint kit.
			data.m_FrostingUsePaintKit = type == RecipeType.RecipeType_BirthdayCake;
		}

		/// <summary>
		/// A cupcake: its batter in a new bowl, mixed; the bowl goes and the batter comes in the cup
		/// that fills the piping bag, which fills the cups.
		/// </summary>
		void AddCupCake(RecipeItemID id, int coin, CakeColorType color, params CakeStep[] flavourSteps)
		{
			// Like cakes, cupcakes start in area A.
			var steps = new List<CakeStep>() { CakeStep.Bowl_Create, CakeStep.Egg, CakeStep.Butter_Melt, CakeStep.Butter_Pour };
			steps.AddRange(flavourSteps);
			steps.AddRange(new[] { CakeStep.Flour_Mix, CakeStep.Bowl_Destory, CakeStep.Flour_Pour_PipingBag, CakeStep.FillTheCups, CakeStep.Baking, CakeStep.CakeDesign });
			Add(id, RecipeType.RecipeType_CupCake, FirstStepArea.StepArea_A, coin, CakeShapeType.CupCake, color, steps.ToArray());
		}

		void AddDonut(RecipeItemID id, int coin, CakeColorType color, params CakeStep[] extraSteps)
		{
			var steps = new List<CakeStep>() { CakeStep.Egg, CakeStep.Sugar_Weight, CakeStep.Sugar_Pour, CakeStep.Flour_Shake };
			steps.AddRange(extraSteps);
			steps.AddRange(new[] { CakeStep.Mix_Heavy, CakeStep.FlattenTheDough, CakeStep.FriedDough, CakeStep.CakeDesign });
			// Doughnuts and cookies start in area B.
			Add(id, RecipeType.RecipeType_Donuts, FirstStepArea.StepArea_B, coin, CakeShapeType.Round, color, steps.ToArray());
		}

		void AddCookie(RecipeItemID id, int coin, CakeColorType color, params CakeStep[] extraSteps)
		{
			var steps = new List<CakeStep>() { CakeStep.Egg, CakeStep.Butter_Melt, CakeStep.Butter_Pour, CakeStep.Sugar_Weight, CakeStep.Sugar_Pour, CakeStep.Salt, CakeStep.Flour_Shake };
			steps.AddRange(extraSteps);
			steps.AddRange(new[] { CakeStep.Mix_Heavy, CakeStep.FlattenTheCookies, CakeStep.Baking, CakeStep.CakeDesign });
			Add(id, RecipeType.RecipeType_Cookie, FirstStepArea.StepArea_B, coin, CakeShapeType.Cookie, color, steps.ToArray());
		}

		GameRecipeItemData Add(RecipeItemID id, RecipeType type, FirstStepArea area, int coin, CakeShapeType shape, CakeColorType color, params CakeStep[] steps)
		{
			GameRecipeItemData data = new GameRecipeItemData();
			data.m_RecipeItemID = id;
			data.m_RecipeType = type;
			data.m_FirstStepArea = area;
			data.m_Coin = coin;
			data.m_CakeShapeType = shape;
			data.m_CakeColorType = color;
			// The chain starts from None (GameCakeStepControl.Init finishes None and asks for the
			// step after it), so every list begins with None.
			data.m_CakeSteps = new List<CakeStep>() { CakeStep.None };
			data.m_CakeSteps.AddRange(steps);
			// The paths use the enum name. ChocolateDonut gives "recipe/ChocolateDonut" and
			// "recipe_icon/ChocolateDonut", and GameCustomerBubbleView loads the icon with "_001"
			// appended.
			data.m_RecipeItemPath = "recipe/" + id;
			data.m_RecipeItemIcon = "recipe_icon/" + id;
			// Each call builds new category objects, so changing one recipe's category count
			// leaves every other recipe's categories unchanged.
			data.m_DecorationCategorys = DecorationCategoriesOf(type);
			// Dictionary.Add throws on a repeated id, so each id may be added only once.
			m_RecipeItemDatas.Add(id, data);
			return data;
		}

		static List<GameRecipeDecorationCategory> DecorationCategoriesOf(RecipeType type)
		{
			switch (type)
			{
				case RecipeType.RecipeType_CupCake:
					return Categories(DecorationCategory.CupCake_Frosting, DecorationCategory.CupCake_Topper, DecorationCategory.CupCake_Decoration3D);
				case RecipeType.RecipeType_Juice:
					// Smoothies reuse the cupcake frosting category and add the straw.
					return Categories(DecorationCategory.CupCake_Frosting, DecorationCategory.Drink_Straw);
				case RecipeType.RecipeType_Donuts:
					return Categories(DecorationCategory.Dough_Frosting, DecorationCategory.Dough_Decoration3D);
				case RecipeType.RecipeType_Cookie:
					return Categories(DecorationCategory.Cookie_Frosting, DecorationCategory.Cookie_Decoration3D);
				default:
					// Before any removal, the indexes are frosting 0, pattern 1, cream 2, ribbon
					// 3, topper 4 and 3D 5.
					List<GameRecipeDecorationCategory> cake = Categories(DecorationCategory.Cake_Frosting, DecorationCategory.Cake_Patten, DecorationCategory.Cake_Cream,
						DecorationCategory.Cake_Ribbon, DecorationCategory.Cake_Topper, DecorationCategory.Cake_Decoration3D);
					// Only birthday cakes have top cream (GameBakeryCommonData.GetTopCreamName).
					if (type != RecipeType.RecipeType_BirthdayCake)
					{
						// Removing cream shifts only the later entries, so the pattern stays at
						// index 1 for the line below. A princess cake, for example, ends with
						// frosting, pattern, ribbon, topper and 3D.
						cake.RemoveAt(2);
					}
					// The pattern colours (GameBakeryCommonData.GetDecorateColor) cover patterns 1 to 6,
					// and 1 to 8 on wedding cakes.
					cake[1].m_CategoryItemCount = type == RecipeType.RecipeType_WeddingCake ? 8 : 6;
					return cake;
			}
		}

		static List<GameRecipeDecorationCategory> Categories(params DecorationCategory[] categories)
		{
			var list = new List<GameRecipeDecorationCategory>();
			foreach (DecorationCategory category in categories)
			{
				// Every category starts with 12 items; the cake pattern count is overwritten
				// afterwards. The video-locked categories get the RV lock, and all the rest get
				// none.
				list.Add(new GameRecipeDecorationCategory(category, 12, ItemPathOf(category), IsVideoLocked(category) ? TallenorLockType.RV : TallenorLockType.Non));
			}
			return list;
		}

		/// <summary>
		/// Each kind of recipe has one category unlocked by a rewarded video (customer orders of
		/// difficulty 3 and 5 ask for one) besides its free ones.
		/// </summary>
		static bool IsVideoLocked(DecorationCategory category)
		{
			switch (category)
			{
				case DecorationCategory.Cake_Decoration3D:
				case DecorationCategory.CupCake_Decoration3D:
				case DecorationCategory.Dough_Decoration3D:
				case DecorationCategory.Cookie_Decoration3D:
				case DecorationCategory.Drink_Straw:
					return true;
				default:
					return false;
			}
		}

		static string ItemPathOf(DecorationCategory category)
		{
			switch (category)
			{
				case DecorationCategory.Cake_Frosting: return PlayerKey.CakeDecoration_Frosting_Item;
				case DecorationCategory.Cake_Patten: return PlayerKey.CakeDecoration_Patten_Item;
				case DecorationCategory.Cake_Cream: return PlayerKey.CakeDecoration_Cream_Item;
				case DecorationCategory.Cake_Ribbon: return PlayerKey.CakeDecoration_Ribbon_Item;
				case DecorationCategory.Cake_Topper: return PlayerKey.CakeDecoration_Topper_Item;
				case DecorationCategory.Cake_Decoration3D: return PlayerKey.CakeDecoration_Decoration3d_Item;
				case DecorationCategory.Drink_Straw: return PlayerKey.CakeDecoration_DrinkStraw_Item;
				case DecorationCategory.CupCake_Frosting: return PlayerKey.CakeDecoration_CupCakeFrosting_Item;
				case DecorationCategory.CupCake_Topper: return PlayerKey.CakeDecoration_CupCakeTopper_Item;
				case DecorationCategory.CupCake_Decoration3D: return PlayerKey.CakeDecoration_CupCakeDecoration3d_Item;
				case DecorationCategory.Dough_Frosting: return PlayerKey.CakeDecoration_DoughFrosting_Item;
				case DecorationCategory.Dough_Decoration3D: return PlayerKey.CakeDecoration_DoughDecoration3d_Item;
				case DecorationCategory.Cookie_Frosting: return PlayerKey.CakeDecoration_CookieFrosting_Item;
				// Among the categories built in this class, only Cookie_Decoration3D reaches this
				// default.
				default: return PlayerKey.CakeDecoration_CookieDecoration3d_Item;
			}
		}
		#endregion
	}
}
