/*
 * Controls a lockable shop item's button. Work either opens a debug skip-RV popup or goes to
 * WorkProcess. WorkProcess unlocks a locked item, sends the player to the coin mini store when
 * gold is short, or buys the item with gold. A gold purchase dispatches the buy signal with the
 * price and gold transform and calls Purchase. It waits for the release signal before
 * AfterGoldMoveAnim plays the effect and raises OnReleased. A temporary RV unlock goes through
 * onTempUnlocked to OnItemRvReleased, which purchases the item, plays the effect and raises
 * OnItemUseRVRelease.
 */
using System;
using ZenmeNia;
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameButtonStateControl : TallenorLockableStateControl
{
	[Inject]
	public GoldReleaseLockSignal releaseGoldLockSignal{ set; get; }
	[Inject]
	public GoldBuyItemSignal goldBuySignal{ set; get; }
	[Inject]
	public GameGlobalData gameGlobalData{ set; get; }
	[Inject]
	public IModalityManager modalityManager{ set; get; }
	[SerializeField]
	Transform m_GoldTrans;
	/// <summary>
	/// Non-null while the debug popup is open, so another Work call does not open a second one.
	/// </summary>
	GameDebugSkipRVPopup m_WatchRVConfirmPopup = null;
	public Transform GetGoldTrans()
	{
		return m_GoldTrans;
	}
	public int GetPrice()
	{
		return m_StateData.price;
	}
	protected override void RemoveListeners ()
	{
		releaseGoldLockSignal.RemoveListener(AfterGoldMoveAnim);
		base.RemoveListeners ();
	}
	public override void InitState (TallenorLockableItemData stateData,ITallenorLockStateModel dataModel)
	{
		base.InitState (stateData, dataModel);
		
		if(m_StateData.price > 0)
		{
			var priceText = PriceLabel.GetComponentInChildren<Text>(true);
			if(priceText != null)
				priceText.text = String.Format("{0:N0}", m_StateData.price);
		}
		
		onTempUnlocked = () => OnItemRvReleased();
	}
	/// <summary>
	/// Empty default delegates let these be invoked without a null check.
	/// </summary>
	public System.Action OnReleased = () => { };
	public System.Action OnItemUseRVRelease = () => { };
	public void Work()
	{
		if (ShowSkipRVPopup())
			return;
		
		WorkProcess ();
	}
	/// <summary>
	/// Returns true when a popup is already open or has just been opened, which stops Work. It
	/// returns false, so the normal flow runs, unless the debug setting is on, the item is locked
	/// and the free label is active.
	/// </summary>
	bool ShowSkipRVPopup()
	{
		if (m_WatchRVConfirmPopup != null)
			return true;
		
		if (!TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled)
			return false;
		
		if (!this.IsLocked || this.GetFreeLabel == null || !this.GetFreeLabel.activeSelf)
			return false;

		var rvPopupHandle = modalityManager.Add(new AppModalHandle(this.gameGlobalData.RVConfigPopupAssetPath, IModalMaskType.NonMasked), true);
		if (rvPopupHandle == null)
			return false;

		m_WatchRVConfirmPopup = rvPopupHandle.Parent.GetComponentInChildren<GameDebugSkipRVPopup>(true);
		if (m_WatchRVConfirmPopup == null)
			return false;
		
		// Choosing skip releases the item via OnRvReleased; otherwise the normal flow runs.
		// Clearing the field lets a later Work open the popup again.
		m_WatchRVConfirmPopup.onButtonClicked += (bool skip) =>
		{
			if (skip)
			{
				this.OnRvReleased();
			}
			else
			{
				this.WorkProcess();
			}

			m_WatchRVConfirmPopup = null;
		};

		return true;
	}
	[Inject]
	public GameRecordStateModel recordStateModel{ set; get; }
	void WorkProcess()
	{
		if (this.IsLocked) 
		{
			TryUnlock ();
		}
		else if(!IsPurchased)
		{
			// For example, a price of 200 with 150 gold opens the coin mini store and buys
			// nothing.
			if( recordStateModel.GlodCount < m_StateData.price)
			{
				TallenorMainController.Instance.ShowMiniStorePopup(TallenorStoreID.Coins, TallenorMiniStoreOpenType.ItemClickMiniStore);
			}
			else
			{
				// The listener is added before the dispatch; AfterGoldMoveAnim or RemoveListeners
				// removes it again.
				releaseGoldLockSignal.AddListener (AfterGoldMoveAnim);
				goldBuySignal.Dispatch(GetPrice(), GetGoldTrans());
				GameFlurry.Instance.SentCoinSpentFlurry(FlurryKey);
				Purchase();
			}
		}
	}
	public override bool Purchase ()
	{
		// Purchases only while the label shows a price; otherwise it returns false and changes
		// nothing.
		if (m_LabelState == LabelState.Price)
		{
			m_StateModel.PurchaseItem (m_StateData.itemId);
			return true;
		}

		return false;
	}
	void OnItemRvReleased()
	{
		Purchase();
		PlayReleasedEffect();
		OnItemUseRVRelease ();
	}
	public void TempUnlockWithOtherRV()
	{
		// Does nothing if the item is already purchased or has no state model. Unlike
		// PlayReleasedEffect, this path does not raise OnReleased.
		if (IsPurchased)
			return;

		if (m_StateModel == null)
			return;

		m_StateModel.TempUnlockItem(m_StateData.itemId);
		UpdateState();
		Purchase();
		TallenorLoad.Instantiate("particle_getfree", transform, TallenorLoad.TransStayOption.Local);
		TallenorAudio.PlaySound("sound_effect/sound_mesh_particle_effect");
	}
	public void AfterGoldMoveAnim()
	{
		// One-shot: removing itself first keeps a later release signal from replaying this item's
		// effect.
		releaseGoldLockSignal.RemoveListener (AfterGoldMoveAnim);
		PlayReleasedEffect ();
	}
	void PlayReleasedEffect()
	{
		TallenorLoad.Instantiate("particle_getfree", transform, TallenorLoad.TransStayOption.Local);
		TallenorAudio.PlaySound("sound_effect/sound_mesh_particle_effect");
		UpdateState();
		OnReleased ();
	}
	public void PlayGoldRelease()
	{
		// Scales the lock label up to 1.2 over 0.15 seconds with a cubic ease-in, then back to 1
		// over another 0.15 seconds.
		LeanTween.scale(LockLabel, Vector3.one * 1.2f, 0.15f).setEase(LeanTweenType.easeInCubic).onComplete = () =>
		{
			LeanTween.scale(LockLabel, Vector3.one, 0.15f);
		};
	}
}
