namespace Game
{
    /// <summary>
    /// Resource names that go with each fruit.
    /// </summary>
    public static class CakeJuiceTypeExtentions
    {
        /// <summary>
        /// The prefab of the bowl of that fruit tipped into the batter, e.g. "cake_banana_bowl".
        /// </summary>
        public static string GetFlourPrefabsName(this CakeJuiceType type)
        {
            string fruit = type == CakeJuiceType.StawBerry ? "strawberry" : type.ToString().ToLower();
            return string.Format("cake_{0}_bowl", fruit);
        }
    }
}
