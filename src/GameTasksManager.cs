/*
 * Generates customer tasks on a timer, shows them on an animated phone icon and logs each new task
 * to analytics. Update waits on timeCount while generation is enabled and no popup is open, and
 * starts AddNewTask whenever fewer than recordTaskLimit tasks are recorded. AddNewTask fills a
 * GameTaskData. SetDataByDifficulty picks the store and recipe through SetTaskDataForIap and the
 * decoration requests through SetTaskRandomParas, and AddNewTask then renders a temporary
 * character to an avatar texture. The finished task goes into recordStateModel, whose list drives
 * the badge count, the ringing animation and the repeating shake loop. tempCateList and
 * tempItemIdList are reset for each task so that its decoration requests don't repeat.
 */
using ZenmeNia;
using Game;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GameTasksManager : GameView
{
    public GameObject tipParent;
    public Text tipText;
    public GameObject lightImage;

    private bool needAddTask = false;
    /// <summary>
    /// Base seconds between task attempts; Update adds 0 to 5 random seconds to it, and
    /// StartTaskGenerate uses it as the upper bound of the first delay.
    /// </summary>
    private float refreshDuration = 8f;
    /// <summary>
    /// Update only generates a task while fewer than this many are recorded.
    /// </summary>
    private int recordTaskLimit = 3;

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public GameGlobalData globalData { get; set; }

    [Inject]
    public GameMapData mapData { get; set; }

    /// <summary>
    /// Absolute Time.time deadline for the next generation attempt, not a running counter.
    /// </summary>
    private float timeCount;

    public GameObject taskPopup;
    public AnimationCurve shakeAnimCurve;
    public RawImage phoneAvatarImage;
    public GameObject messageParent;

    /// <summary>
    /// Set by StartTaskGenerate and cleared by StopTaskGenerate; while it is false, Update keeps
    /// pushing the deadline ahead.
    /// </summary>
    private bool startCreateTask;
    /// <summary>
    /// Handle of the running PlayLoopShakeAnim, so StartLoopShakeAnim can stop it before starting
    /// another and only one loop stays alive.
    /// </summary>
    private Coroutine loopShakeAnimCoro;
    protected override void RegisterView()
    {
        base.RegisterView();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }

    RecipeType[] availableRecipeTypes = new RecipeType[] {
            RecipeType.RecipeType_Donuts, RecipeType.RecipeType_PrincessCake, RecipeType.RecipeType_BirthdayCake,RecipeType.RecipeType_WeddingCake,RecipeType.RecipeType_CupCake,RecipeType.RecipeType_Cookie,RecipeType.RecipeType_Juice};

    /// <summary>
    /// Decoration categories and item keys already requested by the task being built;
    /// SetDataByDifficulty resets them and SetTaskRandomParas fills them to avoid repeats within
    /// one task.
    /// </summary>
    List<DecorationCategory> tempCateList = new List<DecorationCategory>();
    List<string> tempItemIdList = new List<string>();

    /// <summary>
    /// Name pools for female and male customers; AddNewTask draws from the pool matching isMale and
    /// redraws until the name differs from every recorded task's name.
    /// </summary>
    List<string> allTaskGirlNames = new List<string>()
    {
        "Laura","Amanda","Georgia","Tina","Shakira","Mindy","Madison","Vanessa","Jasmine","Melissa","Lisa","Karen","Lucy","Kate","Beth","Jane","Paula","Rachel","Shelly","Rebecca","Lumina","Alexis","Jordan","Emma","Lily","Gabriella","Christina","Abby","Sharon","Sarine","Debra","Candice","Kelly","Jessie","Sam","Phoebe","Tara","Leigh","Angelina","Joy","Jennifer","Olivia","Ava","Leah","Emily","Lee","Isabella","Elle","Mia","Charlotte","Riley","Amelia","Miley","Jamie","Missy","Giselle","Cindy","Aria","Zoe","Madelyn","Chloe","Adelyn","Scarlett","Layla","Ellie","Bella","Elle","Nora","Hannah","Michelle","Abigail","Esther","Maria","Eliana","Grace","Victoria","Camilla","Natalie","Skyler","Violet","Charlie","Reagan","Juliana","Jordana","Hazel","Cora","Vivian","Melanie","Maya","Sophia","Luna","Tiana","Tanya","Nancy","Meryl","Harriet","Everly","Beverly","Gina"
    };
    List<string> allTaskBoyNames = new List<string>()
    {
        "Jack","Kevin","Mike","David",
        "Charlie","Dick","Dominic","Don","Duke","Duncan","Earl","Ed","Edward","Eli","Ellis","Elmer","Eugene","Eric","Fitch","Frank","Franklin","Gabriel","Gale","Gene","Gavin","George","Giles","Gilbert","Harley","Harry","Hugh","Ian","Isaac","James","Jay","Jeffrey","Jim","Jo","John","Jonas","Julian","Kelly","Justin","Kent","Kerr","Kim","Kirk","Larry","Lance","Len","Sam","Ted","Tom","Tony","Tyler","Webster"
    };

    protected override void Start()
    {
        base.Start();
        lightImage.SetActive(false);
        messageParent.SetActive(false);
        UpdatePhoneStatus();
        // The avatar shown belongs to the first task flagged isSelect, or to task 0 when none is
        // flagged.
        var tempTaskDataList = recordStateModel.GetRecordTaskDataList;
        int pSelectData = 0;
        for (int i = 0; i < tempTaskDataList.Count; i++)
        {
            if (tempTaskDataList[i].isSelect)
            {
                pSelectData = i;
                break;
            }
        }

        // With no recorded tasks the phone keeps its default image and no shake loop starts.
        if (tempTaskDataList.Count > 0)
        {
            StartCoroutine(ProcessDownloadImage(phoneAvatarImage, tempTaskDataList[pSelectData].playerIcon));
            StartLoopShakeAnim();
        }
    }

    public void StartTaskGenerate()
    {
        startCreateTask = true;
        // The first task arrives a random 2 to 8 seconds after generation is enabled; for example,
        // a draw of 5.3 schedules it 5.3 s from now.
        timeCount = Time.time + UnityEngine.Random.Range(2f, refreshDuration);
    }

    public void StopTaskGenerate()
    {
        startCreateTask = false;
    }

    private void Update()
    {
        // While generation is disabled or a map or main popup is open, the deadline is pushed 3 s
        // ahead every frame, so a task appears no sooner than 3 s after the popup closes.
        if (!startCreateTask || mapData.isMapPopupShowing||TallenorMainController.isPopupShowing)
        {
            timeCount = Time.time + 3f;
            return;
        }
        if (timeCount < Time.time)
        {
            // The next attempt is rescheduled before the limit is checked, so while 3 tasks exist,
            // attempts keep recurring every 8 to 13 s without adding anything.
            timeCount = Time.time + refreshDuration + UnityEngine.Random.Range(0f, 5f);
            if (recordStateModel.GetRecordTaskDataList.Count < recordTaskLimit)
            {
                StartCoroutine(AddNewTask());
            }
        }
    }

    /// <summary>
    /// The badge, the count and the light follow the recorded task count; at zero the badge and the
    /// light are hidden.
    /// </summary>
    public void UpdatePhoneStatus()
    {
        var pTaskCount = recordStateModel.GetRecordTaskDataList.Count;
        tipParent.SetActive(pTaskCount > 0);
        tipText.text = pTaskCount.ToString();
        lightImage.SetActive(pTaskCount>0);
    }

    IEnumerator ProcessDownloadImage(RawImage pImage, string pImagePath)
    {
        // Both platforms use the same prefix, and the path is the icon name under
        // persistentDataPath.
        string pHeaderPath = Application.platform == RuntimePlatform.Android ? "file://" : "file://";
        pImagePath = pHeaderPath + Application.persistentDataPath + "/" + pImagePath;
        Texture2D pPreViewTexture = null;
        using (WWW www = new WWW(pImagePath))
        {
            yield return www;
            // On a load error the image gets a null texture instead of keeping the previous one.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                pPreViewTexture = null;
            }
            else
            {
                pPreViewTexture = www.textureNonReadable;
            }
        }
        pImage.texture = pPreViewTexture;
        pImage.SetNativeSize();
    }

    public IEnumerator AddNewTask()
    {
        // Only the new task ends up selected, which is what Start uses to choose the phone avatar.
        List<GameTaskData> pTaskList = recordStateModel.GetRecordTaskDataList;
        for (int i = 0; i < pTaskList.Count; i++)
        {
            pTaskList[i].isSelect = false;
        }

        //Random Data
        var pNewTaskData = new GameTaskData();
        pNewTaskData.isSelect = true;
        pNewTaskData.taskDifficulty = recordStateModel.GetCurTaskDifficulty;
        pNewTaskData.isMale = UnityEngine.Random.value > 0.5f;

        // Sets the store, recipe, lock type, price, rewards and decoration requests according to
        // the difficulty.
        SetDataByDifficulty(pNewTaskData);

        // Names are unique only among the currently recorded tasks; a name can return once its
        // task leaves the list.
        List<string> pExistNames = recordStateModel.GetRecordTaskDataList.Select(f => f.playerName).ToList();
        var pNameList = pNewTaskData.isMale ? allTaskBoyNames : allTaskGirlNames;
        var pRandomName = pNameList[UnityEngine.Random.Range(0, pNameList.Count)];
        while (pExistNames.Contains(pRandomName))
        {
            pRandomName = pNameList[UnityEngine.Random.Range(0, pNameList.Count)];
        }

        pNewTaskData.playerName = pRandomName;

        var pMessageList = pNewTaskData.isMale ? allTaskContentByBoy : allTaskContentByGirl;

        // messageIndex is a position in the gender's own array, not the number in the key: for a
        // boy, index 7 is txt_task_content_10, and for a girl it is txt_task_content_8.
        pNewTaskData.messageIndex = UnityEngine.Random.Range(0, pMessageList.Length);

        TallenorRoleEntity pTempRole = null;
        // The skin index is 0 to 7 because the max is exclusive, and it is saved with the task
        // together with the generated dress ids.
        int pRandomSkinIndex = UnityEngine.Random.Range(0, 8);
        Vector3 pCamPos = Vector3.zero;
        Vector3 pCamEulr = Vector3.zero;

        // A phone prop is instantiated alongside the character so both can be posed by the same
        // blend value.
        var pPhoneModel = Resources.Load<GameObject>("TakeAvatarPhone");
        pPhoneModel = GameObject.Instantiate(pPhoneModel);
        var pPhoneAnim = pPhoneModel.GetComponentInChildren<Animator>();

        int pBelndValue = 0;
        if (pNewTaskData.isMale)
        {
            pTempRole = globalData.CreateRandomBoyCustomer(pNewTaskData.playerName, pRandomSkinIndex);
            pCamPos = new Vector3(0f, 1.52f, 1.02f);
            pCamEulr = new Vector3(0f, 180f, 0f);
            // Boys get pose blend 3, 4 or 5 and girls get 0, 1 or 2, and the capture camera's
            // offset and yaw also differ by gender.
            pBelndValue = UnityEngine.Random.Range(3, 6);
        }
        else
        {
            pTempRole = globalData.CreateRandomGirlCustomer(pNewTaskData.playerName, pRandomSkinIndex);
            pCamPos = new Vector3(0f, 1.4f, 1.013f);
            pCamEulr = new Vector3(0f, -180f, 0f);
            pBelndValue = UnityEngine.Random.Range(0, 3);
        }
        // The character and the phone are moved 100 units below the origin and turned 180 degrees
        // about Y before capture.
        pTempRole.transform.localPosition = Vector3.down * 100f;
        pTempRole.transform.localEulerAngles = Vector3.up * 180f;

        pPhoneModel.transform.localPosition = Vector3.down * 100f;
        pPhoneModel.transform.localEulerAngles = Vector3.up * 180f;

        var pRoleAnim = pTempRole.GetComponentInChildren<Animator>();
        // The capture animator is swapped in so that the Blend parameter drives the chosen pose on
        // both the role and the phone.
        pRoleAnim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("PlayerTakeAvatarPosAnims");

        pPhoneAnim.SetFloat("Blend", pBelndValue);
        pPhoneAnim.Play("Blend Tree", 0, 0f);
        pRoleAnim.SetFloat("Blend", pBelndValue);
        pRoleAnim.Play("Blend Tree", 0, 0f);

        // Waits for the frame to end so the animators have applied the pose before the avatar tool
        // is set up.
        yield return new WaitForEndOfFrame();

        var pAvatarTool = CommonTakeAvatarTool.CreateTakeAvatarTool();
        pAvatarTool.targetTrans = pTempRole.transform;
        pAvatarTool.textureName = pNewTaskData.playerName;
        pAvatarTool.camPos = pCamPos;
        pAvatarTool.camEulr = pCamEulr;
        pAvatarTool.avatarSize = new Vector2(240, 240);
        pAvatarTool.TakeAvatarImage();
        pNewTaskData.skinColorIndex = pRandomSkinIndex;
        pNewTaskData.playerDress = pTempRole.Dress.GetAllDressIds();
        // playerIcon reads textureName back after TakeAvatarImage, and Start later loads that name
        // from persistentDataPath.
        pNewTaskData.playerIcon = pAvatarTool.textureName;

        // A second frame end passes before avatarTexture is read and put on the phone.
        yield return new WaitForEndOfFrame();
        SetPhoneTexture(pAvatarTool.avatarTexture);

        // The temporary tool, character and phone are destroyed before the task is recorded, so
        // none of them outlive this coroutine.
        pAvatarTool.DestoryTakeAvatarTool();
        Destroy(pTempRole.gameObject);
        Destroy(pPhoneModel);

        // Adding the record before UpdatePhoneStatus and the analytics call makes the badge and
        // the logged Count include the new task.
        recordStateModel.AddRecordTaskData(pNewTaskData);
        UpdatePhoneStatus();
        SendTaskFlurryByEvent("Task_Recieved",pNewTaskData);

        yield return new WaitForEndOfFrame();
        // Unloading waits a frame so the destroyed objects are gone before unused assets are
        // released.
        Resources.UnloadUnusedAssets();

        PlayNewMessageShakeAnim();
    }
    
    public void SetPhoneTexture(Texture pTex)
    {
        // A null texture leaves the current avatar in place.
        if (pTex == null)
            return;
        phoneAvatarImage.texture = pTex;
        phoneAvatarImage.SetNativeSize();
    }

    private void PlayNewMessageShakeAnim()
    {
        lightImage.SetActive(true);
        TallenorAudio.PlaySound("ring_01", false);
        // Two back-to-back 1 s tweens rotate the icon about Z by (curve(f) - 1) * 150 degrees; a
        // curve value of 1 gives 0° and 0.8 gives -30°.
        LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((f) =>
        {
            transform.localEulerAngles = Vector3.forward * (shakeAnimCurve.Evaluate(f) - 1f) * 150f;
        }).setOnComplete(() =>
        {
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((f) =>
            {
                transform.localEulerAngles = Vector3.forward * (shakeAnimCurve.Evaluate(f) - 1f) * 150f;
            });
        });

        var pActive = true;
        // The light toggles on each completion of a 0.25 s tween repeated 8 times, so it blinks
        // for about 2 s.
        LeanTween.value(gameObject, 0f, 1f, 0.25f).setOnCompleteOnRepeat(true).setRepeat(8).setOnComplete(() =>
        {

            pActive = !pActive;
            lightImage.SetActive(pActive);
        });

        //message
        messageParent.SetActive(true);
        // The message starts at zero scale, pops in over 0.5 s, and after a 2 s delay tween scales
        // out and is hidden.
        messageParent.transform.localScale = Vector3.zero;
        LeanTween.scale(messageParent, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);

        LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() =>
        {
            LeanTween.scale(messageParent, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                messageParent.SetActive(false);
            });
        });
        // Restarting the loop delays the next idle shake a full 7 s after this ring.
        StartLoopShakeAnim();
    }

    private void StartLoopShakeAnim()
    {
        // Any previous loop is stopped first; with no recorded tasks, no new loop is started.
        if (loopShakeAnimCoro != null)
        {
            StopCoroutine(loopShakeAnimCoro);
        }
        if (recordStateModel.GetRecordTaskDataList.Count < 1)
            return;
        loopShakeAnimCoro = StartCoroutine(PlayLoopShakeAnim());
    }

    IEnumerator PlayLoopShakeAnim()
    {
        yield return new WaitForSeconds(7f);
        while (true)
        {
            // While a popup is open the loop only rechecks every 5 s; otherwise it shakes and
            // waits 7 s, running until StartLoopShakeAnim stops it.
            if (mapData.isMapPopupShowing || TallenorMainController.isPopupShowing)
            {
                yield return new WaitForSeconds(5f);
                continue;
            }
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((f) =>
            {
                transform.localEulerAngles = Vector3.forward * (shakeAnimCurve.Evaluate(f) - 1f) * 150f;
            }).setOnComplete(() =>
            {
                LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((f) =>
                {
                    transform.localEulerAngles = Vector3.forward * (shakeAnimCurve.Evaluate(f) - 1f) * 150f;
                });
            });

            yield return new WaitForSeconds(7f);
        }

    }

    public void StopShakeAnim()
    {
        // Cancelling every tween on this object also stops the blink and the 2 s message delay, so
        // the message is scaled out here instead.
        LeanTween.cancel(gameObject);
        transform.localEulerAngles = Vector3.zero;
        // Refreshing the status turns the light off when no tasks remain, and StartLoopShakeAnim
        // then leaves the loop stopped.
        UpdatePhoneStatus();
        LeanTween.cancel(messageParent);
        LeanTween.scale(messageParent, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            messageParent.SetActive(false);
        });
        StartLoopShakeAnim();
    }

    void SetDataByDifficulty(GameTaskData pData)
    {
        var pStore = BakeryStore.None;
        int pTempLevel = 1;
        //业务处理
        if (UnityEngine.Random.value > 0.3f)
        {
            // About 70% of tasks use the current level, about 27% use one level lower and about 3%
            // use a random lower level, always clamped to 1..13.
            pTempLevel = Mathf.Clamp(recordStateModel.curUserLevel, 1, 13);
        }
        else if (UnityEngine.Random.value > 0.1f)
        {
            pTempLevel = Mathf.Clamp(recordStateModel.curUserLevel - 1, 1, 13);
        }
        else
        {
            // Random.Range excludes its max, so at level 6 this draws 1 to 3; at level 3 or lower
            // the clamp gives 1.
            pTempLevel = Mathf.Clamp(UnityEngine.Random.Range(1, recordStateModel.curUserLevel - 2), 1, 13);
        }
        // The clamped level number is cast straight to BakeryStore.
        pStore = (BakeryStore)pTempLevel;

        pData.bakeryStore = pStore;
        // guideIndex 5 forces a fixed free, unlocked smoothie task at shop_2 instead of a random
        // button.
        if (recordStateModel.guideIndex == 5)
        {
            pData.bakeryStore = BakeryStore.shop_2;
            pData.recipeItemId = RecipeItemID.StrawberryBananaSmoothie;
            pData.lockType = TallenorLockType.Non;
            pData.coinPrice = 0;
        }
        else
        {
            SetTaskDataForIap(pData);
        }
        // Fresh lists for each task, so decoration de-duplication does not carry over between
        // tasks.
        tempCateList = new List<DecorationCategory>();
        tempItemIdList = new List<string>();
        // A difficulty outside 1 to 5 leaves the rewards at their defaults and adds no
        // decorations.
        switch (pData.taskDifficulty)
        {
            case 1://简单 1个coin 1个calorie
                pData.goldValue = 100;
                pData.expValue = 100;
                break;
            case 2://普通 1.25 1.25 1个随机
                pData.goldValue = 125;
                pData.expValue = 125;
                SetTaskRandomParas(pData);
                break;
            case 3://困难 1.5 1.5 1个随机且有视频
                pData.goldValue = 150;
                pData.expValue = 150;
                SetTaskRandomParas(pData, true);
                break;
            case 4://非常难 2 2 两个随机
                pData.goldValue = 200;
                pData.expValue = 200;
                SetTaskRandomParas(pData);
                SetTaskRandomParas(pData);
                break;
            case 5://非常难 2.5 2.5 两个随机且有视频
                pData.goldValue = 250;
                pData.expValue = 250;
                SetTaskRandomParas(pData, true);
                SetTaskRandomParas(pData, true);
                break;
        }
    }
    /// <summary>
    /// Picks the recipe, lock type and price from a map building's buttons. Above level 2 it steers
    /// toward IAP-locked buttons, but only while no recorded task is already IAP-locked.
    /// </summary>
    void SetTaskDataForIap(GameTaskData pData)
    {
        var isExistIapTask = false;
        var isCanAddIap = false;
        if(recordStateModel.curUserLevel>2)
        {
            var pTaskDatas = recordStateModel.GetRecordTaskDataList;
            for (int i = 0; i < pTaskDatas.Count; i++)
            {
                if (pTaskDatas[i].lockType == TallenorLockType.IAP)
                {
                    isExistIapTask = true;
                    break;
                }
            }
            isCanAddIap = true;
        }
        // Building data is looked up for the level-chosen store before the IAP branch may switch
        // stores.
        var pMapBuildingData = mapData.GetBuildingDataByStore(pData.bakeryStore);
        if (isCanAddIap)
        {
            // With an IAP task already recorded, only the non-IAP buttons of this store are
            // eligible.
            if (isExistIapTask)
            {
                //use normal
                List<MapDetailBtnData> pBtnList = new List<MapDetailBtnData>();
                pMapBuildingData.allBtnList.ForEach(k => {
                    if (k.lockType != TallenorLockType.IAP)
                    {
                        pBtnList.Add(k);
                    }
                });
                var pBtnData = pBtnList.GetRandomItem();
                pData.lockType = pBtnData.lockType;
                pData.coinPrice = pBtnData.btnPrice;
                pData.recipeItemId = pBtnData.itemId;
            }
            else
            {
                List<MapDetailBtnData> pBtnList = new List<MapDetailBtnData>();
                pMapBuildingData.allBtnList.ForEach(k => {
                    if (k.lockType == TallenorLockType.IAP)
                    {
                        pBtnList.Add(k);
                    }
                });
                // If this store has no IAP button, a random building at or below the user level
                // that has one is picked, and the task moves to that building's store.
                if (pBtnList.Count < 1)
                {
                    List<MapBuildingData> pAllIapBuildings = new List<MapBuildingData>();
                    mapData.GetBuildingDatasDic.Values.ForEach(v=> {
                        if((int)v.targetStore<= recordStateModel.curUserLevel)
                        {
                            for (int j = 0; j < v.allBtnList.Count; j++)
                            {
                                if (v.allBtnList[j].lockType == TallenorLockType.IAP)
                                {
                                    pAllIapBuildings.Add(v);
                                    break;
                                }
                            }
                        }
                    });
                    var pTargetIapBuilding = pAllIapBuildings.GetRandomItem();
                    pTargetIapBuilding.allBtnList.ForEach(k => {
                        if (k.lockType == TallenorLockType.IAP)
                        {
                            pBtnList.Add(k);
                        }
                    });
                    pData.bakeryStore = pTargetIapBuilding.targetStore;
                }
                var pBtnData = pBtnList.GetRandomItem();
                pData.lockType = pBtnData.lockType;
                pData.coinPrice = pBtnData.btnPrice;
                pData.recipeItemId = pBtnData.itemId;
            }
        }
        else
        {
            //use normal
            List<MapDetailBtnData> pBtnList = new List<MapDetailBtnData>();
            pMapBuildingData.allBtnList.ForEach(k => {
                if (k.lockType != TallenorLockType.IAP)
                {
                    pBtnList.Add(k);
                }
            });
            var pBtnData = pBtnList.GetRandomItem();
            pData.lockType = pBtnData.lockType;
            pData.coinPrice = pBtnData.btnPrice;
            pData.recipeItemId = pBtnData.itemId;
        }
    }

    /// <summary>
    /// Adds one decoration request. With pUseRv it keeps only RV-locked categories of the recipe,
    /// otherwise it drops them. The chosen category and item key are recorded so later calls for
    /// the same task differ.
    /// </summary>
    void SetTaskRandomParas(GameTaskData pData, bool pUseRv = false)
    {
        var pRecipeData = globalData.GetRecipeItemData(pData.recipeItemId);
        GameRecipeDecorationCategory pTempData = null;
        var pDisCate = DecorationCategory.Cake_Frosting;
        List<GameRecipeDecorationCategory> pTempCateList = new List<GameRecipeDecorationCategory>(pRecipeData.m_DecorationCategorys);
        for (int i = 0; i < pTempCateList.Count; i++)
        {
            if (pUseRv)
            {
                if (pTempCateList[i].m_LockType != TallenorLockType.RV)
                {
                    pTempCateList.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the next element from being skipped.
                    i--;
                }
            }
            else if (pTempCateList[i].m_LockType == TallenorLockType.RV)
            {
                pTempCateList.RemoveAt(i);
                i--;
            }
        }
        // Category de-duplication needs more than one candidate. A single candidate is reused and
        // not recorded, so at difficulty 4 or 5 two requests may share a category and differ only
        // by item.
        if (pTempCateList.Count > 1)
        {
            pTempData = pTempCateList[UnityEngine.Random.Range(0, pTempCateList.Count)];
            pDisCate = pTempData.m_DecorationCategory;
            while (tempCateList.Contains(pDisCate))
            {
                pTempData = pTempCateList[UnityEngine.Random.Range(0, pTempCateList.Count)];
                pDisCate = pTempData.m_DecorationCategory;
            }
            tempCateList.Add(pDisCate);
        }
        else
        {
            pTempData = pTempCateList[UnityEngine.Random.Range(0, pTempCateList.Count)];
            pDisCate = pTempData.m_DecorationCategory;
        }

        var pRandomIndex = 0;
        var pCateItemKey = "Empty";
        // Candidate items come from the recipe type and the chosen category, and an index is
        // redrawn until its formatted key is new for this task.
        var pCateItemList = GameCakeDecorationItemData.Instance().GetCategoryItemData(pRecipeData.m_RecipeType,pDisCate);
        do
        {
            pRandomIndex = pCateItemList.GetRandomItem().index;
            if (pDisCate == DecorationCategory.CupCake_Frosting)
            {
                // Frosting indexes are 1-based in rows of 6: index 8 gives path_002_002 and index
                // 6 gives path_001_006.
                pCateItemKey = string.Format("{0}_{1:D3}_{2:D3}", pTempData.m_CategoryItemPath, (pRandomIndex - 1) / 6 + 1, (pRandomIndex - 1) % 6 + 1);
            }
            else if (pDisCate == DecorationCategory.Cake_Patten)
            {
                // Pattern indexes pack two parts as hundreds and remainder: 305 gives
                // path_003_005.
                pCateItemKey = string.Format("{0}_{1:D3}_{2:D3}", pTempData.m_CategoryItemPath, pRandomIndex / 100, pRandomIndex % 100);
            }
            else
            {
                pCateItemKey = string.Format("{0}_{1:D3}", pTempData.m_CategoryItemPath, pRandomIndex);
            }
        }
        while (tempItemIdList.Contains(pCateItemKey));

        // Key, category and index are appended in step, so decorationIcons, randomTaskDetailKeys
        // and randomTaskDetailValues stay parallel.
        pData.decorationIcons.Add(pCateItemKey);
        tempItemIdList.Add(pCateItemKey);

        pData.randomTaskDetailKeys.Add(pDisCate);
        pData.randomTaskDetailValues.Add(pRandomIndex);
    }

    /// <summary>
    /// A new array is built on each read; its length bounds messageIndex for female customers.
    /// </summary>
    public string[] allTaskContentByGirl
    {
        get {
            return new string[] { "txt_task_content_1", "txt_task_content_2", "txt_task_content_3", "txt_task_content_4", "txt_task_content_5", "txt_task_content_6", "txt_task_content_7", "txt_task_content_8", "txt_task_content_9", "txt_task_content_10", "txt_task_content_11", "txt_task_content_12" };
        }
    }

    /// <summary>
    /// The male list leaves out txt_task_content_1 and txt_task_content_9, so its indexes don't
    /// line up with the female list.
    /// </summary>
    public string[] allTaskContentByBoy
    {
        get
        {
            return new string[] { "txt_task_content_2", "txt_task_content_3", "txt_task_content_4", "txt_task_content_5", "txt_task_content_6", "txt_task_content_7", "txt_task_content_8", "txt_task_content_10", "txt_task_content_11", "txt_task_content_12" };
        }
    }

    /// <summary>
    /// Logs a task event with the store, recipe and lock state, the task count, the highest shop by
    /// level, and the coin and XP balances.
    /// </summary>
    public void SendTaskFlurryByEvent(string pEventName, GameTaskData pTaskData)
    {
        // The highest store reported is the user level clamped to 1..12 and cast to BakeryStore.
        int pMaxUnLockBakeryLevel = Mathf.Clamp(recordStateModel.curUserLevel, 1, 12);
        var pMaxUnlockBakeryStore = (BakeryStore)pMaxUnLockBakeryLevel;

        var pMapDetailData = mapData.GetBuildingDataByStore(pTaskData.bakeryStore);

        var pBtnDataList = pMapDetailData.allBtnList;
        var pDetailDataIdx = 0;
        // Finds the button for the task's recipe in its store; if none matches, button 0's price
        // and lock type are used.
        for (int i = 0; i < pBtnDataList.Count; i++)
        {
            if(pBtnDataList[i].itemId== pTaskData.recipeItemId)
            {
                pDetailDataIdx = i;
                break;
            }
        }
        var pDetailPrice = pBtnDataList[pDetailDataIdx].btnPrice;
        var pLockType = pBtnDataList[pDetailDataIdx].lockType;

        var pMapRecipeID = pTaskData.bakeryStore + "_" + pTaskData.recipeItemId;

        // IAP counts as unlocked once Makers is bought. Non counts as unlocked when its price is 0
        // or its store_recipe key, such as shop_2_StrawberryBananaSmoothie, is purchased. Any
        // other lock type reports locked.
        var pLockType_Result = "locked";
        if (pLockType == TallenorLockType.IAP)
        {
            if (globalData.IsPurchased(TallenorStoreID.Makers))
            {
                pLockType_Result = "unlocked";
            }
        }
        else if (pLockType == TallenorLockType.Non)
        {
            if (pDetailPrice > 0)
            {
                if (recordStateModel.isMapRecipePurchased(pMapRecipeID))
                {
                    pLockType_Result = "unlocked";
                }
            }
            else
            {
                pLockType_Result = "unlocked";
            }
        }

        // For example, shop_2_StrawberryBananaSmoothie_unlocked for a free Non-locked button.
        var pTaskResult = string.Format("{0}_{1}_{2}", pTaskData.bakeryStore, pTaskData.recipeItemId, pLockType_Result);
        Dictionary<string, object> pFlurryData = new Dictionary<string, object>();
        pFlurryData.Add("Task", pTaskResult);
        pFlurryData.Add("Count", recordStateModel.GetRecordTaskDataList.Count);
        pFlurryData.Add("Max_Shop_Purchased", pMaxUnlockBakeryStore);
        pFlurryData.Add("Coins_Ballance", GameFlurry.Instance.GetCoinBalanceValue);
        pFlurryData.Add("XP_Balance", GameFlurry.Instance.GetExpBalanceValue);
        TallenorFlurry.LogEvent(pEventName, pFlurryData);
    }
}
