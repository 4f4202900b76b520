namespace ZenmeNia
{
	/// <summary>
	/// The debug switches of a test build. All are off in the game.
	/// </summary>
	public class TallenorDebugSettingsData
	{
		static TallenorDebugSettingsData s_Instance;

		public static TallenorDebugSettingsData Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new TallenorDebugSettingsData();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// Whether a rewarded-video unlock first asks, in a popup, whether to skip the video.
		/// </summary>
		public bool IsSkipRVPopupEnabled { get; set; }
	}
}
