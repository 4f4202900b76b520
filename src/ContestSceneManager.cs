/*
 * Runs the contest scene in three stages: a recipe selection popup, a vote stage with camera moves
 * and a talk bubble, and a result stage. The result stage puts the player's food between two
 * generated foods and picks a random ranking. Start locks input by turning off multitouch and the
 * current EventSystem, and each stage coroutine turns the EventSystem back on when its intro is
 * done. OnLoadingFinished picks the entry stage, and in the Windows editor testStepIndex forces
 * it. The vote stage ends through voteStepManager's end signal or the ContestNext button, and both
 * paths start StartResultStep. ShowTalkUi and OnBackButtonPress share timeCount as the talk
 * bubble's deadline.
 */
using UnityEngine;
using System.Collections;
using Game;
using Holoville.HOTween.Plugins;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using ZenmeNia;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ContestSceneManager : GameGenericSceneBase
{
    [Inject]
    public ContestData contestData { get; set; }

    Camera mainCamera;
    public GameObject talkUiParent;
    Text talkContetText;
    public GameObject nextButtonUi;
    /// <summary>
    /// Multitouch setting saved in Start so PlayEnd can restore it after the scene forces it off.
    /// </summary>
    bool enableMultiTouch;
    EventSystem curEventSysterm;

    protected override void AddListeners()
    {
        base.AddListeners();
        voteStepManager.gameObject.SetActive(true);
        voteStepManager.voteStepEndSignal.AddListener(onVoteStepEndEvent);
    }

    /// <summary>
    /// Removes the same vote end listener that AddListeners registered, so the two calls stay
    /// paired.
    /// </summary>
    protected override void RemoveListeners()
    {
        talkUiParent = null;
        talkContetText = null;

        //disable all active signal
        voteStepManager.voteStepEndSignal.RemoveListener(onVoteStepEndEvent);
        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();

        //引导回来记录结束
        if (recordStateModel.guideIndex == 6)
        {
            GameFlurry.Instance.SendFTUETimeDurationEnd();
            recordStateModel.guideIndex = 7;
            ZenmeNia.TallenorRoot.GetInstance<ZenmeNia.TallenorGlobalRecordModel>().FirstTimeFlowOver = true;
        }

        enableMultiTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;

        curEventSysterm = EventSystem.current;
        // Stays off until a stage coroutine enables it, so nothing can be clicked during the
        // opening camera moves.
        curEventSysterm.enabled = false;

        talkUiParent.SetActive(false);
        talkContetText = talkUiParent.GetComponentInChildren<Text>(true);
        nextButtonUi.SetActive(false);
        handTip.SetActive(false);

        InitSelectRecipeStep();
        InitVoteStep();
        InitResultStep();
    }

    protected override void PlayEnd()
    {
        Input.multiTouchEnabled = enableMultiTouch;
        GlobalData.ClearContestData();
        // The player's carried-over food outlives scene loads, so it is destroyed here when the
        // contest ends.
        if (GlobalData.VoteFood != null)
        {
            GameObject.Destroy(GlobalData.VoteFood);
        }
        GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
        base.PlayEnd();
    }
    protected override void initCharacter()
    {
        base.initCharacter();
    }

    protected override void OnLoadingFinished()
    {
        if (GlobalData.FrontSceneID == TallenorSceneID.Bakery_Common)
        {
            GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
        }
        base.OnLoadingFinished();
        mainCamera = Camera.main;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            switch (testStepIndex)
            {
                case 0:
                // Returning to this scene with a stored VoteFood skips selection and goes straight
                // to the vote stage. BackToSceneID is cleared so a later load does not repeat the
                // skip.
                if (GlobalData.BackToSceneID == TallenorSceneID.Contest && GlobalData.VoteFood != null)
                {
                    GlobalData.BackToSceneID = TallenorSceneID.None;
                    StartCoroutine(StartContestStep());
                }
                else
                {
                    StartCoroutine(StartSelectRecipeStep());
                }
                break;
                case 1:
                // Test stages 1 and 2 bypass selection, so the contest type is taken from the
                // inspector test value.
                ContestData.curContestType = this.testRecipeType;
                StartCoroutine(StartContestStep());

                break;
                case 2:
                ContestData.curContestType = this.testRecipeType;
                StartCoroutine(StartResultStep());
                break;
            }
        }
        else
        {
            if (GlobalData.BackToSceneID == TallenorSceneID.Contest && GlobalData.VoteFood != null)
            {
                GlobalData.BackToSceneID = TallenorSceneID.None;
                StartCoroutine(StartContestStep());
            }
            else
            {
                StartCoroutine(StartSelectRecipeStep());
            }
        }
    }
    protected override void OnPopupClose(string key)
    {
        switch (key)
        {

            // Closing the selection popup is swallowed here and does not fall through to base
            // handling.
            case ContestData.specialPopupName:

                break;


            case "ContestResultPopup":
            GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
            ZenmeNia.TallenorMainController.EnterScene(TallenorSceneID.Map);
            break;

            default:
            base.OnPopupClose(key);
            break;
        }

    }


    protected override void OnButtonClickWithButtonName(TallenorUINormalButton button, string pButtonName)
    {
        switch (pButtonName)
        {

            case "ContestNext":
                if (voteStepManager != null)
                {
                    // The button is hidden first so it cannot be pressed twice, then the vote is
                    // cut short and the result stage started directly.
                    nextButtonUi.SetActive(false);
                    voteStepManager.SkipVoteStep();
                    StartCoroutine(StartResultStep());
                }
                break;

            default:

            base.OnButtonClickWithButtonName(button, pButtonName);

            break;
        }
    }

    #region StartGame Step

    [Header("测试模式，0是选择步骤，1是比赛步骤，2是结算步骤")]
    public int testStepIndex = 0;
    public RecipeType testRecipeType = RecipeType.RecipeType_Donuts;
    
    #region select Recipe Step

    /// <summary>
    /// When false, OnBackButtonPress swallows the back key.
    /// </summary>
    bool handleBackeEvent = true;
    [Header("选择比赛分类")]
    public GameObject selectStepUiParent;

    void InitSelectRecipeStep()
    {
        
    }

    IEnumerator StartSelectRecipeStep()
    {
        // god camera set
        mainCamera.transform.localPosition = new Vector3(0, 1.7f, 7.35f);
        mainCamera.transform.localEulerAngles = new Vector3(20, 180, 0);

        // Input comes back 0.4 seconds after the popup is shown, matching the time the coroutine
        // waits.
        TallenorMainController.ShowPopup(ContestData.specialPopupName, IModalMaskType.NonMasked, TallenorAudioID.None);
        yield return new WaitForSeconds(0.4f);

        curEventSysterm.enabled = true;
    }

 
    #endregion

    #region  Vote step
    [Header("开始比赛")]

    public ContestVoteStepManager voteStepManager;

    void InitVoteStep()
    {
        voteStepManager.InitUi();
    }

    IEnumerator StartContestStep()
    {
        // god camera set
        mainCamera.transform.localPosition = new Vector3(0, 1.7f, 7.35f);
        mainCamera.transform.localEulerAngles = new Vector3(20, 180, 0);
        // Waiting one frame after snapping the camera lets the snapped pose take effect before the
        // tweens start from it.
        yield return new WaitForEndOfFrame();

        LeanTween.moveLocal(mainCamera.gameObject, new Vector3(0f, 1.1f, 3.05f), 2f);
        LeanTween.rotateLocal(mainCamera.gameObject, new Vector3(10, 180, 0),  2f);
        yield return new WaitForSeconds(2f);
        curEventSysterm.enabled = true;
        string pTallUiTxt = GameLocalization.Get("txt_contest_wait_result");
        yield return StartCoroutine(ShowTalkUi(pTallUiTxt));

        LeanTween.moveLocal(mainCamera.gameObject, new Vector3(0f, 1.43f, 7.42f), 1f);
        LeanTween.rotateLocal(mainCamera.gameObject, new Vector3(15, 180, 0), 1f);
        yield return new WaitForSeconds(1f);
        nextButtonUi.SetActive(true);

        //Vote Start;
        StartCoroutine(voteStepManager.StartVoteProgress());
    }

    /// <summary>
    /// Listener for voteStepManager's end signal, one of the two ways into the result stage.
    /// </summary>
    void onVoteStepEndEvent()
    {
        StartCoroutine(StartResultStep());
    }

    #endregion

    #region Result Step
    [Header("结算")]

    public GameObject resultStepUiParent;
    public ContestResultModel[] resultPlates;
    public GameObject[] resultScores;


    public GameObject[] foodParents;
    
    public GameObject contestTable;
    public GameObject resultGrayBg;
    
    public GameGlodControl glodControl;
    public GameExpService expService;
    public Image countDownImage;
    public Sprite[] countDownSprites;
    public ParticleSystem resultParticle;

    float timeCount;
    public GameObject handTip;

    void InitResultStep()
    {
        resultStepUiParent.SetActive(false);
        resultGrayBg.SetActive(false);
        countDownImage.gameObject.SetActive(false);
        for (int i = 0; i < resultPlates.Length; i++)
        {
            resultPlates[i].InitModel();
        }

    }


    IEnumerator StartResultStep()
    {
        nextButtonUi.SetActive(false);
        yield return new WaitForEndOfFrame();
        resultStepUiParent.SetActive(true);
        curEventSysterm.enabled = true;
        GameObject pPlayerFood = ResetPlayerFoodTrans();
        yield return new WaitForEndOfFrame();
        // The two rival foods are built with the same contest type and parked at y = -10 until
        // they are moved onto the plates below.
        GameObject pTempFood1 = voteStepManager.CreateFoodByType(ContestData.curContestType);
        pTempFood1.transform.position = new Vector3(-1f, -10f, -0f);
        yield return new WaitForEndOfFrame();
        GameObject pTempFood2 = voteStepManager.CreateFoodByType(ContestData.curContestType);
        pTempFood2.transform.position = new Vector3(1f, -10f, -0f);
        yield return new WaitForEndOfFrame();

        // Order matters: index 1 is the player's food, so it lands on resultPlates[1], the plate
        // that later gets the player's score.
        foodParents = new GameObject[] { pTempFood1, pPlayerFood, pTempFood2 };
        yield return new WaitForEndOfFrame();
        float pScaleFactor = GetFoodScaleFactorByType(ContestData.curContestType);
        // This loop needs resultPlates to hold at least three entries.
        for (int i = 0; i < foodParents.Length; i++)
        {
            foodParents[i].transform.SetParent(resultPlates[i].transform);
            foodParents[i].transform.localPosition = Vector3.zero;
            foodParents[i].transform.localScale = Vector3.one * pScaleFactor;
        }

        yield return new WaitForEndOfFrame();
        //god camera set
        LeanTween.moveLocal(mainCamera.gameObject, new Vector3(0f, 1.1f, 3.05f), 1f);
        LeanTween.rotateLocal(mainCamera.gameObject, new Vector3(10, 180, 0), 1f);
        yield return new WaitForSeconds(1.1f);

        //set result camera
        contestTable.SetActive(false);

        for (int i = 0; i < resultPlates.Length; i++)
        {
            resultPlates[i].ShowModel();
        }

        string pTallUiTxt = GameLocalization.Get("txt_contest_result");
        yield return StartCoroutine(ShowTalkUi(pTallUiTxt));

        LeanTween.moveLocal(mainCamera.gameObject, new Vector3(0f, 1.29f, 5.81f), 1f);
        LeanTween.rotateLocal(mainCamera.gameObject, new Vector3(10, 180, 0), 1f);
        yield return new WaitForSeconds(1.1f);
        resultGrayBg.SetActive(true);

        yield return StartCoroutine(StartCountDown());

        //----------计算分数-----
        List<int> pTempIndex = new List<int>() { 0, 1, 2 };
        List<int> pTempScors = new List<int>() { 
            UnityEngine.Random.Range(25, 45), 
            UnityEngine.Random.Range(50, 75), 
            UnityEngine.Random.Range(80, 101) };

        //根据比赛、装饰、等级的情况计算经验-传给基类模糊系数：1基本背景级别系数 
        int pFactorL = recordStateModel.curUserLevel;//1.曲线拟合关卡 
        int pFactorD = GlobalData.useRvCountForContest > 0 ? 1 : 0; //2.是否解锁了当前比赛类型，是1否0
        int pFactorR = GlobalData.useRvCountForContest;//3.当前配方是否强化？
        int pFactorI = GlobalData.useDecorationTypesForContest;//4.当前配方强化了几个食谱？
        int pFactorP = recordStateModel.lastContestGrade;//5.上次比赛的类型，第一名为3，第二名为2，第三名为1；

        GameRecipeItemData pItemData = GlobalData.GetRecipeItemData(ContestData.curContestBtnData.recipeItemID);
        int pFactorC = pItemData.m_DecorationCategorys.Count;  //7.当前食物强化了几个分类；

        // Chance of first place, in percent. For example, L=5, D=1, R=1, I=2, P=2 and C=3 give
        // 15+10+16+6+6+8-9 = 52, so the value is 0.52 before clamping to 0..1.
        float pRandomPercent1 = (15 + 2 * pFactorL + 16 * pFactorD + 6 * pFactorR + 3 * pFactorI + 4 * pFactorP - 3 * pFactorC) * 0.01f;

        pRandomPercent1 = Mathf.Clamp(pRandomPercent1, 0f, 1f);
        Debug.LogError("XXX  " + pFactorL + " _ " + pFactorD + " _ " + pFactorR + " _ " + pFactorI
                        + " _ " + pFactorP + " _ " + pFactorC + " _ " + pRandomPercent1 + " _ " + ContestData.curContestBtnData.recipeItemID);

        // Chance of second place as p1 times (1 - p1), which is never above 0.25. With p1 = 0.52
        // it is 0.48 × 0.52 = 0.2496.
        float pRandomPercent2 = (1 - pRandomPercent1) * pRandomPercent1;
        pRandomPercent2 = Mathf.Clamp(pRandomPercent2, 0f, 1f);

        float pRandomValue = UnityEngine.Random.value;
        int pPlayerScoreIndex = 0;
        // Continuing the example, a roll above 0.48 gives first place and a roll above 0.48 -
        // 0.2496 = 0.2304 gives second. Anything else gives third, so the odds are about 52%, 25%
        // and 23%. lastContestGrade is stored inverted (first = 1, third = 3) and feeds pFactorP
        // next time.
        if (pRandomValue > 1 - pRandomPercent1)
        {
            pPlayerScoreIndex = 2;
            recordStateModel.lastContestGrade = 1;
        }
        else if (pRandomValue > 1 - pRandomPercent1 - pRandomPercent2)
        {
            pPlayerScoreIndex = 1;
            recordStateModel.lastContestGrade = 2;
        }
        else
        {
            pPlayerScoreIndex = 0;
            recordStateModel.lastContestGrade = 3;
        }
        contestData.playerGrade = pPlayerScoreIndex;

        // The middle plate always shows the player's score. Its index is then dropped from the
        // free plate list, leaving plates 0 and 2 for the two other scores in random order.
        resultPlates[1].StartScoreEffect(pPlayerScoreIndex, pTempScors[pPlayerScoreIndex]);
        pTempIndex.RemoveAt(1);
        for (int i = 0; i < pTempScors.Count; i++)
        {
            if (i == pPlayerScoreIndex)
                continue;

            int pRandomIndex = pTempIndex[UnityEngine.Random.Range(0, pTempIndex.Count)];
            resultPlates[pRandomIndex].StartScoreEffect(i, pTempScors[i]);
            pTempIndex.Remove(pRandomIndex);

        }

        TallenorAudio.PlayOnTarget(gameObject, contestData.scoreUpAudio,true);
        // Polls each frame until contestData.curScoreModelCompleteNum reaches 3, one per score
        // effect started above, and the looping score-up sound is stopped after that.
        while (contestData.curScoreModelCompleteNum < 3)
        {
            yield return new WaitForEndOfFrame();
        }
        TallenorAudio.StopOnTarget(gameObject);
        yield return new WaitForSeconds(0.5f);
        TallenorAudio.PlaySound(contestData.resultEndAudio,false);


        // playerGrade 2 is the top score slot, meaning first place.
        if (contestData.playerGrade == 2)
        {
            //比赛得了第一名，做一个尝试解锁炫耀的成就系统
            GameCenterData.Instance.SetWinContestAchievements();
            resultParticle.Play(true);
            TallenorAudio.PlaySound(TallenorAudioID.Gift_Fireworks, false);
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(0.5f);
        // The result popup is only shown when no scene switch is under way, and closing it sends
        // the player to the map through OnPopupClose.
        if (ZenmeNia.TallenorMainController.sceneSwitchControl==null)
        {
            ZenmeNia.TallenorMainController.ShowPopup("ContestResultPopup", IModalMaskType.NonMasked, TallenorAudioID.None);
        }
    }
    /// <summary>
    /// Scale applied to each food's parent on the result plates; any type not listed keeps 1.
    /// </summary>
    float GetFoodScaleFactorByType(RecipeType pType)
    {
        float pFinalScale = 1f;
        switch (pType)
        {
            case RecipeType.RecipeType_BirthdayCake:
                pFinalScale = 1.5f;
                break;
            case RecipeType.RecipeType_WeddingCake:
                pFinalScale = 1.5f;
                break;
            case RecipeType.RecipeType_PrincessCake:
                pFinalScale = 1.3f;
                break;
            case RecipeType.RecipeType_Juice:
                pFinalScale = 2.5f;
                break;
            case RecipeType.RecipeType_CupCake:
                pFinalScale = 2.5f;
                break;
            case RecipeType.RecipeType_Donuts:
                pFinalScale = 2.5f;
                break;
            case RecipeType.RecipeType_Cookie:
                pFinalScale = 2.5f;
                break;
        }
        return pFinalScale;
    }
    GameObject ResetPlayerFoodTrans()
    {
        // With no carried-over food, a fresh one of the contest type stands in so the result stage
        // still has three foods.
        if (GlobalData.VoteFood == null)
        {
            return voteStepManager.CreateFoodByType(ContestData.curContestType);
        }

        // The stored food goes under a new parent so its own transform can be reset per type while
        // the parent receives the plate scale.
        GameObject pFoodParent = new GameObject("PlayerFoodParent");
        GameObject pGetFood = GlobalData.VoteFood;
        pGetFood.SetActive(true);
        pGetFood.transform.SetParent(pFoodParent.transform);
        switch (ContestData.curContestType)
        {
            case RecipeType.RecipeType_BirthdayCake:
                pGetFood.transform.localPosition = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one * 0.75f;
                break;
            case RecipeType.RecipeType_WeddingCake:
                pGetFood.transform.localPosition = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one * 0.75f;
                break;
            case RecipeType.RecipeType_PrincessCake:
                pGetFood.transform.localPosition = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one * 0.75f;
                break;
            case RecipeType.RecipeType_Juice:
                pGetFood.transform.localPosition = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one;
                // Juice also resets the scale of every GameSnacksCollider child.
                GameSnacksCollider[] pColliders = pGetFood.GetComponentsInChildren<GameSnacksCollider>();
                for (int i = 0; i < pColliders.Length; i++)
                {
                    pColliders[i].transform.localScale = Vector3.one;
                }
                break;
            case RecipeType.RecipeType_CupCake:
                pGetFood.transform.localPosition = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one;
                break;
            case RecipeType.RecipeType_Donuts:
                pGetFood.transform.localPosition = Vector3.up * 0.02f;
                pGetFood.transform.localEulerAngles = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one * 1f;
                break;
            case RecipeType.RecipeType_Cookie:
                pGetFood.transform.localPosition = Vector3.zero;
                pGetFood.transform.localScale = Vector3.one * 0.75f;
                break;
        }

        return pFoodParent;
    }

    /// <summary>
    /// Shows countDownSprites[2], then [1], then [0], each growing from scale 1 to 2 over 0.7
    /// seconds with a sound, about 2.1 seconds in total. The array needs at least three sprites.
    /// </summary>
    IEnumerator StartCountDown()
    {
        float time = 0.7f;
        countDownImage.gameObject.SetActive(true);
        countDownImage.transform.localScale = Vector3.one;
        countDownImage.sprite = countDownSprites[2];
        countDownImage.SetNativeSize();
        LeanTween.scale(countDownImage.gameObject, Vector3.one * 2, time);
        TallenorAudio.PlaySound(contestData.countDownAudio, false);
        yield return new WaitForSeconds(time);
        countDownImage.transform.localScale = Vector3.one;
        countDownImage.sprite = countDownSprites[1];
        countDownImage.SetNativeSize();
        LeanTween.scale(countDownImage.gameObject, Vector3.one * 2, time);
        TallenorAudio.PlaySound(contestData.countDownAudio, false);
        yield return new WaitForSeconds(time);
        countDownImage.transform.localScale = Vector3.one;
        countDownImage.sprite = countDownSprites[0];
        countDownImage.SetNativeSize();
        LeanTween.scale(countDownImage.gameObject, Vector3.one * 2, time);
        TallenorAudio.PlaySound(contestData.countDownAudio, false);
        yield return new WaitForSeconds(time);
        countDownImage.gameObject.SetActive(false);
    }

    IEnumerator ShowTalkUi(string pTalkTxt)
    {
        talkUiParent.SetActive(true);
        // The bubble pops in from zero scale at a fixed local offset before the text is set and
        // the scale tween runs.
        talkUiParent.transform.localScale = Vector3.zero;
        talkUiParent.transform.localPosition = new Vector3(-10, -25, 0);
        this.talkContetText.text = pTalkTxt;
        TallenorAudio.PlaySound ("showPopupAudio");
        LeanTween.scale(talkUiParent, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutBack);

        yield return new WaitForSeconds(0.4f);
        // A click ends the wait by zeroing the deadline. OnBackButtonPress does the same, so
        // either dismisses the bubble.
        UnityAction pBtnClick = delegate
        {
            timeCount = 0;
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_01);
        };

        Button pButton = talkUiParent.GetComponentInChildren<Button>(true);
        pButton.onClick.AddListener(pBtnClick);

        // Outside the Windows editor the field is overwritten with 5, so each bubble closes on its
        // own after 5 seconds. In the editor the inspector value, 500 by default, is used.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            editorTimeCount = 5f;
        }
        bool pShowHandTip = true;

        timeCount = Time.time + editorTimeCount;
        // The hand tip appears once, 3 seconds into the wait, and is hidden again when the wait
        // ends.
        float pShowTipTime = Time.time + 3f;
        while (timeCount > Time.time)
        {
            if (pShowHandTip && pShowTipTime < Time.time)
            {
                handTip.SetActive(true);
                pShowHandTip = false;
            }
            yield return new WaitForEndOfFrame();
        }

        handTip.SetActive(false);
        // Removing the listener matters because this coroutine runs more than once on the same
        // button, and each run would otherwise add another listener.
        pButton.onClick.RemoveListener(pBtnClick);
        LeanTween.scale(talkUiParent, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.4f);
        talkUiParent.SetActive(false);
    }


    /// <summary>
    /// Auto-close delay of the talk bubble in seconds, only kept in the Windows editor.
    /// </summary>
    public float editorTimeCount = 500f;
    #endregion

    #endregion

    protected override bool OnBackButtonPress()
    {
        // While a talk bubble is waiting, back dismisses it and reports the key as handled instead
        // of leaving the scene.
        if (timeCount > Time.time)
        {
            timeCount = 0;
            return true;
        }

        if (!handleBackeEvent)
        {
            return true;
        }

        return base.OnBackButtonPress();
    }
}
