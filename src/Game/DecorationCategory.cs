/*
 * Decoration kinds per food; Cake_Patten items are numbered group times 100 plus colour.
 */
namespace Game
{
	public enum DecorationCategory
	{
		Cake_Frosting,
		Cake_Patten,
		Cake_Cream,
		Cake_Ribbon,
		Cake_Topper,
		Cake_Decoration3D,
		CupCake_Frosting,
		CupCake_Topper,
		CupCake_Decoration3D,
		Dough_Frosting,
		Dough_Decoration3D,
		Cookie_Frosting,
		Cookie_Decoration3D,
		Drink_Straw
	}
}
