namespace ZenmeNia
{
	/// <summary>
	/// What a lockable item is: its id in the saved records, its coin price and how it unlocks.
	/// </summary>
	public class TallenorLockableItemData
	{
		public string itemId;
		public int price;
		public TallenorLockType lockType = TallenorLockType.Non;

		public TallenorLockableItemData(string itemId, int price, TallenorLockType lockType)
		{
			this.itemId = itemId;
			this.price = price;
			this.lockType = lockType;
		}
	}
}
