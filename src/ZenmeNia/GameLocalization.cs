namespace ZenmeNia
{
	/// <summary>
	/// The game's texts by key for the current language. No text table ships with the scripts,
	/// so a key comes back as itself.
	/// </summary>
	public static class GameLocalization
	{
		public static string Get(string key)
		{
			return key;
		}
	}
}
