namespace Game
{
	/// <summary>
	/// One dress-up category: its icons and backgrounds, its item prefab and grid, and the pose played on choosing.
	/// </summary>
	public class TallenorDressupCategoryData
	{
		public string SceneID;
		public string CategoryID;
		public string m_IconNormalPath;
		public string m_IconSelectedPath;
		public string m_BGNormalPath;
		public string m_BGSelectPath;
		public string m_ItemPrefabsPath;
		public CCAnimationData m_Animation;
		public GridInfo m_ItemGridInfo;
	}
}
