namespace Game
{
	/// <summary>
	/// The names of the prefabs a cake shape is poured and baked in.
	/// </summary>
	public static class CakeShapeTypeExtentions
	{
		/// <summary>
		/// The tin the batter is poured into, e.g. Round gives "cake_pour_round".
		/// </summary>
		public static string GetPourPrefabsName(this CakeShapeType shape)
		{
			return "cake_pour_" + shape.ToString().ToLower();
		}

		/// <summary>
		/// The pan that goes into the oven for the given layer, e.g. Round and layer 2 give
		/// "cake_baking_round_2".
		/// </summary>
		public static string GetBakingPrefabsName(this CakeShapeType shape, int layer)
		{
			return string.Format("cake_baking_{0}_{1}", shape.ToString().ToLower(), layer);
		}
	}
}
