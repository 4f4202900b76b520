using System;
using Game;
using TabTale;
using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// The lock of one item button. An RV item stays locked until a rewarded video is watched to
	/// the end (a temporary unlock), an IAP item until the item or the all-items pack is bought;
	/// a Currency item and a Non item are never locked. The lock label shows while the item is
	/// locked (with the get-free label for an RV item); the price label as GetLabelState says.
	/// </summary>
	public class TallenorLockableStateControl : GameView, ITallenorLockableStateControl
	{
		public enum LabelState
		{
			None,
			Lock,
			Price,
			Currency
		}

		[SerializeField]
		GameObject m_PriceLabel;
		[SerializeField]
		GameObject m_LockLabel;
		[SerializeField]
		GameObject m_GetFreeLabel;

		protected TallenorLockableItemData m_StateData;
		protected ITallenorLockStateModel m_StateModel;
		protected LabelState m_LabelState = LabelState.None;

		/// <summary>
		/// Called when a rewarded video unlocked the item for this visit.
		/// </summary>
		public Action onTempUnlocked = () => { };

		[Inject]
		public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }
		[Inject]
		public RewardedAdResultSignal rewardedAdResultSignal { get; set; }
		[Inject]
		public TallenorStoreControl storeControl { get; set; }
		[Inject]
		public TallenorStoreUpdateStateSignal storeUpdateStateSignal { get; set; }

		public GameObject PriceLabel { get { return m_PriceLabel; } }
		public GameObject LockLabel { get { return m_LockLabel; } }
		public GameObject GetFreeLabel { get { return m_GetFreeLabel; } }

		public string FlurryKey
		{
			get { return m_StateData == null ? string.Empty : m_StateData.itemId; }
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			storeUpdateStateSignal.AddListener(OnStoreUpdated);
			rewardedAdResultSignal.AddListener(OnRewardedAdResult);
		}

		protected override void RemoveListeners()
		{
			storeUpdateStateSignal.RemoveListener(OnStoreUpdated);
			rewardedAdResultSignal.RemoveListener(OnRewardedAdResult);
			base.RemoveListeners();
		}

		void OnStoreUpdated()
		{
			if (m_StateData != null)
			{
				UpdateState();
			}
		}

		public virtual void InitState(TallenorLockableItemData stateData, ITallenorLockStateModel dataModel)
		{
			m_StateData = stateData;
			m_StateModel = dataModel;
			UpdateState();
		}

		public bool IsLocked
		{
			get
			{
				if (m_StateData == null || m_StateModel.IsItemPurchased(m_StateData.itemId))
				{
					return false;
				}
				switch (m_StateData.lockType)
				{
					case TallenorLockType.RV:
						return !m_StateModel.IsTempUnlocked(m_StateData.itemId);
					case TallenorLockType.IAP:
						return !storeControl.IsPurchased(TallenorStoreID.AllItems);
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Whether the item may be used now: not locked and showing no price.
		/// </summary>
		public bool IsPurchased
		{
			get
			{
				if (m_StateData == null)
				{
					return true;
				}
				if (IsLocked)
				{
					return false;
				}
				return m_StateModel.IsItemPurchased(m_StateData.itemId) || GetLabelState() == LabelState.None;
			}
		}

		/// <summary>
		/// Records a purchase; this base has no price to take, so nothing is recorded.
		/// </summary>
		public virtual bool Purchase()
		{
			return false;
		}

		protected virtual void UpdateState()
		{
			m_LabelState = GetLabelState();
			if (m_LockLabel != null)
			{
				m_LockLabel.SetActive(IsLocked);
			}
			if (m_GetFreeLabel != null)
			{
				m_GetFreeLabel.SetActive(IsLocked && m_StateData.lockType == TallenorLockType.RV);
			}
			if (m_PriceLabel != null)
			{
				m_PriceLabel.SetActive(m_LabelState == LabelState.Price || m_LabelState == LabelState.Currency);
			}
		}

		protected virtual LabelState GetLabelState()
		{
			if (IsLocked)
			{
				return LabelState.Lock;
			}
			if (m_StateModel.IsItemPurchased(m_StateData.itemId) || m_StateData.price <= 0)
			{
				return LabelState.None;
			}
			return LabelState.Price;
		}

		/// <summary>
		/// Asks for what unlocks a locked item: a rewarded video, or the all-items purchase.
		/// </summary>
		public void TryUnlock()
		{
			switch (m_StateData.lockType)
			{
				case TallenorLockType.RV:
					requestRewardedAdsSignal.Dispatch(new GameElementData(GameElementType.State, GetRVKey(), 0));
					break;
				case TallenorLockType.IAP:
					storeControl.Purchase(TallenorStoreID.AllItems);
					break;
			}
		}

		void OnRewardedAdResult(bool rewarded, GameElementData data)
		{
			if (rewarded && m_StateData != null && data.key == GetRVKey())
			{
				OnRvReleased();
			}
		}

		public string GetRVKey()
		{
			return m_StateData.itemId;
		}

		/// <summary>
		/// A rewarded video was watched: the item is unlocked for this visit.
		/// </summary>
		public void OnRvReleased()
		{
			m_StateModel.TempUnlockItem(m_StateData.itemId);
			UpdateState();
			onTempUnlocked();
		}
	}
}
