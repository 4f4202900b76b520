using System.Collections.Generic;
using TabTale;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The locks of the decoration items: items bought for good are saved, items unlocked by a
	/// rewarded video stay unlocked only until the flags are cleared (the end of a visit).
	/// </summary>
	public class GameDecorationLockStateModel : StateModel<GameDecorationLockStateModel.LockData>, ITallenorLockStateModel
	{
		public class LockData
		{
			public List<string> purchasedItems = new List<string>();
		}

		readonly HashSet<string> m_TempUnlocked = new HashSet<string>();

		public void TempUnlockItem(string itemId)
		{
			m_TempUnlocked.Add(itemId);
		}

		public bool IsTempUnlocked(string itemId)
		{
			return m_TempUnlocked.Contains(itemId);
		}

		public void ClearTempUnlockFlags()
		{
			m_TempUnlocked.Clear();
		}

		public void PurchaseItem(string itemId)
		{
			if (!_data.purchasedItems.Contains(itemId))
			{
				_data.purchasedItems.Add(itemId);
				Save();
			}
		}

		public bool IsItemPurchased(string itemId)
		{
			return _data.purchasedItems.Contains(itemId);
		}
	}
}
