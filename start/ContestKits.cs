// The host part's contest kits: the rival dishes that the vote rounds and the result podiums load
// (the contest cakes, which recolour and decorate themselves, and the snack trays whose slots take
// the food) and what the contest puts on them, the bakery's own where its kits build one. Art
// stays blank.
using Game;
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Scenes
{
    /// <summary>Puts the rival dishes and their food under their Resources paths, over the numbers the contest draws from.</summary>
    static void PutContestKits()
    {
        ContestCake("cake/birthday_cake_chocolatecake_contest", RecipeType.RecipeType_BirthdayCake);
        ContestCake("cake/birthday_cake_strawberrycake_contest", RecipeType.RecipeType_BirthdayCake);
        ContestCake("cake/birthday_cake_princesscake_contest", RecipeType.RecipeType_PrincessCake);
        ContestCake("cake/wedding_cake_cheeseweddingcake_contest", RecipeType.RecipeType_WeddingCake);
        ContestCake("cake/wedding_cake_chocolateweddingcake_contest", RecipeType.RecipeType_WeddingCake);
        for (int i = 1; i <= 27; i++) Decoration3D(string.Format("cake_3d/birthday_decoration_3d_{0:D3}", i));
        for (int i = 1; i <= 9; i++) Decoration3D(string.Format("cake_3d/princesscake_decoration_3d_{0:D3}", i));
        for (int i = 1; i <= 11; i++) CakeTopper("birthday", i);
        for (int i = 1; i <= 6; i++)
        {
            CakeTopper("princesscake", i);
            CakeTopper("wedding", i);
        }

        PutSnacks("Doughnut", RecipeType.RecipeType_Donuts);
        ContestTray("_ContestCookie", 3);
        ContestTray("Drinks_Contest", 4);
        ContestTray("CupCake_Contest", 4);
        CutterPieces();
        for (int i = 1; i <= 6; i++)
        {
            FillingCup(string.Format("cake@juice_cup_{0:D2}", i));
            CupcakeCake(i);
        }
        for (int i = 1; i <= 8 * 6; i++) SnackCream(i);
        for (int i = 1; i <= 14; i++) SnackTopping(i);
    }

    /// <summary>A contest cake: its body (the surface its decorations are cast down onto) and its
    /// decoration, the renderers it recolours, and the place its topper goes.</summary>
    static void ContestCake(string path, RecipeType type)
    {
        var cake = ResourceStore.NewPrefab(path).AddComponent<ContestRandomCakeControl>();
        cake.curRecipeType = type;
        GameObject body = SnackObj(cake.gameObject, "Cake", Vector3.zero);
        SnackBox(body, new Vector3(0.6f, 0.3f, 0.6f)).center = new Vector3(0f, 0.15f, 0f);
        SnackRend<MeshRenderer>(body);
        GameObject decoration = SnackObj(cake.gameObject, "Decoration", Vector3.zero);
        SnackRend<MeshRenderer>(decoration);
        cake.cakeModels = new[] { body };
        cake.cakeDecorations = new[] { decoration };
        cake.topModel = SnackObj(cake.gameObject, "Top", new Vector3(0f, 0.65f, 0f));
    }

    /// <summary>A tray of snack slots in a row, each a box collider.</summary>
    static void ContestTray(string path, int count)
    {
        GameObject tray = ResourceStore.NewPrefab(path);
        for (int i = 0; i < count; i++)
            SnackBox(SnackObj(tray, "Slot" + i, new Vector3((i - (count - 1) / 2f) * 0.06f, 0f, 0f)), new Vector3(0.05f, 0.04f, 0.05f));
    }
}
