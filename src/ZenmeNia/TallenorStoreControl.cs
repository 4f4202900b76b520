using System.Collections.Generic;
using TabTale;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The store: buys a product through the publisher's purchase service and keeps what was
	/// bought, by product key, in the game's store. A product counts as bought only when its
	/// purchase answers paid; then the state is saved and TallenorStoreUpdateStateSignal tells the
	/// views.
	/// </summary>
	public class TallenorStoreControl : StateModel<TallenorStoreControl.StoreData>
	{
		public class StoreData
		{
			public List<string> purchasedKeys = new List<string>();
		}

		[Inject]
		public ITallenorStoreConfigData storeConfig { get; set; }
		[Inject]
		public IInAppPurchaseService purchaseService { get; set; }
		[Inject]
		public IAPPurchaseDoneSignal purchaseDoneSignal { get; set; }
		[Inject]
		public TallenorStoreUpdateStateSignal storeUpdateStateSignal { get; set; }

		bool m_Listening;

		public bool IsPurchased(TallenorStoreID id)
		{
			string key = storeConfig.GetStoreKey(id);
			return !string.IsNullOrEmpty(key) && _data.purchasedKeys.Contains(key);
		}

		/// <summary>
		/// Asks the purchase service for the product; a product with no key, or one already
		/// bought, is not asked for again. The answer comes through IAPPurchaseDoneSignal.
		/// </summary>
		public void Purchase(TallenorStoreID id)
		{
			string key = storeConfig.GetStoreKey(id);
			if (string.IsNullOrEmpty(key) || IsPurchased(id))
			{
				Debug.Log("store: nothing to buy for " + id);
				return;
			}
			if (!m_Listening)
			{
				m_Listening = true;
				purchaseDoneSignal.AddListener(OnPurchaseDone);
			}
			purchaseService.PurchaseItem(key);
		}

		void OnPurchaseDone(PurchaseIAPResult result)
		{
			if (result.result != IAPPurchaseResult.IAPPurchaseResultSuccess)
			{
				return;
			}
			if (!storeConfig.GetStoreKeyList().Contains(result.iapId) || _data.purchasedKeys.Contains(result.iapId))
			{
				return;
			}
			_data.purchasedKeys.Add(result.iapId);
			Save();
			storeUpdateStateSignal.Dispatch();
		}
	}
}
