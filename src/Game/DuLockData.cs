using ZenmeNia;

namespace Game
{
	/// <summary>
	/// How a dress-up item unlocks, and what it needs.
	/// </summary>
	public class DuLockData
	{
		public TallenorLockType lockType = TallenorLockType.Non;
		public int lockValue;

		public DuLockData()
		{
		}

		public DuLockData(TallenorLockType pLockType, int pLockValue)
		{
			lockType = pLockType;
			lockValue = pLockValue;
		}
	}
}
