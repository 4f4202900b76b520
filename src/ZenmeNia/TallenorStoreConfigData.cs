using System.Collections.Generic;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The store's products: each store id with its product key. Subclasses add their items in
	/// the constructor.
	/// </summary>
	public class TallenorStoreConfigData : ITallenorStoreConfigData
	{
		readonly Dictionary<TallenorStoreID, string> m_StoreKeys = new Dictionary<TallenorStoreID, string>();
		readonly Dictionary<TallenorStoreID, List<TallenorStoreID>> m_Slots = new Dictionary<TallenorStoreID, List<TallenorStoreID>>();

		protected void AddItem(TallenorStoreID id, string storeKey)
		{
			m_StoreKeys[id] = storeKey;
		}

		public string GetStoreKey(TallenorStoreID ID)
		{
			string key;
			return m_StoreKeys.TryGetValue(ID, out key) ? key : string.Empty;
		}

		public List<string> GetStoreKeyList()
		{
			return new List<string>(m_StoreKeys.Values);
		}

		public Dictionary<TallenorStoreID, List<TallenorStoreID>> GetSlot()
		{
			return m_Slots;
		}
	}
}
