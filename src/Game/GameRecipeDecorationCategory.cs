using ZenmeNia;

namespace Game
{
	/// <summary>
	/// One decoration category of a recipe: how many items it offers, where they load from and how it unlocks.
	/// </summary>
	public class GameRecipeDecorationCategory
	{
		public DecorationCategory m_DecorationCategory;
		public int m_CategoryItemCount;
		public string m_CategoryItemPath;
		public TallenorLockType m_LockType = TallenorLockType.Non;

		public GameRecipeDecorationCategory(DecorationCategory category, int itemCount, string itemPath, TallenorLockType lockType = TallenorLockType.Non)
		{
			m_DecorationCategory = category;
			m_CategoryItemCount = itemCount;
			m_CategoryItemPath = itemPath;
			m_LockType = lockType;
		}
	}
}
