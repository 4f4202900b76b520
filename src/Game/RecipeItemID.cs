/*
 * Identifies each recipe; its name, joined to the shop's as "Store_Recipe", keys a map recipe's
 * coin purchase in GameTasksPopup.
 */
namespace Game
{
	public enum RecipeItemID
	{
		ChocolateBirthdayCake,
		StrawberryBirthdayCake,
		CarrotBirthdayCake,
		CheeseWeddingCake,
		ChocolateWeddingCake,
		PrincessCake,
		StrawberryVanillaCupCake,
		BananaChocolateCupCake,
		StrawberryBananaSmoothie,
		AppleYogurtSmoothie,
		MangoBananaSmoothie,
		RainbowDonut,
		ChocolateDonut,
		FunfettiDonut,
		BananaDonut,
		ClassicCookie,
		StrawberryCookie,
		ChocolateChipCookie
	}
}
