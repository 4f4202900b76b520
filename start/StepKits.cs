// The host part's kits of the bakery's cake production steps: the prefabs that the step chain loads
// from Resources for the batter, pouring and baking steps, and the shop scenes with their oven.
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Scenes
{
    /// <summary>Puts each cake step's prefab under its Resources path.</summary>
    static void PutStepKits()
    {
        for (int shop = 1; shop <= 12; shop++) ResourceStore.NewPrefab(string.Format("BakeryScene_{0:D3}", shop));
    }
}
