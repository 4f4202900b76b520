/*
 * One of the contest choice buttons, each backed by a ContestBtnData record that recordStateModel
 * looks up by btnIndex and that holds a recipe, its bakery store, its type and reward arrays.
 * Start fills the record with a random recipe the first time, shows its name, rewards and icon,
 * then applies either a countdown lock or a purchase/rewarded-video lock. A click that passes
 * ItemIsLocked copies the record into the static ContestData.curContestBtnData, sets the bakery
 * globals and target scene, rerolls this button for next time, and lets the base click proceed.
 * Rewarded-video results come back through RewardResultEvent, which re-enters OnClick once the
 * lock is lifted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class ContestSpecialPopupEventButton : TallenorUINormalButton
{
    [Inject]
    public GameGlobalData globalData { get; set; }
    [Inject]
    public ContestData contestData { get; set; }
    public string btnEventName = "None";
    /// <summary>
    /// Starts locked so a time-locked button cannot be clicked until StartCheckTimeLock has
    /// compared the stored unlock time with now.
    /// </summary>
    bool isTimeLock = true;
    public TallenorLockType lockType;
    public bool useTimeLock;
    public Text timeText;
    public bool randomSprite = true;
    public Image contentImage;
    public Text eventNameText;
    public Text expValueText;
    public Text goldValueText;
    ContestBtnData btnData;
    public int btnIndex;
    public GameObject handTip;

    protected override void OnRegister()
    {
        base.OnRegister();
        if (!recordStateModel.HasKey(string.Empty) && btnIndex == 1)
        {
            RecipeItemID testId = contestData.GetRandomContestId;
            contestData.RemoveRecipeItemID(RecipeItemID.StrawberryBirthdayCake);
        }
    }

    protected override void Start()
    {
        base.Start();
        // isReady is set before SetBtnRandomData, which ends with recordStateModel.SaveData, so
        // the first pick is stored with the record and later Starts reuse it instead of rolling
        // again.
        btnData = recordStateModel.GetContestBtnByIndex(btnIndex);
        if (!btnData.isReady)
        {
            btnData.isReady = true;
            SetBtnRandomData();
        }

        InitUiInfo();
        // With the time lock, the countdown coroutine drives isTimeLock. Otherwise the
        // purchase/video lock is computed now and again whenever a store update or rewarded-video
        // status signal fires.
        if (useTimeLock)
        {
            //初始锁定
            StartCoroutine(StartCheckTimeLock());
        }
        else
        {
            timeText.transform.parent.gameObject.SetActive(false);
            InitLockStatus();
            storeUpdateSignal.AddListener(InitLockStatus);
            refreshRvSignal.AddListener(InitLockStatus);
        }
    }

    protected override void OnUnRegister()
    {
        storeUpdateSignal.RemoveListener(InitLockStatus);
        refreshRvSignal.RemoveListener(InitLockStatus);
        if(contentImage != null)
        {
            contentImage.sprite = null;
        }
        contentImage = null;
        base.OnUnRegister();
    }

    protected override void OnClick()
    {
        // ItemIsLocked is not a pure check: for IAP and RV locks it opens the mini store or
        // requests a video, and it returns true in both cases, so the click stops here.
        if (ItemIsLocked)
            return;
        if (handTip != null)
        {
            handTip.SetActive(false);
        }
        ReportSelectFlurry();
        contestData.targetSceneId = Game.TallenorSceneID.Bakery_Common;
        ContestData.curContestType = btnData.recipeType;
        globalData.m_CurBakeryStore = btnData.BakeryStore;
        globalData.m_CurRecipeItemID = btnData.recipeItemID;
        // A fresh record is built, so the recipe id passed to the contest stays fixed when
        // SetBtnRandomData below overwrites btnData.recipeItemID. The reward arrays are shared by
        // reference, not copied.
        ContestData.curContestBtnData = new ContestBtnData();
        ContestData.curContestBtnData.btnIndex = btnData.btnIndex;
        ContestData.curContestBtnData.goldRewardArray = btnData.goldRewardArray;
        ContestData.curContestBtnData.expRewardArray = btnData.expRewardArray;
        ContestData.curContestBtnData.recipeItemID = btnData.recipeItemID;
        if (useTimeLock)
        {
            // The next unlock moment is now plus timeLockMinites; with a value of 30,
            // remainingTime starts near 00:30:00 on the next Start.
            btnData.recordTimeLock = DateTime.Now.AddMinutes(btnData.timeLockMinites);
            SetBtnRandomData();
        }
        else
        {
            // Clears the release entry kept under the current event name; the reroll below can
            // change recipeType and so the name built on the next Start.
            ButtonStateData.Instance.RemoveRelease(btnEventName);
            SetBtnRandomData();
        }
        // base.OnClick runs only after the target scene and bakery globals are written, so
        // anything it triggers reads the new values.
        base.OnClick();
    }

    void SetBtnRandomData()
    {
        //新手引导
        if (recordStateModel.guideIndex < 8)
        {
            // While guideIndex is below 8 the pick is unconstrained. Button 1 is forced to
            // StrawberryBirthdayCake and sets guideIndex to 8, so this branch ends once button 1
            // rolls.
            btnData.recipeItemID = contestData.GetRandomContestId;
            if (btnIndex == 1)
            {
                btnData.recipeItemID = RecipeItemID.StrawberryBirthdayCake;
                recordStateModel.guideIndex = 8;
            }
            if (handTip != null)
                handTip.SetActive(true);
        }
        else
        {
            // Collects the recipes held by the other buttons, indices 0 to 3 except this one, and
            // redraws until the pick differs from all of them. For example, if the others hold A,
            // B and C, a draw of B is rejected and retried.
            List<RecipeItemID> pInstancedId = new List<RecipeItemID>();
            //获取其他button的随机类型
            for (int i = 0; i < 4; i++)
            {
                if (i == btnIndex)
                    continue;
                ContestBtnData tempBtnData = recordStateModel.GetContestBtnByIndex(i);
                pInstancedId.Add(tempBtnData.recipeItemID);
            }
            btnData.recipeItemID = contestData.GetRandomContestId;
            while (pInstancedId.Contains(btnData.recipeItemID))
                btnData.recipeItemID = contestData.GetRandomContestId;
        }

        // Store and recipe type are derived from the chosen recipe, then the whole state model is
        // saved.
        btnData.BakeryStore = globalData.GetBakeryStoreById(btnData.recipeItemID);
        GameRecipeItemData pRecipeItem = globalData.GetRecipeItemData(btnData.recipeItemID);
        btnData.recipeType = pRecipeItem.m_RecipeType;
        recordStateModel.SaveData();
    }

    void InitUiInfo()
    {
        // Combines the 1-based sibling position and recipe type, so the second sibling with type X
        // gives Contest_SpecialPopupButton_2_X. The name keys the analytics events and the
        // rewarded-video request.
        btnEventName = string.Format("{0}_SpecialPopupButton_{1}_{2}", "Contest", transform.GetSiblingIndex() + 1, btnData.recipeType);
        GameRecipeItemData pRecipeItem = globalData.GetRecipeItemData(btnData.recipeItemID);
        eventNameText.text = contestData.GetNameByRecipeId(btnData.recipeItemID);
        // Index 2 of each reward array is the value shown, so both arrays need at least three
        // entries.
        expValueText.text = "+" + btnData.expRewardArray[2];
        goldValueText.text = "+" + btnData.goldRewardArray[2];
        if (randomSprite)
        {
            // The sprite is loaded from Resources at the recipe's icon path with _001 appended.
            contentImage.sprite = Resources.Load<Sprite>(pRecipeItem.m_RecipeItemIcon + "_001");
            contentImage.SetNativeSize();
        }
    }

    #region 锁定相关
    [Inject]
    public TallenorDressStateModel dressStateModel { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public RequestRewardedAdsSignal requestRewardAdsSignal { get; set; }
    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }
    [Inject]
    public TallenorStoreUpdateStateSignal storeUpdateSignal { get; set; }
    [Inject]
    public UpdateRvStatusSignal refreshRvSignal { get; set; }

    TallenorLockableStateControl lockStateControl;
    public GameObject getfreeUi;
    bool isRvLocked;
    public GameObject lockUi;
    bool rvWatched;
    
    /// <summary>
    /// Buying the Makers item, or a video watched on this instance, unlocks the button. Otherwise
    /// it gets an RV lock when a rewarded video is ready, or an IAP lock; owning NoAds forces the
    /// IAP lock even when a video is ready.
    /// </summary>
    void InitLockStatus()
    {
        lockUi.SetActive(false);
        getfreeUi.SetActive(false);
        if (globalData.IsPurchased(TallenorStoreID.Makers))
        {
            ReportImpressionFlurry(true);
            lockType = TallenorLockType.Non;
        }
        else if(rvWatched)
        {
            ReportImpressionFlurry(true);
            lockType = TallenorLockType.Non;
        }
        else
        {
            ReportImpressionFlurry(false);
            bool rvReady = TallenorMainController.AdsControl.RVReady;
            if (globalData.IsPurchased(TallenorStoreID.NoAds))
            {
                rvReady = false;
            }
            if (rvReady)
            {
                lockType = TallenorLockType.RV;
                getfreeUi.SetActive(true);
                TallenorFlurry.LogEvent("Video_Available_Impression", "Impression", btnEventName);
            }
            else
            {
                lockType = TallenorLockType.IAP;
                lockUi.SetActive(true);
                TallenorFlurry.LogEvent("Video_NOT_Available_Impression", "Impression", btnEventName);
            }
        }
    }

    bool ItemIsLocked
    {
        get
        {
            // A running countdown blocks first, before any store or ad prompt can open.
            if (useTimeLock && isTimeLock)
                return true;
            if (lockType == TallenorLockType.IAP)
            {
                TallenorMainController.Instance.ShowMiniStorePopup(TallenorStoreID.Makers, TallenorMiniStoreOpenType.ItemClickMiniStore);
                return true;
            }
            else if (lockType == TallenorLockType.RV)
            {
                TallenorFlurry.LogEvent("Video_Available_Clicked", "Clicks", btnEventName);
                // True means a confirmation popup is open or pending, and its buttons decide
                // between a direct reward and a real ad request.
                if (ShowSkipRVPopup())
                {
                    return true;
                }
                else
                {
                    // Added once per request and removed in RewardResultEvent on the first result,
                    // whatever that result is.
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    GameElementData data = new GameElementData(GameElementType.State, btnEventName, 0);
                    requestRewardAdsSignal.Dispatch(data);
                    return true;
                }
            }
            return false;
        }
    }


    void OnBtnUnlocked()
    {
        OnClick();
    }
    #endregion

    #region 等待倒计时
    IEnumerator StartCheckTimeLock()
    {
        // An unlock time already passed hides the timer and unlocks at once, with no shrink
        // animation.
        if (remainingTime.TotalSeconds <= 0)
        {
            ReportImpressionFlurry(true);
            isTimeLock = false;
            timeText.transform.parent.gameObject.SetActive(false);
            yield break;
        }
        else
        {
            ReportImpressionFlurry(false);
        }
        while (remainingTime.TotalSeconds  > 0)
        {
            // Refreshed once a second from the TimeSpan parts; Hours excludes whole days, so 25
            // hours left shows 01:00:00.
            timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            yield return new WaitForSeconds(1);
        }
        //缩小消失
        LeanTween.scale(timeText.transform.parent.gameObject, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInBack);
        isTimeLock = false;
        ReportImpressionFlurry(true);
    }

    /// <summary>
    /// Computed against the clock on every read, so it turns negative once the unlock moment
    /// passes.
    /// </summary>
    TimeSpan remainingTime { get { return btnData.recordTimeLock - DateTime.Now; } }

    protected void RewardResultEvent(
               bool result,
               GameElementData pData)
    {
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
        // The listener is already gone, so a failed result or one for another button's key ends
        // this button's wait.
        if (!result || pData.key != btnEventName)
            return;
        // rvWatched keeps the button unlocked for this instance. refreshRvSignal makes listening
        // buttons recompute their lock, and OnClick then retries with lockType now Non.
        rvWatched = true;
        refreshRvSignal.Dispatch();
        ReportImpressionFlurry(true);
        OnClick();
    }

    void Update()
    {
        // Pressing U dispatches the rewarded-video status signal by hand, rerunning InitLockStatus
        // on subscribed buttons.
        if (Input.GetKeyDown(KeyCode.U))
        {
            refreshRvSignal.Dispatch();
        }
    }

    #endregion

    /// <summary>
    /// 临时解锁，用于debug
    /// </summary>
    void OnTempUnlocked()
    {
        ButtonStateData.Instance.AddRelease(btnEventName);
        OnBtnUnlocked();
    }


    [Inject]
    public IModalityManager modalityManager { get; set; }
    private GameDebugSkipRVPopup m_WatchRVConfirmPopup
        = null;
    /// <summary>
    /// True means the popup is open or was just opened, so the caller must not request an ad
    /// itself. False (setting off, or popup not created or found) leaves the normal ad request to
    /// the caller.
    /// </summary>
    private bool ShowSkipRVPopup()
    {
        if (m_WatchRVConfirmPopup != null)
        {
            return true;
        }
        else if (!TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled)
        {
            return false;
        }

        var popup = modalityManager.Add(new AppModalHandle(globalData.RVConfigPopupAssetPath, IModalMaskType.NonMasked), true, false);
        if (popup == null)
        {
            return false;
        }

        m_WatchRVConfirmPopup = popup.Parent.GetComponentInChildren<GameDebugSkipRVPopup>(true);
        if (m_WatchRVConfirmPopup == null)
        {
            return false;
        }

        // Skip grants the reward through RewardResultEvent with this button's key; decline falls
        // back to the normal ad request. The field is cleared after either choice, so a later
        // click can open a new popup.
        m_WatchRVConfirmPopup.onButtonClicked += (skip) =>
        {
            if (skip)
            {
                RewardResultEvent(true, new GameElementData(GameElementType.State, btnEventName, 0));
            }
            else
            {
                TallenorFlurry.LogEvent("Video_Available_Clicked", "Clicks", btnEventName);
                rewardAdResultSignal.AddListener(RewardResultEvent);
                GameElementData data = new GameElementData(GameElementType.State, btnEventName, 0);
                requestRewardAdsSignal.Dispatch(data);
            }

            m_WatchRVConfirmPopup = null;
        };
        return true;
    }


    #region - flurry -
    void ReportSelectFlurry()
    {
        TallenorFlurry.LogEvent("Contest_Event_Selected", "Event", btnData.recipeItemID.ToString());
    }

    /// <summary>
    /// Appends the lock state to the recipe id, so recipe X while locked logs X_locked.
    /// </summary>
    void ReportImpressionFlurry(bool pEnable)
    {
        string pSuffix = pEnable ? "_unlocked" : "_locked";
        TallenorFlurry.LogEvent("Contest_Event_Impressions", "Event", btnData.recipeItemID.ToString() + pSuffix);
    }
    #endregion
}
