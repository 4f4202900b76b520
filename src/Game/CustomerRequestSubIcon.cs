namespace Game
{
	/// <summary>
	/// One decoration a customer asks for, and whether the player applied it.
	/// </summary>
	public class CustomerRequestSubIcon
	{
		public DecorationCategory m_Category;
		public string m_IconPath;
		public int m_Index;
		public bool m_Complete;

		public CustomerRequestSubIcon(DecorationCategory category, string iconPath, int index)
		{
			m_Category = category;
			m_IconPath = iconPath;
			m_Index = index;
		}
	}
}
