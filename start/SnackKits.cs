// The host part's kits of the bakery's fruit, drink, cupcake, cookie and doughnut steps: the
// prefabs that the step chain loads from Resources, and the scene's juice water.
using Game;
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Scenes
{
    /// <summary>Puts each fruit and snack step's prefab under its Resources path.</summary>
    static void PutSnackKits()
    {
    }

    /// <summary>The bakery scene's objects that the fruit and snack steps read.</summary>
    static void SnackScene(GameObject root, GameCakeStepControl steps)
    {
    }
}
