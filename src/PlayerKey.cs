/// <summary>
/// Holds string constants naming cake decoration button items. The first seven carry a
/// "cake_category/" prefix and the rest are bare names, so code that compares or splits these keys
/// must accept both forms. Because they are const, their values are copied into callers at compile
/// time, so changing one means rebuilding every user. The Patten key keeps its capital P, so
/// case-sensitive lookups must match it exactly.
/// </summary>
public class PlayerKey
{
    public const string CakeDecoration_Button_Item = "cake_category/cakedecoration_button_item";
    public const string CakeDecoration_Frosting_Item = "cake_category/cakedecoration_button_frosting";
    public const string CakeDecoration_Patten_Item = "cake_category/cakedecoration_button_Patten";
    public const string CakeDecoration_Cream_Item = "cake_category/cakedecoration_button_cream";
    public const string CakeDecoration_Ribbon_Item = "cake_category/cakedecoration_button_ribbon";
    public const string CakeDecoration_Topper_Item = "cake_category/cakedecoration_button_topper";
    public const string CakeDecoration_Decoration3d_Item = "cake_category/cakedecoration_button_decoration3d";
    public const string CakeDecoration_DrinkStraw_Item = "cakedecoration_button_drinkstraw";
    public const string CakeDecoration_CupCakeFrosting_Item = "cakedecoration_button_cupcakefrosting";
    public const string CakeDecoration_CupCakeTopper_Item = "cakedecoration_button_cupcaketopper";
    public const string CakeDecoration_CupCakeDecoration3d_Item = "cakedecoration_button_cupcakedecoration3d";
    public const string CakeDecoration_DoughFrosting_Item = "cakedecoration_button_doughfrosting";
    public const string CakeDecoration_DoughDecoration3d_Item = "cakedecoration_button_doughedecoration3d";
    public const string CakeDecoration_CookieFrosting_Item = "cakedecoration_button_cookiefrosting";
    public const string CakeDecoration_CookieDecoration3d_Item = "cakedecoration_button_cookiedecoration3d";
}
