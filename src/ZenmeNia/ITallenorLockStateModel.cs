namespace ZenmeNia
{
	/// <summary>
	/// Each item id has two separate states. A temporary unlock is removed by ClearTempUnlockFlags,
	/// while a purchase is never rolled back.
	/// </summary>
	public interface ITallenorLockStateModel
	{
		/// <summary>
		/// 临时解锁物品
		/// </summary>
		/// <param name="itemId">形状编号.</param>
		void TempUnlockItem (string itemId);

		/// <summary>
		/// 查询是否有临时解锁物品
		/// </summary>
		/// <returns><c>true</c>, if unlocked was temped, <c>false</c> otherwise.</returns>
		/// <param name="itemId">形状编号.</param>
		bool IsTempUnlocked (string itemId);

		/// <summary>
		/// Clears the all temp unlock flags.
		/// </summary>
		void ClearTempUnlockFlags ();

		/// <summary>
		/// Marks the specified itemId is purchased(永久性，设置后不会再回滚).
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		void PurchaseItem (string itemId);

		/// <summary>
		/// 是否已解锁
		/// </summary>
		/// <returns><c>true</c>, if purchased was ised, <c>false</c> otherwise.</returns>
		/// <param name="itemId">形状编号.</param>
		bool IsItemPurchased (string itemId);
	}
}
