using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The mini store: offers the one product it was opened for. Its "Buy" button buys it; once
	/// the product is bought the popup closes by itself.
	/// </summary>
	public class MiniStoreManager : TallenorStorePopupBase
	{
		public const string BuyButtonName = "Buy";

		TallenorStoreID m_StoreID = TallenorStoreID.None;

		/// <summary>
		/// Called by the controller before the popup starts: the product offered and why the
		/// store was opened.
		/// </summary>
		public void Init(TallenorStoreID storeId, TallenorMiniStoreOpenType openType)
		{
			m_StoreID = storeId;
			Debug.Log("mini store: " + storeId + " (" + openType + ")");
		}

		protected override void OnButtonClickWithButtonName(string buttonName)
		{
			if (buttonName == BuyButtonName && m_StoreID != TallenorStoreID.None)
			{
				Purchase(m_StoreID);
			}
		}

		protected override void OnStoreUpdated()
		{
			if (m_StoreID != TallenorStoreID.None && storeControl.IsPurchased(m_StoreID))
			{
				ClosePopup();
			}
		}
	}
}
