/*
 * Enums for the bakery game: scene phases, twelve shops plus None, cake colors, frostings, juices,
 * making method, shapes, and the individual steps a cake can go through.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// SceneStats_None is zero, so an unset status means no phase yet.
	/// </summary>
	public enum BakerySceneStatus
	{
		SceneStats_None,
		SceneStats_Init,
		SceneStats_CustomerRequests,
		SceneStats_Production,
		SceneStats_Decoration,
		SceneStats_Finish
	}

	/// <summary>
	/// None is zero, so each shop_N has value N; for example shop_12 is 12.
	/// </summary>
	public enum BakeryStore
	{
		None,
		shop_1,
		shop_2,
		shop_3,
		shop_4,
		shop_5,
		shop_6,
		shop_7,
		shop_8,
		shop_9,
		shop_10,
		shop_11,
		shop_12
	}

	public enum CakeColorType
	{
		White,
		Brown,
		Pink,
		Greend,
		Yellow,
		Rainbow,
		ChocoLatChips,
		Funfetti
	}

	/// <summary>
	/// There is no None member, so the default value is FrostingType_Birthday.
	/// </summary>
	public enum CakeFrostingType
	{
		FrostingType_Birthday,
		FrostingType_Wedding,
		FrostingType_Princess
	}

	public enum CakeJuiceType
	{
		Apple,
		Banana,
		Kiwi,
		StawBerry,
		Mango,
		Ice,
		Milk
	}

	public enum CakeMakeType
	{
		Electric,
		Manual
	}

	/// <summary>
	/// Drink1 through Drink6 hold values 4 to 9, and Cookie is 10.
	/// </summary>
	public enum CakeShapeType
	{
		Round,
		Heart,
		Ball,
		CupCake,
		Drink1,
		Drink2,
		Drink3,
		Drink4,
		Drink5,
		Drink6,
		Cookie
	}

	/// <summary>
	/// None is zero and is the default; the steps count up from Egg at 1 to Carrot_Pour at 46.
	/// </summary>
	public enum CakeStep
	{
		None,
		Egg,
		Butter_Melt,
		Butter_Pour,
		Chocolate_Melt,
		Chocolate_Pour,
		Flour_Shake,
		Flour_Mix,
		Flour_Pour,
		Flour_Pour_PipingBag,
		Baking,
		Banana_Peel,
		Apple_Peel,
		Apple_Cut,
		Kiwi_Peel,
		Mango_Peel,
		StrawBerry_Cut,
		Mix_Fruit,
		Banana_Bowl,
		StrawBerry_Bowl,
		Lemon_Zest,
		Lemon_Put,
		Cheese_Grate,
		Cheese_Pour,
		Salt,
		Milk,
		FragranceBottle,
		Cocoa_Weight,
		Cocoa_Pour,
		Sugar_Weight,
		Sugar_Pour,
		Mix_Heavy,
		Bowl_Destory,
		Bowl_Create,
		FillTheCups,
		CakeDesign,
		FlattenTheDough,
		FriedDough,
		FlattenTheCookies,
		BakingPowder_Weight,
		BakingPowder_Pour,
		Salt_Weight,
		RainbowSprinkles_Pour,
		ChocolateChips_Pour,
		RainbowFoodColors_Pour,
		Carrot_Zest,
		Carrot_Pour
	}
}
