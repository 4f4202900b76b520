namespace Game
{
	/// <summary>
	/// The prefab names of the baking tins, by cake shape.
	/// </summary>
	public static class CakeShapeTypeExtentions
	{
		/// <summary>
		/// The tin the batter is poured into, e.g. "cake_pour_heart".
		/// </summary>
		public static string GetPourPrefabsName(this CakeShapeType type)
		{
			return "cake_pour_" + type.ToString().ToLowerInvariant();
		}

		/// <summary>
		/// The tin of one layer in the oven, numbered from 1, e.g. layer 2 of a round cake is
		/// "cake_baking_round_02".
		/// </summary>
		public static string GetBakingPrefabsName(this CakeShapeType type, int layer)
		{
			return string.Format("cake_baking_{0}_{1:D2}", type.ToString().ToLowerInvariant(), layer);
		}
	}
}
