namespace Game
{
	/// <summary>
	/// The prefab names of the fruit (or milk) containers, by juice type.
	/// </summary>
	public static class CakeJuiceTypeExtentions
	{
		/// <summary>
		/// The bowl that is tipped into the juicer, e.g. "cake_juice_banana"; milk is the carton
		/// "cake_juice_milk".
		/// </summary>
		public static string GetJuicePrefabsName(this CakeJuiceType type)
		{
			return "cake_juice_" + FruitName(type);
		}

		/// <summary>
		/// The bowl of fruit that is tipped into the mixing bowl, e.g. "cake_banana_bowl".
		/// </summary>
		public static string GetFlourPrefabsName(this CakeJuiceType type)
		{
			return "cake_" + FruitName(type) + "_bowl";
		}

		static string FruitName(CakeJuiceType type)
		{
			switch (type)
			{
				case CakeJuiceType.StawBerry:
					return "strawberry";
				default:
					return type.ToString().ToLowerInvariant();
			}
		}
	}
}
