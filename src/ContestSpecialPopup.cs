/*
 * Contest-scene popup that scales in, waits for a choice or a back press, then scales out and
 * enters the scene stored in contestData.targetSceneId. EnablePopupEvent controls both raycasts
 * and back handling, so input is ignored while either tween plays. The select button keeps
 * whatever target scene a contest button set and marks Contest as the return scene. The map button
 * and the back press both point the target at Map and clear the return scene. Listeners are added
 * in OnRegister and removed in OnUnRegister.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using TabTale;
using Game;
using System.Collections.Generic;

public class ContestSpecialPopup : GameView, IBackButtonListener
{
    [Inject]
    public TallenorPopupClosedSignal popupCloseSignal { get; set; }
    [Inject]
    public ContestData contestData { get; set; }
    [Inject]
    public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
    [Inject]
    public IBackButtonService backButtonService { get; set; }
    [Inject]
    public GameGlobalData globalData { get; set; }
    public GameObject scaleParent;
    bool handleBackEvent;
    protected override void OnRegister()
    {
        base.OnRegister();
        SubscribeToBackButtonEvent();
        uiButtonClickSignal.AddListener(OnButtonClickEvent);
    }

    protected override void OnUnRegister()
    {
        UnSubscribeFromBackButtonEvent();
        uiButtonClickSignal.RemoveListener(OnButtonClickEvent);
        base.OnUnRegister();
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(StartShowPopup());
    }

    /// <summary>
    /// Input stays off until the 0.4 second ease-out tween finishes, so a tap during the scale-in
    /// cannot start HidePopup.
    /// </summary>
    IEnumerator StartShowPopup()
    {
        EnablePopupEvent(false);
        scaleParent.transform.localScale = Vector3.zero;
        TallenorAudio.PlaySound("showPopupAudio", false);
        LeanTween.scale(scaleParent, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.4f);
        EnablePopupEvent(true);
    }

    void HidePopup()
    {
        EnablePopupEvent(false);
        // The popup shrinks away over 0.4 seconds before it closes.
        LeanTween.scale(scaleParent, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInBack).setOnComplete
        (
            () =>
            {
                // Runs only after the shrink completes; the scene it enters is whatever the button
                // handler, or a contest button before it, last wrote into targetSceneId.
                GetComponent<AppModalView>().Close();
                GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
                TallenorMainController.EnterScene(contestData.targetSceneId);
            }
        );
    }

    void EnablePopupEvent(bool pEnable)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = pEnable;
        handleBackEvent = pEnable;
    }

    void OnButtonClickEvent(TallenorUINormalButton pUiBtn)
    {
        if(pUiBtn.ButtonKey == "SelectContestBtn")
        {
            UnityEngine.Debug.LogError("XXXX ");
            globalData.BackToSceneID = Game.TallenorSceneID.Contest;
            HidePopup();
        }
        else if (pUiBtn.ButtonKey == "ContestBackToMapBtn")
        {
            contestData.targetSceneId = Game.TallenorSceneID.Map;
            globalData.BackToSceneID = Game.TallenorSceneID.None;
            HidePopup();
        }
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    /// <summary>
    /// Returns true in both branches, so the press counts as handled even while events are off
    /// during a tween; when enabled it acts the same as ContestBackToMapBtn.
    /// </summary>
    public bool HandleBackButtonPress()
    {
        if (!handleBackEvent)
            return true;
        else
        {
            contestData.targetSceneId = Game.TallenorSceneID.Map;
            globalData.BackToSceneID = Game.TallenorSceneID.None;
            HidePopup();
            return true;
        }
    }
}
