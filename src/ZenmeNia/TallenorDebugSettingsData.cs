namespace ZenmeNia
{
	/// <summary>
	/// The debug settings of a test build. With IsSkipRVPopupEnabled a locked rewarded-video item
	/// first asks whether to skip the video; off in a normal run.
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

		public bool IsSkipRVPopupEnabled { get; set; }
	}
}
