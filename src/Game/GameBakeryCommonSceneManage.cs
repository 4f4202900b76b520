/*
 * Runs one bakery visit as a chain of stages switched by ChangeStatus: an optional
 * customer-request intro, food production handed to GameCakeStepControl, decoration handed to
 * GameCakeDecorationControl and its UI, and, in the plain customer flow, a payment and hand-over
 * scene. Start picks the flow: contest when GlobalData.BackToSceneID is set, task when
 * recordStateModel has a task in progress, otherwise the plain customer flow. It also places the
 * camera. OnLoadingFinished then starts InitRequest, which fills the request icons in the shared
 * GameBakeryCommonData and chooses the first stage. Coroutines link the stages with LeanTween
 * camera and character moves, while button, popup and drag callbacks move the flow on. Rewards are
 * summed from the chosen decorations into GlobalData.MakerFoodCoins and MakerFoodXP, and analytics
 * events record entry, timing, completion and quitting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZenmeNia;
using BakeryTransform = ZenmeNia.TallenorTransformData;
using HutongGames.PlayMaker;
using TabTale.Plugins.Ads;
using I2.Loc;
using TabTale;
using GameLoadingImg = ZenmeNia.TallenorGameAnimation;
using CameraTransitions;

namespace Game
{
    /// <summary>
    /// Scene controller built on GameGenericSceneBase; it overrides the base hooks for start-up,
    /// loading, character set-up, button and popup handling, scene exit, listener removal and
    /// analytics. Almost all of its state lives in private fields that the coroutines below read
    /// and change in a fixed order.
    /// </summary>
    public class GameBakeryCommonSceneManage : GameGenericSceneBase
    {
        /// <summary>
        /// Recipe being made, looked up in Start from GlobalData.m_CurRecipeItemID. Its
        /// m_FirstStepArea, m_RecipeType and m_DecorationCategorys drive camera poses, prefab
        /// names, request icons and rewards.
        /// </summary>
        private GameRecipeItemData m_CurRecipeItemData;
        /// <summary>
        /// Which flow this visit follows. Start sets Contest or Task; if neither applies, the field
        /// keeps its initial value, and the code treats Normal as the plain customer flow.
        /// </summary>
        private ProductionStatus m_CurProductionStatus;
        /// <summary>
        /// Current stage. ChangeStatus writes it, and PlayEnd reads it to tell whether the player
        /// quit during production.
        /// </summary>
        private BakerySceneStatus m_CurBakerySceneStatus;
        [SerializeField]
        private Transform m_SceneParent;
        /// <summary>
        /// True only when recordStateModel.guideIndex is 0 on entry. It turns on the tutorial
        /// dialogs, always picks a girl customer, skips random request icons, and moves guideIndex
        /// to 1 once the customer is served.
        /// </summary>
        private bool m_FirstEnterScene;
        /// <summary>
        /// True only in the task flow when guideIndex is 6. It adds a story dialog at the start of
        /// production and logs the matching tutorial events.
        /// </summary>
        private bool m_SecondEnterScene;
        /// <summary>
        /// Back button image. In the contest flow Start replaces its sprite with m_FontBtnSpr.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Image m_BackBtnObj;
        [SerializeField]
        private Sprite m_FontBtnSpr;
        [SerializeField]
        private CameraTransition m_CameraTransition;
        /// <summary>
        /// Transition effect played by ChangeTranstionEffect when the view cuts from the customer
        /// to the first production area.
        /// </summary>
        [SerializeField]
        private CameraTransitionEffects m_EffectType;
        [SerializeField]
        private float m_CameraSwitchTime;
        /// <summary>
        /// Second camera that the transition blends to. It is placed at the first-step pose, then
        /// switched off once the main camera has been moved to that same pose.
        /// </summary>
        [SerializeField]
        private Camera m_SwitchCamera;
        [SerializeField]
        private GameRequestTaskView m_CurRequestTaskView;
        [SerializeField]
        private GameObject m_BubbleTipObj;
        /// <summary>
        /// When set, PlayEnd keeps the decorated food alive across the scene change so the contest
        /// scene can use it as GlobalData.VoteFood.
        /// </summary>
        private bool m_SaveVoteFood;
        [SerializeField]
        private GameCustomerBubbleView m_CustomerBubbleView;
        /// <summary>
        /// Set by the CustomBubble button. ShowCustomer polls it to cut short its wait on the
        /// request bubble.
        /// </summary>
        private bool m_IsClickBubble;
        /// <summary>
        /// Customer character, created only in the plain customer flow by initCharacter. Later
        /// stages assume it exists: avatar capture, payment, drag target and leave animation.
        /// </summary>
        private TallenorRoleEntity m_Customer;
        /// <summary>
        /// Entry and counter positions for the customer. They depend on girl or boy and are filled
        /// in initCharacter.
        /// </summary>
        private Vector3 m_CustomerInitPos;
        private Vector3 m_CustomerRequestPos;
        [SerializeField]
        private GameObject uiParentPanel;

        [SerializeField]
        private GameCakeStepControl cakeStepControl;
        [SerializeField]
        private ParticleSystem m_ProductionFinishEffect;

        [SerializeField]
        private GameCakeDecorationUIControl cakeDecorationUIControl;
        [SerializeField]
        private GameCakeDecorationControl cakeDecorationControl;
        [SerializeField]
        private Transform m_SceneCameraParent;
        private Animation m_DecorationCameraAni;

        [SerializeField]
        private ParticleSystem m_ParticleSystem;

        /// <summary>
        /// Container built in InitFinished that holds the decorated recipe object and its box. It
        /// is the object the player drags to the customer.
        /// </summary>
        private GameObject m_Food;

        [SerializeField]
        private GameGlodControl glodControl;

        [SerializeField]
        private GameExpService expService;

        /// <summary>
        /// Count of gold-piece callbacks received during a payment. Six means the coin effect is
        /// done.
        /// </summary>
        private int m_GoldPieceCount;

        private bool m_ClickFood;
        [SerializeField]
        private GameObject m_RoleCamera;
        [Inject]
        public GameAnimatorData gameAnimatorData { get; set; }

        [Inject]
        public GameBakeryCommonData bakeryCommonData { get; set; }

        [SerializeField]
        private GameObject m_FinisheSceneBtn;
        /// <summary>
        /// Collider on the food that must be under the finger for a drag to start. It is taken from
        /// whatever colliders remain inside m_Food when the hand-over begins.
        /// </summary>
        private Collider m_FoodCollider;

        /// <summary>
        /// Capsule added to the customer in InitRequest. A drag that reaches it hands the food
        /// over.
        /// </summary>
        private CapsuleCollider m_CustomeCollider;

        /// <summary>
        /// Drag state. m_InDrag is true only while a drag began on the food, and m_FoodStartPos is
        /// where the food snaps back if it is released before reaching the customer.
        /// </summary>
        private bool m_InDrag;
        private Vector3 m_FoodStartPos;

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        /// <summary>
        /// Runs before loading finishes. It sets the flow flags, loads the store's scene prefab,
        /// looks up the recipe and places the main camera, so that InitRequest and later stages can
        /// rely on them.
        /// </summary>
        protected override void Start()
        {
            // guideIndex 0 marks the very first tutorial visit.
            if (recordStateModel.guideIndex == 0)
            {
                m_FirstEnterScene = true;

                TallenorFlurry.LogEvent("FirstTimeFlow_5_Enter_ChocolateCakeMaker");
            }

            // Base start-up runs only after m_FirstEnterScene is known, but before the flow status
            // and recipe are set.
            base.Start();

            // Loads the scene prefab for the current store under m_SceneParent.
            TallenorLoad.Instantiate(bakeryCommonData.GetScenePath(GlobalData.m_CurBakeryStore), m_SceneParent, TallenorLoad.TransStayOption.Non);

            // Init has no case in ChangeStatus, so this only records the stage.
            ChangeStatus(BakerySceneStatus.SceneStats_Init);

            m_CurRecipeItemData = GlobalData.GetRecipeItemData(GlobalData.m_CurRecipeItemID);

            // Contest has priority over task: a set BackToSceneID means this visit was opened from
            // another scene that expects the player to return.
            if (GlobalData.BackToSceneID != TallenorSceneID.None)
            {
                m_CurProductionStatus = ProductionStatus.Contest;

                // Swaps the back button art for the contest flow.
                m_BackBtnObj.sprite = m_FontBtnSpr;
            }
            else if (recordStateModel.isProcessingTask)
            {
                m_CurProductionStatus = ProductionStatus.Task;
                Debug.LogError("recordStateModel.guideIndex is : " + recordStateModel.guideIndex);

                // guideIndex 6 marks the tutorial step that sends the player here from the task
                // list.
                if (recordStateModel.guideIndex == 6)
                {
                    m_SecondEnterScene = true;
                    TallenorFlurry.LogEvent("FirstTimeFlow_29_Go_to_SmoothieMaker_from_Taks_list");
                }
            }

            // Contest and task flows begin directly in production, so the camera starts at the
            // pose for the recipe's first step area. The plain flow starts on the player and
            // customer. An area outside A–D leaves the camera where it is.
            if (m_CurProductionStatus != ProductionStatus.Normal)
            {
                switch (m_CurRecipeItemData.m_FirstStepArea)
                {
                    case FirstStepArea.StepArea_A:
                        TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.ProductionCameraInitPos_A;
                        TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.ProductionCameraInitRotation_A;
                        break;
                    case FirstStepArea.StepArea_B:
                        TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.ProductionCameraInitPos_B;
                        TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.ProductionCameraInitRotation_B;
                        break;
                    case FirstStepArea.StepArea_C:
                        TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.ProductionCameraInitPos_C;
                        TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.ProductionCameraInitRotation_C;
                        break;
                    case FirstStepArea.StepArea_D:
                        TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.ProductionCameraInitPos_D;
                        TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.ProductionCameraInitRotation_D;
                        break;
                }
            }
            else
            {
                TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.BakeryLookPlayerCameraPos;
                TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.BakeryLookPlayerCameraRotation;
            }

            // Cleared on every entry. ShowDecorationFinish sets it when a task is finished, and
            // PlayEnd reads it.
            GlobalData.m_TaskFinished = false;
        }

        /// <summary>
        /// Sets up and plays the cut from the main camera to m_SwitchCamera. The parameter list is
        /// built per effect type with randomised values, in the order that effect's DoTransition
        /// overload reads them. Nothing plays when CheckTransition rejects the effect.
        /// </summary>
        void ChangeTranstionEffect()
        {
            m_SwitchCamera.gameObject.SetActive(false);
            // The transition length comes from the inspector. ShowCustomer waits this long plus
            // 0.3 s before it moves the real camera.
            m_CameraTransition.Time = m_CameraSwitchTime;
            if (m_CameraTransition.CheckTransition(m_EffectType))
            {
                List<System.Object> parameters = new List<System.Object>();
                List<CameraTransitionEffects> effects = new List<CameraTransitionEffects>() { 
		                CameraTransitionEffects.Cube, 
		                CameraTransitionEffects.Fold, 
		                CameraTransitionEffects.Flip, 
		                CameraTransitionEffects.PageCurlAdvanced, 
		                CameraTransitionEffects.Radial, 
		                CameraTransitionEffects.SmoothCircle, 
		                CameraTransitionEffects.SmoothLine 		};

                // Only the configured m_EffectType gets parameters. Types without a case pass an
                // empty array.
                switch (m_EffectType)
                {
                    case CameraTransitionEffects.CrossZoom:
                        parameters.Add(UnityEngine.Random.Range(0.3f, 0.6f));
                        parameters.Add(20f);
                        break;
                    case CameraTransitionEffects.Cube:
                        parameters.Add(UnityEngine.Random.Range(0.5f, 0.9f));
                        parameters.Add(UnityEngine.Random.Range(0f, 0.8f));
                        parameters.Add(UnityEngine.Random.Range(0.2f, 0.6f));
                        parameters.Add(UnityEngine.Random.Range(0f, 4f));
                        break;
                    case CameraTransitionEffects.Doom:
                        // Integer Range excludes its upper bound, so this is 5 to 9. LinearBlur's
                        // samples below are 6 or 7, and RandomGrid's counts are 5 to 9.
                        parameters.Add(UnityEngine.Random.Range(5, 10));
                        parameters.Add(UnityEngine.Random.Range(1f, 5f));
                        parameters.Add(UnityEngine.Random.Range(0f, 0.25f));
                        parameters.Add(UnityEngine.Random.Range(0.5f, 3f));
                        break;
                    case CameraTransitionEffects.FadeToColor:
                        parameters.Add(UnityEngine.Random.Range(0.2f, 0.4f));
                        parameters.Add(NiceColor());
                        break;
                    case CameraTransitionEffects.FadeToGrayscale:
                        parameters.Add(UnityEngine.Random.Range(0.2f, 0.6f));
                        break;
                    case CameraTransitionEffects.Flash:
                        parameters.Add(UnityEngine.Random.Range(0.2f, 0.4f));
                        parameters.Add(UnityEngine.Random.Range(2f, 4f));
                        parameters.Add(UnityEngine.Random.Range(0.4f, 0.6f));
                        parameters.Add(UnityEngine.Random.Range(2f, 4f));
                        parameters.Add(NiceColor());
                        break;
                    case CameraTransitionEffects.Flip:
                        parameters.Add(UnityEngine.Random.value > 0.5f ? CameraTransitionFlip.Modes.HorizontalLeft : CameraTransitionFlip.Modes.VerticalUp);
                        break;
                    case CameraTransitionEffects.Fold:
                        parameters.Add(UnityEngine.Random.value > 0.5f ? CameraTransitionFold.Modes.HorizontalLeft : CameraTransitionFold.Modes.VerticalUp);
                        break;
                    case CameraTransitionEffects.Glitch:
                        parameters.Add(UnityEngine.Random.Range(0.3f, 0.6f));
                        break;
                    case CameraTransitionEffects.LinearBlur:
                        parameters.Add(UnityEngine.Random.Range(0.1f, 0.25f));
                        parameters.Add(UnityEngine.Random.Range(6, 8));
                        break;
                    case CameraTransitionEffects.Mosaic:
                        Vector2 m = Vector2.zero;
                        // Each axis is the floor of a value in [-2, 2), so it is -2, -1, 0 or 1.
                        // The loop redraws until at least one axis is non-zero. For example, (0,
                        // 0) is rejected and (-1, 0) is kept.
                        while (m == Vector2.zero)
                        {
                            m = new Vector2(Mathf.Floor(UnityEngine.Random.Range(-2f, 2f)), Mathf.Floor(UnityEngine.Random.Range(-2f, 2f)));
                        }
                        parameters.Add(m);
                        parameters.Add(UnityEngine.Random.value > 0.5f);
                        break;
                    case CameraTransitionEffects.PageCurl:
                        parameters.Add(UnityEngine.Random.Range(0f, 90f)); // angle
                        parameters.Add(UnityEngine.Random.Range(0.1f, 0.5f)); // radius
                        parameters.Add(true); // pinRight
                        break;
                    case CameraTransitionEffects.Pixelate:
                        parameters.Add(UnityEngine.Random.Range(5f, 100f));
                        break;
                    case CameraTransitionEffects.Radial:
                        parameters.Add(UnityEngine.Random.value > 0.5f);
                        break;
                    case CameraTransitionEffects.RandomGrid:
                        parameters.Add(UnityEngine.Random.Range(5, 10));
                        parameters.Add(UnityEngine.Random.Range(5, 10));
                        parameters.Add(UnityEngine.Random.Range(0.25f, 0.75f));
                        break;
                    case CameraTransitionEffects.SmoothCircle:
                        parameters.Add(UnityEngine.Random.value > 0.5f);
                        parameters.Add(UnityEngine.Random.Range(0.1f, 0.4f));
                        parameters.Add(Vector2.one * UnityEngine.Random.Range(0.4f, 0.6f));
                        break;
                    case CameraTransitionEffects.SmoothLine:
                        parameters.Add(UnityEngine.Random.Range(0f, 359.9f));
                        parameters.Add(UnityEngine.Random.Range(0.1f, 0.4f));
                        break;
                    case CameraTransitionEffects.Valentine:
                        parameters.Add(UnityEngine.Random.Range(10f, 50f));
                        parameters.Add(NiceColor());
                        break;
                    case CameraTransitionEffects.WarpWave:
                        parameters.Add(UnityEngine.Random.value > 0.5f ? CameraTransitionWarpWave.Modes.k90DegreeRotate : CameraTransitionWarpWave.Modes.kZoomRotateFade);
                        parameters.Add(UnityEngine.Random.Range(0.1f, 2f));
                        break;
                }
                m_CameraTransition.DoTransition(m_EffectType, TallenorMainController.MainCamera, m_SwitchCamera, m_CameraTransition.Time, parameters.ToArray());
            }
        }

        /// <summary>
        /// Random tint for colour-based transitions. A base colour is chosen first: red when the
        /// first draw exceeds 0.33, otherwise green or blue on a second draw. Each channel is then
        /// the average of a fresh random value and the base channel. For example, red with draws
        /// 0.4, 0.2, 0.6 gives (0.7, 0.1, 0.3), so the base channel never drops below 0.5.
        /// </summary>
        Color NiceColor()
        {
            Color col = (UnityEngine.Random.value > .33f) ? Color.red : (UnityEngine.Random.value > .5f) ? Color.green : Color.blue;
            return new Color((UnityEngine.Random.value + col.r) * .5f, (UnityEngine.Random.value + col.g) * .5f, (UnityEngine.Random.value + col.b) * .5f);
        }

        /// <summary>
        /// Runs once loading is over. It resets the per-visit rewarded-video bookkeeping, then
        /// starts InitRequest, which decides the first visible stage.
        /// </summary>
        protected override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            GlobalData.ShowRVCount = 0;
            GlobalData.ClearDecorationRvRelease();

            StartCoroutine(InitRequest());
        }

        /// <summary>
        /// Builds the request for this visit and starts the first stage. In the task flow the icons
        /// come from the saved task. The contest flow goes straight to production. In the plain
        /// flow it captures the customer's portrait, rolls random decoration requests, sets the
        /// reward and difficulty, and starts the customer-request stage.
        /// </summary>
        IEnumerator InitRequest()
        {
            Debug.LogError("m_CurProductionStatus is : " + m_CurProductionStatus);

            if (m_CurProductionStatus == ProductionStatus.Task)
            {
                GameTaskData curTaskData = recordStateModel.GetSelectTaskData;
                bakeryCommonData.m_PlayerIconPath = curTaskData.playerIcon;

                // decorationIcons, randomTaskDetailKeys and randomTaskDetailValues are read as
                // parallel lists indexed by the same i, so the other two must be at least as long
                // as decorationIcons.
                for (int i = 0; i < curTaskData.decorationIcons.Count; i++)
                {
                    CustomerRequestSubIcon subIcon = new CustomerRequestSubIcon(curTaskData.randomTaskDetailKeys[i], curTaskData.decorationIcons[i], curTaskData.randomTaskDetailValues[i]);
                    bakeryCommonData.m_RequestSubIcons.Add(subIcon);
                }

                m_CurRequestTaskView.Init();
                ChangeStatus(BakerySceneStatus.SceneStats_Production);
            }
            else if (m_CurProductionStatus == ProductionStatus.Contest)
            {
                ChangeStatus(BakerySceneStatus.SceneStats_Production);
            }
            else if (m_CurProductionStatus == ProductionStatus.Normal)
            {
                // The portrait camera pose depends on the customer type. The girl is shot a little
                // lower and with a mirrored yaw compared with the boy.
                Vector3 pCamPos = Vector3.zero;
                Vector3 pCamEulr = Vector3.zero;
                string pCustomName = string.Empty;

                if (bakeryCommonData.CurCustomType == CustomType.Custom_Girls)
                {
                    pCamPos = new Vector3(0f, 1.4f, 1.013f);
                    pCamEulr = new Vector3(0f, -180f, 0f);
                    pCustomName = "Custom_Girls";
                }
                else
                {
                    pCamPos = new Vector3(0f, 1.52f, 1.02f);
                    pCamEulr = new Vector3(0f, 180f, 0f);
                    pCustomName = "Custom_Boy";
                }

                // The capsule is what OnDrag later tests to decide that the food has reached the
                // customer.
                m_CustomeCollider = m_Customer.gameObject.AddComponent<CapsuleCollider>();
                m_CustomeCollider.radius = 0.2f;
                m_CustomeCollider.height = 3.6f;

                // The customer is held on the standby pose, and a frame passes before the portrait
                // is taken so the pose is applied.
                m_Customer.Animation.SetAutoSwithEnable(false);
                m_Customer.Animation.Play(bakeryCommonData.GetCustomStandyAni(bakeryCommonData.CurCustomType));
                yield return new WaitForEndOfFrame();

				// A temporary portrait tool renders the customer to a 240×240 image named after
				// the customer type. It is destroyed a frame later, and that name becomes the
				// request view's player icon.
				CommonTakeAvatarTool pAvatarTool = CommonTakeAvatarTool.CreateTakeAvatarTool();
                pAvatarTool.targetTrans = m_Customer.transform;
                pAvatarTool.textureName = pCustomName;
                pAvatarTool.camPos = pCamPos;
                pAvatarTool.camEulr = pCamEulr;
                pAvatarTool.avatarSize = new Vector2(240f, 240f);
				pAvatarTool.TakeAvatarImage();
                yield return new WaitForEndOfFrame();
                m_Customer.Animation.SetAutoSwithEnable(false);
                pAvatarTool.DestoryTakeAvatarTool();

                bakeryCommonData.m_PlayerIconPath = pCustomName;

                // Starts true and turns false only if a chosen request comes from a category whose
                // lock type is not RV. With no requests chosen it stays true, but the zero-icon
                // reward branch ignores it.
                bool isRVCategory = true;
                // No random requests on the first tutorial visit, or in store shop_1 while the
                // guide is still running, so those visits always fall to the 50-coin, difficulty-1
                // branch.
                if (!m_FirstEnterScene)
                {
                    if (!(GlobalData.m_CurBakeryStore == BakeryStore.shop_1 && !recordStateModel.isGuideOver))
                    {
                        List<GameRecipeDecorationCategory> recipeDecorationCategory = m_CurRecipeItemData.m_DecorationCategorys;

                        bool isAddSubIcon = false;

                        for (int i = 0; i < recipeDecorationCategory.Count; i++)
                        {
                            // Only frosting, 3D decoration and topper categories of cakes,
                            // cupcakes, doughs and cookies can become requests. Every other
                            // category is skipped.
                            if (recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Cake_Frosting &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Cake_Decoration3D &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Cake_Topper &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.CupCake_Frosting &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.CupCake_Decoration3D &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.CupCake_Topper &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Dough_Frosting &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Dough_Decoration3D &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Cookie_Frosting &&
                                recipeDecorationCategory[i].m_DecorationCategory != DecorationCategory.Cookie_Decoration3D)
                            {
                                continue;
                            }

                            // Each candidate category becomes a request only when
                            // CCTool.RandomBool comes up true, so the number of requests changes
                            // from visit to visit.
                            if (CCTool.RandomBool)
                            {
                                // Integer Range excludes the top, so the item index runs from 1 to
                                // m_CategoryItemCount − 1. The path is the category path plus a
                                // three-digit index, for example "_007".
                                int index = UnityEngine.Random.Range(1, recipeDecorationCategory[i].m_CategoryItemCount);
                                string path = string.Format("{0}_{1:D3}", recipeDecorationCategory[i].m_CategoryItemPath, index);

                                if (recipeDecorationCategory[i].m_DecorationCategory == DecorationCategory.CupCake_Frosting)
                                {
                                    // Cupcake frosting items sit in groups of six, so the flat
                                    // index is split into group and slot. Index 8 gives (8−1)/6+1
                                    // = 2 and (8−1)%6+1 = 2, that is "_002_002"; index 6 gives
                                    // "_001_006".
                                    path = string.Format("{0}_{1:D3}_{2:D3}", recipeDecorationCategory[i].m_CategoryItemPath, (index - 1) / 6 + 1, (index - 1) % 6 + 1);
                                }

                                CustomerRequestSubIcon subIcon = new CustomerRequestSubIcon(recipeDecorationCategory[i].m_DecorationCategory, path, index);
                                bakeryCommonData.m_RequestSubIcons.Add(subIcon);

                                if (recipeDecorationCategory[i].m_LockType != TallenorLockType.RV)
                                {
                                    isRVCategory = false;
                                }
                            }
                        }
                    }
                }

                // Reward and difficulty follow the request count. 3 requests give 250 coins and
                // difficulty 5. 2 give 250/5 if all came from RV-locked categories, otherwise
                // 150/4. 1 gives 100/3 or 75/2 by the same test. Any other count, zero included,
                // gives 50/1. SetCompleteStaus adds this bonus only when every request is met.
                if (bakeryCommonData.m_RequestSubIcons.Count == 3)
                {
                    bakeryCommonData.CompleteAddCoins = 250;
                    bakeryCommonData.m_CurDifficulty = 5;
                }
                else if (bakeryCommonData.m_RequestSubIcons.Count == 2)
                {
                    if (isRVCategory)
                    {
                        bakeryCommonData.CompleteAddCoins = 250;
                        bakeryCommonData.m_CurDifficulty = 5;
                    }
                    else
                    {
                        bakeryCommonData.CompleteAddCoins = 150;
                        bakeryCommonData.m_CurDifficulty = 4;
                    }
                }
                else if (bakeryCommonData.m_RequestSubIcons.Count == 1)
                {
                    if (isRVCategory)
                    {
                        bakeryCommonData.CompleteAddCoins = 100;
                        bakeryCommonData.m_CurDifficulty = 3;
                    }
                    else
                    {
                        bakeryCommonData.CompleteAddCoins = 75;
                        bakeryCommonData.m_CurDifficulty = 2;
                    }
                }
                else
                {
                    bakeryCommonData.CompleteAddCoins = 50;
                    bakeryCommonData.m_CurDifficulty = 1;
                }

                m_CurRequestTaskView.Init();
                ChangeStatus(BakerySceneStatus.SceneStats_CustomerRequests);
            }    

            // Two frames pass before the decoration UI is hidden; InitDecoration shows it again
            // later.
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            cakeDecorationUIControl.gameObject.SetActive(false);
        }

        /// <summary>
        /// Places the player in the request pose at 0.7 scale and hides it in the contest and task
        /// flows. In the plain flow it creates the customer with a random skin index from 0 to 7.
        /// The customer is a girl on the first visit or when CCRandom.Bool is true, otherwise a
        /// boy, and each type has its own animator, scale and positions.
        /// </summary>
        protected override void initCharacter()
        {
            base.initCharacter();

            m_CurRole.gameObject.SetActive(true);
            m_CurRole.Animation.SetAnimationData(new GameBakeryPlayerAnimationData());
            m_CurRole.Animation.SetAnimatorController("Bakery_Player_animator");
            m_CurRole.Animation.SetAutoSwithEnable(true);
            m_CurRole.Animation.SwitchAnimation();
            m_CurRole.transform.localPosition = GameBakeryCommonData.PlayerInitRequestPos;
            m_CurRole.transform.localEulerAngles = GameBakeryCommonData.PlayerInitRequestRotation;
            m_CurRole.transform.localScale = Vector3.one * 0.7f;

            if(GlobalData.BackToSceneID != TallenorSceneID.None || recordStateModel.isProcessingTask)
            {
                m_CurRole.gameObject.SetActive(false);
            }

            if (m_CurProductionStatus == ProductionStatus.Normal)
            {
                int pSkinColorIndex = UnityEngine.Random.Range(0, 8);
                if (CCRandom.Bool || m_FirstEnterScene)
                {
                    m_CustomerInitPos = GameBakeryCommonData.GirlsCustomInitRequestPos;
                    m_CustomerRequestPos = GameBakeryCommonData.GirlsCustomRequestPos;
                    bakeryCommonData.CurCustomType = CustomType.Custom_Girls;
                    m_Customer = GlobalData.CreateRandomGirlCustomer("Customer", pSkinColorIndex);
                    m_Customer.Animation.SetAnimationData(new GameBakeryCustomGirlsAnimationData());
                    m_Customer.Animation.SetAnimatorController("Bakery_Custom_Girls_animator");
                    m_Customer.Animation.SetAutoSwithEnable(false);
                    m_Customer.Animation.Play(bakeryCommonData.GetCustomStandyAni(bakeryCommonData.CurCustomType));
                    m_Customer.transform.localScale = Vector3.one * 0.8f;
                }
                else
                {
                    m_CustomerInitPos = GameBakeryCommonData.BoyCustomInitRequestPos;
                    m_CustomerRequestPos = GameBakeryCommonData.BoyCustomRequestPos;
                    bakeryCommonData.CurCustomType = CustomType.Custom_Boy;
                    m_Customer = GlobalData.CreateRandomBoyCustomer("Customer", pSkinColorIndex);
                    m_Customer.Animation.SetAnimationData(new GameBakeryCustomBoyAnimationData());
                    m_Customer.Animation.SetAnimatorController("Bakery_Custom_Boy_animator");
                    m_Customer.Animation.SetAutoSwithEnable(false);
                    m_Customer.Animation.Play(bakeryCommonData.GetCustomStandyAni(bakeryCommonData.CurCustomType));
                    m_Customer.transform.localScale = Vector3.one * 0.75f;
                }

                // On the first visit the customer starts at the entry point so ShowCustomer can
                // walk it in. On other visits it already stands at the counter.
                if (m_FirstEnterScene)
                {
                    m_Customer.transform.localPosition = m_CustomerInitPos;
                    m_Customer.transform.localEulerAngles = GameBakeryCommonData.CustomInitRequestRotation;
                }
                else
                {
                    m_Customer.transform.localPosition = m_CustomerRequestPos;
                    m_Customer.transform.localEulerAngles = GameBakeryCommonData.CustomRequestRotation;
                }
            }
        }

        /// <summary>
        /// Runs when leaving the scene. It first keeps the vote food if a contest return was
        /// requested. An unfinished task is dropped from progress. Quitting during production is
        /// logged with the step reached, and only then does the base shutdown run.
        /// </summary>
        protected override void PlayEnd()
        {
            if (m_SaveVoteFood)
            {
                SaveVoteFood();
            }

            // m_TaskFinished is set only by ShowDecorationFinish, so any other way out of a task
            // visit clears isProcessingTask.
            if (!GlobalData.m_TaskFinished)
            {
                recordStateModel.isProcessingTask = false;
            }

            tallenorDialogManager.InitDialogUIs();

            if (m_CurBakerySceneStatus == BakerySceneStatus.SceneStats_Production)
            {
                Dictionary<string, object> tDic = new Dictionary<string, object>();
                tDic.Add(GlobalData.m_CurBakeryStore.ToString(), string.Format("{0}_{1}", GlobalData.m_CurRecipeItemID.ToString(), cakeStepControl.m_CurStep.ToString()));
                tDic.Add("Coins_Balance", GameFlurry.Instance.GetCoinBalanceValue);
                tDic.Add("XP_Balance", GameFlurry.Instance.GetExpBalanceValue);
                TallenorFlurry.LogEvent("Quit_Preparation", tDic);
            }

            base.PlayEnd();
        }

        /// <summary>
        /// Hands the decorated recipe object to GlobalData.VoteFood and keeps it alive through the
        /// next scene load. It is unparented first because Unity's DontDestroyOnLoad only applies
        /// to root objects. With no recipe object nothing is stored.
        /// </summary>
        private void SaveVoteFood()
        {
            if (cakeDecorationControl.m_RecipeObject != null)
            {
                GlobalData.VoteFood = cakeDecorationControl.m_RecipeObject;
                GlobalData.VoteFood.transform.SetParent(null);
                DontDestroyOnLoad(GlobalData.VoteFood);
            }
        }

        /// <summary>
        /// Records the stage and runs its entry routine. Production is a coroutine because it may
        /// wait on a dialog. Stages without a case, such as Init, only record the status.
        /// </summary>
        void ChangeStatus(BakerySceneStatus sceneStatus)
        {
            m_CurBakerySceneStatus = sceneStatus;
            switch (m_CurBakerySceneStatus)
            {
                case BakerySceneStatus.SceneStats_CustomerRequests:
                    InitCustomerRequests();
                    break;
                case BakerySceneStatus.SceneStats_Production:
                    StartCoroutine(InitProduction());
                    break;
                case BakerySceneStatus.SceneStats_Decoration:
                    InitDecoration();
                    break;
                case BakerySceneStatus.SceneStats_Finish:
                    InitFinished();
                    break;
            }
        }
        
        /// <summary>
        /// The decoration control gets the first chance to consume Back, for example to leave one
        /// of its own sub-views. Only if it declines does Back leave the scene, to the contest
        /// scene when one is set, otherwise through the base handler.
        /// </summary>
        protected override void OnBackButtonClick()
        {
            if (cakeDecorationControl.OnBackButtonClick())
            {
                return;
            }

            if(GlobalData.BackToSceneID != TallenorSceneID.None)
            {
                GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
                TallenorMainController.EnterScene(GlobalData.BackToSceneID);
            }
            else
            {
                GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
                base.OnBackButtonClick();
            }
        }

        /// <summary>
        /// In the contest flow the common Back button returns straight to BackToSceneID without
        /// calling the base handler. All other buttons, and Back outside a contest, go through the
        /// base handler, and Back is first tagged for analytics as an exit to another scene.
        /// </summary>
        protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonID)
        {
            if (GlobalData.BackToSceneID != TallenorSceneID.None && buttonID == TallenorUIButtonID.Common_Back)
            {
                GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
                TallenorMainController.EnterScene(GlobalData.BackToSceneID);
            }
            else
            {
                if (buttonID == TallenorUIButtonID.Common_Back)
                {
                    GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
                }
                base.OnButtonClickWithButtonId(button, buttonID);
            }
        }

        /// <summary>
        /// Handles buttons by name after the base handler has run. Decoration navigation and photo
        /// buttons are passed to the decoration controls, while the others set flags or change
        /// stage.
        /// </summary>
        protected override void OnButtonClickWithButtonName(TallenorUINormalButton button, string pButtonName)
        {
            base.OnButtonClickWithButtonName(button, pButtonName);
            switch (pButtonName)
            {
                case "PreBtn":
                    cakeDecorationUIControl.ClickPreButton();
                    break;
                case "NextBtn":
                    // On the final decoration category, Next ends decoration. It hides the guide
                    // finger and category bar, detaches decoration input and closes the request
                    // view before the finish sequence starts. Otherwise it just moves to the next
                    // category.
                    if (cakeDecorationUIControl.CheckCompleteButton())
                    {
                        Guide.HideFinger();
                        cakeDecorationUIControl.ShowOrHideDecorationCategory(false);
                        cakeDecorationControl.RemoveEventListeners();
                        m_CurRequestTaskView.EndDecoration();
                        StartCoroutine(ShowDecorationFinish());
                    }
                    else
                    {
                        cakeDecorationUIControl.ClickNextButton();
                    }
                    break;
                case "Photo_Back":
                    cakeDecorationControl.ClickPhotoBackButton();
                    break;
                case "Photo_Camera":
                    cakeDecorationControl.ClickPhotoCameraButton();
                    break;
                case "Photo_SwitchCamera":
                    cakeDecorationControl.ClickPhotoSwitchCamera();
                    break;
                case "CustomBubble":
                    // The click counts only when the bubble view allows it. ShowCustomer reads the
                    // flag while it waits.
                    if (m_CustomerBubbleView.m_IsCanClick)
                    {
                        m_IsClickBubble = true;
                    }
                    break;
				// Leaves the visit. A contest visit returns to its source scene and keeps the food
				// for voting, any other visit goes to the map.
				case "EndScene":
						GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Done_Click;
	                if (GlobalData.BackToSceneID != TallenorSceneID.None)
	                {
	                    m_SaveVoteFood = true;
	                    TallenorMainController.EnterScene(GlobalData.BackToSceneID);
	                }
	                else
	                {
						TallenorMainController.EnterScene(TallenorSceneID.Map);
					}
                    break;
                case "ClickFood":
                    m_ClickFood = true;
                    break;
                // Skipping is accepted only during production. It jumps to the same finish
                // sequence that normal completion uses.
                case "Skip":
                    if (m_CurBakerySceneStatus == BakerySceneStatus.SceneStats_Production)
                    {
                        StartDecoration();
                    }
                    break;
			default:
				break;
            }
        }

        /// <summary>
        /// Closing the double-coins offer continues the payment flow: either a second payout or
        /// straight to the hand-over.
        /// </summary>
        protected override void OnPopupClose(string key)
        {
            base.OnPopupClose(key);
            if (key == "DoubleCoinsPopup")
            {
                ProcessDoubleCoins();
            }
        }

        /// <summary>
        /// Customer Request
        /// </summary>
        private void InitCustomerRequests()
        {
            // Puts the camera, customer and player into their request poses before the intro
            // coroutine runs, whatever the scene showed before.
            TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.BakeryLookPlayerCameraPos;
            TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.BakeryLookPlayerCameraRotation;

            if (m_FirstEnterScene)
            {
                m_Customer.transform.localPosition = m_CustomerInitPos;
                m_Customer.transform.localEulerAngles = GameBakeryCommonData.CustomInitRequestRotation;
            }
            else
            {
                m_Customer.transform.localPosition = m_CustomerRequestPos;
                m_Customer.transform.localEulerAngles = GameBakeryCommonData.CustomRequestRotation;
            }

            m_CurRole.gameObject.SetActive(true);
            m_CurRole.transform.localPosition = GameBakeryCommonData.PlayerInitRequestPos;
            m_CurRole.transform.localEulerAngles = GameBakeryCommonData.PlayerInitRequestRotation;

            StartCoroutine(ShowCustomer());
        }

        /// <summary>
        /// Intro for the plain flow, taking a few seconds. The player walks toward the counter
        /// while the camera swings to the customer, who shows a request bubble. After a fixed wait
        /// the view cuts with the transition effect to the first production area, and production
        /// starts.
        /// </summary>
        IEnumerator ShowCustomer()
        {
            yield return new WaitForSeconds(0.5f);

            m_CurRole.Animation.SetCrossEnable(true);
            m_CurRole.Animation.SetAutoSwithEnable(false);

            float cameraMoveTime = 2f;
            m_CurRole.Animation.Play(gameAnimatorData.CA_Common_PlayerStandby);
            // First visit only: the camera eases onto the player for 1 s, the player cheers, and a
            // tutorial line closes itself after its 3 s closeTime before the walk begins.
            if (m_FirstEnterScene)
            {
                m_Customer.transform.localPosition = m_CustomerInitPos;
                m_Customer.transform.localEulerAngles = GameBakeryCommonData.CustomInitRequestRotation;
                
                LeanTween.move(TallenorMainController.MainCamera.gameObject, GameBakeryCommonData.BakeryLookPlayerCameraPos, 1f);
                
                LeanTween.rotate(TallenorMainController.MainCamera.gameObject, GameBakeryCommonData.BakeryLookPlayerCameraRotation, 1f);
                
                yield return new WaitForSeconds(1f);
                
                m_CurRole.Animation.PlayList(new List<CCAnimationData>() {gameAnimatorData.CA_Bakery_PlayerHappy, gameAnimatorData.CA_Common_PlayerStandby});

                TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, true);
                pTailDialog.transform.localPosition = new Vector3(37f, 80f, 0f);
                pTailDialog.showTip = true;
                pTailDialog.bgRectTrans.SetWidth(460f);
                pTailDialog.contentText.GetComponent<RectTransform>().SetWidth(360f);
                pTailDialog.contentText.transform.localPosition = new Vector3(51f, -14f, 0f);
                pTailDialog.handTip.transform.localPosition = new Vector3(354f, -68f, 0f);
                pTailDialog.closeTime = 3f;

                pTailDialog.SetTextContent(GameLocalization.Get("txt_tutorial_1_3_player"));
                yield return StartCoroutine(pTailDialog.ShowAutioCloseDialog());

                pTailDialog.DestoryUis();
                yield return new WaitForSeconds(0.1f);
            }

            m_CurRole.Animation.Play(gameAnimatorData.CA_Bakery_PlayerWalk);

            m_CurRole.Animation.SetCrossEnable(false);

            // The player turns for 0.5 s and only then moves for 1 s, while the camera's 2 s move
            // to the customer runs at the same time.
            LeanTween.rotate(m_CurRole.gameObject, GameBakeryCommonData.PlayerRequestRotation, 0.5f).setOnComplete(() =>
            {
                LeanTween.move(m_CurRole.gameObject, GameBakeryCommonData.PlayerRequestPos, 1f);
            });
            
            LeanTween.move(TallenorMainController.MainCamera.gameObject, GameBakeryCommonData.BakeryCustomerCameraPos, cameraMoveTime);         
            LeanTween.rotate(TallenorMainController.MainCamera.gameObject, GameBakeryCommonData.BakeryCustomerCameraRotation, cameraMoveTime);

            // On the first visit the customer walks in over cameraMoveTime + 1 = 3 s. The extra 1
            // s wait plus the 2 s below matches that, so the walk ends before the dialogue pose.
            if (m_FirstEnterScene)
            {
                LeanTween.move(m_Customer.gameObject, m_CustomerRequestPos, cameraMoveTime + 1);

                m_Customer.Animation.SetAutoSwithEnable(false);
                m_Customer.Animation.PlayList(bakeryCommonData.GetCustomWalkAni(bakeryCommonData.CurCustomType));
                yield return new WaitForSeconds(1f);
            }

            yield return new WaitForSeconds(cameraMoveTime);

            m_CurRole.Animation.Play(gameAnimatorData.CA_Common_PlayerStandby);

            m_CurRole.gameObject.SetActive(false);

            m_Customer.Animation.Play(bakeryCommonData.GetCustomDilogAni(bakeryCommonData.CurCustomType));

            m_IsClickBubble = false;
            m_CustomerBubbleView.initIcon();
            m_CustomerBubbleView.showBubble(false);

            // The bubble stays at least 3 s, then up to 2 s more unless the player taps it. That
            // is at most about 5 s before it hides.
            yield return new WaitForSeconds(3f);

            float startTime = Time.time;

            while (!m_IsClickBubble && (startTime + 2f) > Time.time)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return StartCoroutine(m_CustomerBubbleView.Hide());


            // The switch camera takes the first-step pose, the transition blends to it, and
            // afterwards the main camera is moved to that same pose and reactivated so play
            // continues on the main camera.
            List<Vector3> switchCameraPos = GetFirstStepCameraPos();
            m_SwitchCamera.transform.position = switchCameraPos[0];
            m_SwitchCamera.transform.eulerAngles = switchCameraPos[1];
            Camera fromCamera = TallenorMainController.MainCamera;

            ChangeTranstionEffect();
            yield return new WaitForSeconds(m_CameraSwitchTime + 0.3f);

            fromCamera.transform.position = switchCameraPos[0];
            fromCamera.transform.eulerAngles = switchCameraPos[1];
            fromCamera.gameObject.SetActive(true);
            m_SwitchCamera.gameObject.SetActive(false);

            ChangeStatus(BakerySceneStatus.SceneStats_Production);
        }

        /// <summary>
        /// Returns the first production area's camera pose as [position, euler angles]. For any
        /// m_FirstStepArea other than A–D the list is empty, and ShowCustomer reads elements 0 and
        /// 1 directly.
        /// </summary>
        List<Vector3> GetFirstStepCameraPos()
        {
            List<Vector3> switchCameraPos = new List<Vector3>();
            switch (m_CurRecipeItemData.m_FirstStepArea)
            {
                case FirstStepArea.StepArea_A:
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitPos_A);
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitRotation_A);
                    break;
                case FirstStepArea.StepArea_B:
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitPos_B);
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitRotation_B);
                    break;
                case FirstStepArea.StepArea_C:
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitPos_C);
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitRotation_C);
                    break;
                case FirstStepArea.StepArea_D:
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitPos_D);
                    switchCameraPos.Add(GameBakeryCommonData.ProductionCameraInitRotation_D);
                    break;
            }

            return switchCameraPos;
        }

        /// <summary>
        /// Food Production
        /// </summary>
        IEnumerator InitProduction()
        {
            // In the task flow the request view is shown first. On the tutorial's second visit a
            // story dialog plays, with the player slid in from the right, before the step control
            // starts.
            if (m_CurProductionStatus == ProductionStatus.Task)
            {
                m_CurRequestTaskView.Show(true, m_SecondEnterScene);

                if (m_SecondEnterScene)
                {
                    ShowPlayerForDialog(false);
                    yield return new WaitForSeconds(0.3f);

                    TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, false);
                    pTailDialog.transform.localPosition = new Vector3(360f, -170f, 0f);
                    pTailDialog.showTip = true;

                    pTailDialog.SetTextContent(GameLocalization.Get("txt_story_2_6_player"));
                    yield return StartCoroutine(pTailDialog.ShowAutioCloseDialog());

                    HidePlayerForDialog(false);
                    pTailDialog.DestoryUis();

                    m_BubbleTipObj.SetActive(false);
                }
            }

            // Starts the production steps. Production then ends through StartDecoration, which the
            // Skip button also calls.
            cakeStepControl.Init();
        }

        /// <summary>
        /// Public entry that ends production and runs the finish sequence leading to decoration.
        /// </summary>
        public void StartDecoration()
        {
            StartCoroutine(ShowProductionFinish());
        }

        /// <summary>
        /// Clears the production plane, shows the player clapping at the finish spot, and prepares
        /// the decoration control. The camera moves in two 0.8 s legs; the second leg has only 0.5
        /// s before the fireworks start. The player then walks off over 3 s and is hidden at the
        /// end, while decoration starts after just 1 s.
        /// </summary>
        IEnumerator ShowProductionFinish()
        {
            cakeStepControl.DestoryPlane();
            if (m_SecondEnterScene)
            {
            	TallenorFlurry.LogEvent("FirstTimeFlow_30_SmothieMaker_Preparation_completed");
            }

            m_CurRole.gameObject.SetActive(true);
            m_CurRole.transform.localPosition = GameBakeryCommonData.ProductionFinishPlayerPos;
            m_CurRole.transform.localEulerAngles = GameBakeryCommonData.ProductionFinishPlayerRotation;
            m_CurRole.Animation.Play(gameAnimatorData.CA_Common_PlayerStandby);

            cakeDecorationControl.Init();

            LeanTween.move(TallenorMainController.MainCamera.gameObject, new Vector3(-0.03f, 1.35f, 0.02f), 0.8f);
            LeanTween.rotate(TallenorMainController.MainCamera.gameObject, new Vector3(12f, -180f, 0f), 0.8f);

            yield return new WaitForSeconds(0.8f);

            LeanTween.move(TallenorMainController.MainCamera.gameObject, GameBakeryCommonData.ProductionFinishCameraPos, 0.8f);
            LeanTween.rotate(TallenorMainController.MainCamera.gameObject, GameBakeryCommonData.ProductionFinishCameraRotation, 0.8f);
            yield return new WaitForSeconds(0.5f);

            m_ProductionFinishEffect.Play();
            TallenorAudio.PlaySound(TallenorAudioID.Gift_Fireworks);

            // First visit: a tutorial line plays while the player claps. Otherwise the clap
            // animation is waited on directly.
            if (m_FirstEnterScene)
            {
                m_CurRole.Animation.Play(gameAnimatorData.CA_Bakery_PlayerClap);

                TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, false);
                pTailDialog.transform.localPosition = new Vector3(280f, 80f, 0f);
                pTailDialog.showTip = true;

                pTailDialog.SetTextContent(GameLocalization.Get("txt_tutorial_1_6_player"));
                yield return StartCoroutine(pTailDialog.ShowAutioCloseDialog());

                pTailDialog.DestoryUis();
            }
            else
            {
                yield return m_CurRole.Animation.StartPlay(gameAnimatorData.CA_Bakery_PlayerClap);
            }

            m_ProductionFinishEffect.Stop();

            m_CurRole.Animation.Play(gameAnimatorData.CA_Bakery_PlayerWalk);
            LeanTween.rotate(m_CurRole.gameObject, new Vector3(0f, -30f, 0f), 0.3f);
            yield return new WaitForSeconds(0.2f);
            LeanTween.moveLocal(m_CurRole.gameObject, new Vector3(-1.7f, 0f, 0.5f), 3f).setOnComplete(() =>
            {
                m_CurRole.gameObject.SetActive(false);
            });

            yield return new WaitForSeconds(1f);
            ChangeStatus(BakerySceneStatus.SceneStats_Decoration);
        }

        /// <summary>
        /// Decroation
        /// </summary>
        private void InitDecoration()
        {          
            cakeDecorationUIControl.gameObject.SetActive(true);
            cakeDecorationControl.AddEventListeners();
            cakeDecorationUIControl.Init(m_CurRecipeItemData);

            if (recordStateModel.guideIndex == 0)
            {
                TallenorFlurry.LogEvent("FirstTimeFlow_13_CakeDecoration_Start");
            }

            if (m_CurProductionStatus != ProductionStatus.Contest && !m_FirstEnterScene)
            {
                m_CurRequestTaskView.Show(false, m_SecondEnterScene);
            }

			StartSceneDecorationDuration ();
        }

        /// <summary>
        /// Shows off the finished food with a recipe-specific camera animation, then settles
        /// rewards and the outcome. Contest and task visits leave the scene here. The plain flow
        /// goes on to the finish stage with payment.
        /// </summary>
        IEnumerator ShowDecorationFinish()
        {
            // Only these seven recipe types load a camera rig, and the Find calls below need
            // m_DecorationCameraAni to be set.
            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_CupCake:
                case RecipeType.RecipeType_Juice:
                case RecipeType.RecipeType_Donuts:
                case RecipeType.RecipeType_Cookie:
                    m_DecorationCameraAni = TallenorLoad.Instantiate("camera@doughnut_cookie", m_SceneCameraParent, TallenorLoad.TransStayOption.Non).GetComponent<Animation>();
                    break;
                case RecipeType.RecipeType_BirthdayCake:
                    m_DecorationCameraAni = TallenorLoad.Instantiate("camera@birthday", m_SceneCameraParent, TallenorLoad.TransStayOption.Non).GetComponent<Animation>();
                    break;
                case RecipeType.RecipeType_WeddingCake:
                case RecipeType.RecipeType_PrincessCake:
                    m_DecorationCameraAni = TallenorLoad.Instantiate("camera@wedding_princess", m_SceneCameraParent, TallenorLoad.TransStayOption.Non).GetComponent<Animation>();
                    break;
            }

            Transform tPosObj = m_DecorationCameraAni.transform.Find("Camera001");
            Transform tTargetObj = m_DecorationCameraAni.transform.Find("Camera001.Target");

            LeanTween.move(TallenorMainController.MainCamera.gameObject, tPosObj.position, 0.5f);

            // Converts the rig camera's local angles into the main camera's rotation by flipping
            // pitch and mirroring yaw around 180°. For example, local (10, 30, 0) becomes (−10,
            // 150, 0).
            LeanTween.rotate(TallenorMainController.MainCamera.gameObject, new Vector3(-tPosObj.localEulerAngles.x, 180f - tPosObj.localEulerAngles.y, tPosObj.localEulerAngles.z), 0.5f);

            // Waits just under the 0.5 s tweens so the rig animation takes over almost exactly
            // when they end.
            yield return new WaitForSeconds(0.495f);

            m_DecorationCameraAni.Play();
            m_ProductionFinishEffect.Play();
            TallenorAudio.PlaySound(TallenorAudioID.Gift_Fireworks);

            float tStartTime = UnityEngine.Time.time;

            // For the length of the rig clip, the main camera copies the animated rig camera's
            // position every frame and looks at its target node.
            while (tStartTime + m_DecorationCameraAni.clip.length > UnityEngine.Time.time)
            {
                Camera.main.transform.position = tPosObj.position;
                Camera.main.transform.LookAt(tTargetObj.position);
                yield return new WaitForEndOfFrame();
            }

            m_ProductionFinishEffect.Stop();

            if (recordStateModel.guideIndex == 0)
            {
                TallenorFlurry.LogEvent("FirstTimeFlow_14_CakeDecoration_Completed");
            }

            if (m_SecondEnterScene)
            {
            	TallenorFlurry.LogEvent("FirstTimeFlow_31_SmothieMaker_Decoration_completed");
            }

			EndSceneDecorationDuration ();

            // Rewards are computed before completion is checked, because SetCompleteStaus adds the
            // completion bonus on top of MakerFoodCoins and MakerFoodXP.
            SetCoinAndXP();

            SetCompleteStaus();

            // Contest: save the food for voting and return to the source scene. Task: flag the
            // task finished so PlayEnd keeps it, then go to the map. Both count one more completed
            // cake. The plain flow instead moves to the finish stage.
            if (GlobalData.BackToSceneID != TallenorSceneID.None || recordStateModel.isProcessingTask)
            {
                GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Done_Click;
                if (GlobalData.BackToSceneID != TallenorSceneID.None)
                {
                    m_SaveVoteFood = true;
                    GlobalData.curCakeCompleteCount++;
                    TallenorMainController.EnterScene(GlobalData.BackToSceneID);
                }
                else
                {
                    GlobalData.m_TaskFinished = true;
                    GlobalData.curCakeCompleteCount++;
                    TallenorMainController.EnterScene(TallenorSceneID.Map);
                }
            }
            else
            {
                ChangeStatus(BakerySceneStatus.SceneStats_Finish);
            }
        }

        /// <summary>
        /// Builds the food for payment. A new container at half scale takes the decorated object,
        /// its colliders are removed, and a random box or tray is added. Each recipe type then gets
        /// its own scale and offsets. The customer and camera move to the finish poses, the player
        /// is hidden by zero scale, and the payment coroutine starts.
        /// </summary>
        private void InitFinished()
        {
            m_Food = new GameObject();
            m_Food.name = "Custom_Food";
            m_Food.transform.localPosition = Vector3.zero;
            m_Food.transform.localScale = Vector3.one * 0.5f;
            cakeDecorationControl.m_RecipeObject.transform.parent = m_Food.transform;

            // Colliders are collected before the box is added, so only the recipe object's
            // colliders are destroyed. Any collider the box brings stays and can serve as the drag
            // target.
            Collider[] colliders = m_Food.GetComponentsInChildren<Collider>();
            
            foreach(Collider collider in colliders)
            {
            	Destroy(collider);
            }

            GameObject pFoodBox = TallenorLoad.Instantiate(GetFoodBoxName(), m_Food.transform, TallenorLoad.TransStayOption.Local);
            pFoodBox.transform.localPosition = Vector3.zero;

            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_Juice:
                    pFoodBox.transform.localScale = Vector3.one * 0.8f;
                    break;
                case RecipeType.RecipeType_Cookie:
                    pFoodBox.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                    break;
            }

            cakeDecorationControl.m_RecipeObject.transform.localPosition = Vector3.zero;
            cakeDecorationControl.m_RecipeObject.transform.localScale = Vector3.one;
            cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = Vector3.zero;

            m_Customer.transform.position = GameBakeryCommonData.BakeryFinishCustomerPos;
            m_Customer.transform.eulerAngles = GameBakeryCommonData.BakeryFinishCustomerRotation;

            m_Customer.Animation.SetAutoSwithEnable(true);

            m_CurRole.transform.localScale = Vector3.zero;

            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_WeddingCake:
                case RecipeType.RecipeType_PrincessCake:
                    m_Food.transform.localScale = Vector3.one * 0.5f;
                    cakeDecorationControl.m_RecipeObject.transform.localPosition = Vector3.zero;
                    cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = Vector3.zero;
                    break;
                case RecipeType.RecipeType_BirthdayCake:
                    m_Food.transform.localScale = Vector3.one * 0.5f;
                    cakeDecorationControl.m_RecipeObject.transform.localPosition = Vector3.zero;
                    cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = Vector3.zero;
                    cakeDecorationControl.Cake3DContorl.gameObject.SetActive(false);
                    break;
                case RecipeType.RecipeType_Juice:
                    m_Food.transform.localScale = Vector3.one;
                    cakeDecorationControl.m_RecipeObject.transform.localPosition = new Vector3(0f, 0.01f, 0f);
                    cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
                    break;
                case RecipeType.RecipeType_Donuts:
                    m_Food.transform.localScale = Vector3.one;
                    cakeDecorationControl.m_RecipeObject.transform.localPosition = new Vector3(0f, 0.01f, 0f);
                    cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
                    break;
                case RecipeType.RecipeType_CupCake:
                    m_Food.transform.localScale = Vector3.one;
                    cakeDecorationControl.m_RecipeObject.transform.localPosition = new Vector3(0f, 0.01f, 0f);
                    cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
                    m_Food.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                    break;
                case RecipeType.RecipeType_Cookie:
                    cakeDecorationControl.m_RecipeObject.transform.localPosition = new Vector3(0f, 0.024f, 0f);
                    cakeDecorationControl.m_RecipeObject.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                    GameFoodCookieControl pCookieControl = cakeDecorationControl.m_RecipeObject.GetComponent<GameFoodCookieControl>();

                    // Spreads the cookie pieces in a row, tilted 45°: i = 0, 1, 2 give x = 0.1,
                    // 0.06, 0.02.
                    for (int i = 0; i < pCookieControl.m_CookieCollider.Length; ++i)
                    {
                        pCookieControl.m_CookieCollider[i].transform.localPosition = new Vector3(0.1f - i * 0.04f, 0f, 0f);
                        pCookieControl.m_CookieCollider[i].transform.localEulerAngles = new Vector3(0f, 0f, -45f);
                    }

                    m_Food.transform.localScale = Vector3.one;
                    break;
            }

            m_Food.transform.localPosition = GameBakeryCommonData.BakeryFinishFoodStartPos;

            TallenorMainController.MainCamera.transform.position = GameBakeryCommonData.BakeryFinishedCameraPos;
            TallenorMainController.MainCamera.transform.eulerAngles = GameBakeryCommonData.BakeryFinishedCameraRotation;

            StartCoroutine(ShowPayment());
        }

        /// <summary>
        /// Payment scene. The food slides to the customer, the finish bubble shows whether the
        /// requests were met, and the customer reacts. During its payment animation the coins and
        /// XP are granted and a six-piece coin effect flies from its hand. Play then moves to the
        /// double-coins offer, or straight to the food hand-over.
        /// </summary>
        private IEnumerator ShowPayment()
        {
            m_Customer.Animation.SetCrossEnable(true);
            m_Customer.Animation.SetAutoSwithEnable(false);
            m_Customer.Animation.Play(bakeryCommonData.GetCustomStandyAni(bakeryCommonData.CurCustomType));

            // The princess cake uses its own end spot; every other recipe uses the shared end
            // position.
            if (m_CurRecipeItemData.m_RecipeType == RecipeType.RecipeType_PrincessCake)
            {
                LeanTween.move(m_Food, new Vector3(-2.6f, 0.64f, -0.542f), 0.5f);
            }
            else
            {
                LeanTween.move(m_Food, GameBakeryCommonData.BakeryFinishFoodEndPos, 0.5f);
            }
            yield return new WaitForSeconds(0.5f);

            m_Customer.Animation.SetAutoSwithEnable(true);

            if (m_FirstEnterScene)
            {
                m_Customer.Animation.PlayList(new List<CCAnimationData>() { bakeryCommonData.GetCustomHappyAni(bakeryCommonData.CurCustomType), bakeryCommonData.GetCustomStandyAni(bakeryCommonData.CurCustomType) });
                TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, false);
                pTailDialog.transform.localPosition = new Vector3(220f, 30f, 0f);
                pTailDialog.showTip = true;
                pTailDialog.SetTextContent(GameLocalization.Get("txt_tutorial_1_8_customer"));

                yield return StartCoroutine(pTailDialog.ShowAutioCloseDialog());

                pTailDialog.DestoryUis();
            }
            else
            {
                yield return m_Customer.Animation.StartPlay(bakeryCommonData.GetCustomHappyAni(bakeryCommonData.CurCustomType));
                m_Customer.Animation.Play(bakeryCommonData.GetCustomStandyAni(bakeryCommonData.CurCustomType));
            }

            yield return StartCoroutine(m_CustomerBubbleView.ShowFinishBubble());

            yield return new WaitForSeconds(1f);

            yield return StartCoroutine(m_CustomerBubbleView.Hide());

            m_Customer.Animation.SetAutoSwithEnable(false);

            // The reaction animation matches the bubble view's Complete result: happy when every
            // request was met, the refusal animation otherwise.
            StartCoroutine(UnityEngine.Object.FindObjectOfType<GameCustomerBkuangBubbleView>().Show(m_CustomerBubbleView.Complete));
            if (m_CustomerBubbleView.Complete)
            {
                yield return m_Customer.Animation.StartPlay(bakeryCommonData.GetCustomHappyAni(bakeryCommonData.CurCustomType));
            }
            else
            {
                yield return m_Customer.Animation.StartPlay(bakeryCommonData.GetCustomNoAni(bakeryCommonData.CurCustomType));
            }

            CustomerPaymentAniData paymentAniData = bakeryCommonData.GetCustomPaymentAni(bakeryCommonData.CurCustomType);
            m_Customer.Animation.Play(paymentAniData.m_AnimationData);
            m_Customer.Animation.SetAutoSwithEnable(true);

            // The payment animation's start frame is turned into seconds at 30 fps, so frame 45
            // means a 1.5 s wait.
            yield return new WaitForSeconds(paymentAniData.m_StartPaymentFrame / 30f);

            m_GoldPieceCount = 0;
            bool isGoldFinished = false;
            int pTotalGoldValue = GlobalData.MakerFoodCoins;
            // The full coin total is written to storage at once. The six callbacks below only
            // drive the visible effect.
            glodControl.AddGoldToDB(pTotalGoldValue);

            GameFlurry.Instance.SentCoinEarnedFlurry(string.Format("{0}_{1}_production income", GlobalData.m_CurBakeryStore.ToString(), GlobalData.m_CurRecipeItemID.ToString()));

            // Add Exp
            int pTotalXPValue = GlobalData.MakerFoodXP;

            expService.addExpSignal.Dispatch(6, pTotalXPValue, null);

            // init flow gameobj point.
            GoldAddStarControl.m_FlowTrans = FindNode(m_Customer.transform, "Bip001 L Hand", true);
            glodControl.goldAddSignal.Dispatch(6, pTotalGoldValue, 0.4f, (value) =>
            {
                glodControl.AddGoldForEffect(value);
                m_GoldPieceCount ++;
                if(m_GoldPieceCount >= 6)
                {
                    isGoldFinished = true;
                }
            });

            // Polls until the effect callback has fired six times.
            while(!isGoldFinished)
            {
                yield return new WaitForEndOfFrame();
            }

            if (m_FirstEnterScene)
            {
                ShowPlayerForDialog(true);
                yield return new WaitForSeconds(0.3f);

                TalkDialogManager pTailDialog = TalkDialogManager.CreateDialogManager(uiParentPanel, true);
                pTailDialog.transform.localPosition = new Vector3(-330f, -270F, 0f);
                pTailDialog.showTip = true;

                pTailDialog.SetTextContent(GameLocalization.Get("txt_tutorial_1_10_player"));
                yield return StartCoroutine(pTailDialog.ShowAutioCloseDialog());

                HidePlayerForDialog(true);
                pTailDialog.DestoryUis();

                ShowGiveFoodToCustom();
            }
            else
            {
                // The double-coins popup is offered only when a rewarded video is ready and NoAds
                // has not been bought. Otherwise an unavailable impression is logged, unless NoAds
                // is owned, and the hand-over starts directly.
                if (TallenorMainController.AdsControl.RVReady && !GlobalData.IsPurchased(TallenorStoreID.NoAds))
                {
                    TallenorFlurry.LogEvent("Video_Available_Impression", "Impression", string.Format("{0}_{1}_DoubleCoins", GlobalData.m_CurBakeryStore.ToString(), GlobalData.m_CurRecipeItemID.ToString()));
                    TallenorMainController.ShowPopup("DoubleCoinsPopup");
                }
                else
                {
                    if (!GlobalData.IsPurchased(TallenorStoreID.NoAds))
                    {
                        TallenorFlurry.LogEvent("Video_NOT_Available_Impression", "Impression", string.Format("{0}_{1}_DoubleCoins", GlobalData.m_CurBakeryStore.ToString(), GlobalData.m_CurRecipeItemID.ToString()));
                    }
                    ShowGiveFoodToCustom();
                }
            }
        }

        /// <summary>
        /// Brings the player into the side view used for dialog, lit by m_RoleCamera. The player is
        /// set at full scale and 98.06 up, starts at x = 2 (left) or −2 (right), and slides to x =
        /// ±1 in 0.3 s before the talk animation starts.
        /// </summary>
        public void ShowPlayerForDialog(bool pIsLeft)
        {
            m_RoleCamera.SetActive(true);
            m_CurRole.gameObject.SetActive(true);
            m_CurRole.transform.localScale = Vector3.one;
            m_CurRole.Animation.SetAutoSwithEnable(false);
            m_CurRole.Animation.Play(gameAnimatorData.CA_Common_PlayerStandby);
            m_CurRole.transform.position = pIsLeft ? new Vector3(2f, 98.06f, -0.87f) : new Vector3(-2f, 98.06f, -0.87f);
            m_CurRole.transform.localEulerAngles = pIsLeft ? new Vector3(-5f, -19f, 0f) : new Vector3(-5f, 19, 0f);

            float pX = pIsLeft ? 1 : -1;
            LeanTween.moveX(m_CurRole.gameObject, pX, 0.3f).setOnComplete(() =>
            {
                m_CurRole.Animation.Play(bakeryCommonData.GetPlayerDilogAni());
            });

        }

        /// <summary>
        /// Slides the player back out to x = ±2. Only when that ends are the role camera turned off
        /// and the normal 0.7 scale restored.
        /// </summary>
        public void HidePlayerForDialog(bool pIsLeft)
        {
            float pX = pIsLeft ? 2 : -2;
            LeanTween.moveX(m_CurRole.gameObject, pX, 0.3f).setOnComplete(() =>
            {
                m_RoleCamera.SetActive(false);
                m_CurRole.transform.localScale = Vector3.one * 0.7f;
            });

        }

        /// <summary>
        /// Depth-first search that returns the first transform named name, the start node included.
        /// Without recursive only the start node is checked. It returns null when nothing matches.
        /// </summary>
        Transform FindNode(Transform _this, string name, bool recursive = false)
        {
            if (_this.name == name) return _this;
            if (recursive)
            {
                for (int i = 0; i < _this.childCount; ++i)
                {
                    Transform node = FindNode(_this.GetChild(i), name, recursive);
                    if (node != null) return node;
                }
            }

            return default(Transform);
        }

        /// <summary>
        /// Second payout after the double-coins offer. It replays the payment animation and grants
        /// MakerFoodCoins again, so the total is doubled. Instead of polling, the sixth coin
        /// callback starts the food hand-over itself. No second XP grant is made here.
        /// </summary>
        IEnumerator DoublePayment()
        {
            CustomerPaymentAniData paymentAniData = bakeryCommonData.GetCustomPaymentAni(bakeryCommonData.CurCustomType);
            m_Customer.Animation.Play(paymentAniData.m_AnimationData);
            yield return new WaitForSeconds(paymentAniData.m_StartPaymentFrame / 30f);
            m_GoldPieceCount = 0;

            // Add Coin
            int pTotalGoldValue = GlobalData.MakerFoodCoins;
            glodControl.AddGoldToDB(pTotalGoldValue);

            GameFlurry.Instance.SentCoinEarnedFlurry(string.Format("{0}_{1}_double coins", GlobalData.m_CurBakeryStore.ToString(), GlobalData.m_CurRecipeItemID.ToString()));

            GoldAddStarControl.m_FlowTrans = FindNode(m_Customer.transform, "Bip001 L Hand", true);
            glodControl.goldAddSignal.Dispatch(6, pTotalGoldValue, 0.4f, (value) =>
            {
                glodControl.AddGoldForEffect(value);
                m_GoldPieceCount ++;
                if(m_GoldPieceCount >= 6)
                {
                    ShowGiveFoodToCustom();
                }
            });
        }

        /// <summary>
        /// Picks the box prefab name from the recipe type and adds a random three-digit suffix.
        /// Integer Range(1, 5) gives 1 to 4, so a donut recipe that rolls 3 gets "donuts_box_003".
        /// Unlisted types use the wedding cake box.
        /// </summary>
        private string GetFoodBoxName()
        {
            string foodBoxName = string.Empty;

            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_BirthdayCake:
                    foodBoxName = "birthday_cake_box_";
                    break;
                case RecipeType.RecipeType_PrincessCake:
                    foodBoxName = "princess_cake_box_";
                    break;
                case RecipeType.RecipeType_WeddingCake:
                    foodBoxName = "wedding_cake_box_";
                    break;
                case RecipeType.RecipeType_Donuts:
                    foodBoxName = "donuts_box_";
                    break;
                case RecipeType.RecipeType_Cookie:
                    foodBoxName = "biscuits_box_";
                    break;
                case RecipeType.RecipeType_Juice:
                    foodBoxName = "juice_tray_";
                    break;
                case RecipeType.RecipeType_CupCake:
                    foodBoxName = "cup_cake_tray_";
                    break;
                default:
                    foodBoxName = "wedding_cake_box_";
                    break;
            }

            foodBoxName += string.Format("{0:D3}", UnityEngine.Random.Range(1, 5));
            return foodBoxName;
        }

        /// <summary>
        /// Reads bakeryCommonData.PaymentDouble once the offer popup closes: set means pay again,
        /// not set means go straight to the hand-over.
        /// </summary>
        private void ProcessDoubleCoins()
        {
            if (bakeryCommonData.PaymentDouble)
            {
                StartCoroutine(DoublePayment());
            }
            else
            {
                ShowGiveFoodToCustom();
            }
        }

        /// <summary>
        /// Slides the finish-scene button to x = −65 over 0.5 s.
        /// </summary>
        void ShowEndScene()
        {
            LeanTween.moveLocalX(m_FinisheSceneBtn, -65f, 0.5f);
        }

        /// <summary>
        /// Starts the hand-over. It caches the food's collider, shows a guide finger dragging from
        /// the food to a point 1 unit above the customer, and starts listening to drags.
        /// </summary>
        void ShowGiveFoodToCustom()
        {
            m_FoodCollider = m_Food.GetComponentInChildren<Collider>();

            Guide.ShowFinger(CCTool.GetSceneToUIWorldPos(m_Food.transform.position), CCTool.GetSceneToUIWorldPos(m_Customer.transform.position + new Vector3(0f, 1f, 0f)), true);

            dragGestureSignal.AddListener(OnDrag);
        }

        /// <summary>
        /// The drag listener is also removed here so the gesture signal does not keep calling
        /// OnDrag after the scene's listeners are cleared.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            dragGestureSignal.RemoveListener(OnDrag);
        }
        /// <summary>
        /// Customer leaves with the food. Further drags are ignored, a carry animation is chosen by
        /// recipe type and customer type, and the food is parented to its animated node so it
        /// follows the animation. After the leave animation one more cake is counted, achievements
        /// are updated and the map loads. On the first visit the tutorial moves on to guideIndex 1.
        /// </summary>
        IEnumerator ShowCustomLeave()
        {
            dragGestureSignal.RemoveListener(OnDrag);
            // Default carry setup: the cup-and-drink animation with zero offset and full scale. It
            // applies to any recipe type not listed below.
            string foodAniPath = "CupAndDrinkCustomAni";
            Vector3 foodTargetPos = Vector3.zero;
            Vector3 foodTargetScale = Vector3.one;

            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_BirthdayCake:
                case RecipeType.RecipeType_WeddingCake:
                case RecipeType.RecipeType_PrincessCake:
                    // Cakes are shrunk to fit the carry animation: 0.68 for the boy, 0.6 for the
                    // girl. The princess cake also shifts 0.05 forward.
                    if (bakeryCommonData.CurCustomType == CustomType.Custom_Boy)
                    {
                        foodTargetScale = Vector3.one * 0.68f;
                        foodAniPath = "CakeCustomBoyAni";
                    }
                    else
                    {
                        foodTargetScale = Vector3.one * 0.6f;
                        foodAniPath = "CakeCustomAni";
                    }

                    if (m_CurRecipeItemData.m_RecipeType == RecipeType.RecipeType_PrincessCake)
                    {
                        foodTargetPos = new Vector3(0f, 0f, 0.05f);
                    }
                    break;
                case RecipeType.RecipeType_Donuts:
                case RecipeType.RecipeType_Cookie:
                    if (bakeryCommonData.CurCustomType == CustomType.Custom_Boy)
                    {
                        foodAniPath = "DonutAndCookieCustomBoyAni";
                    }
                    else
                    {
                        foodAniPath = "DonutAndCookieCustomAni";
                    }
                    break;
                case RecipeType.RecipeType_Juice:
                    foodTargetPos = new Vector3(0f, -0.22f, 0f);

                    if (bakeryCommonData.CurCustomType == CustomType.Custom_Boy)
                    {
                        foodAniPath = "CupAndDrinkCustomBoyAni";
                    }
                    else
                    {
                        foodAniPath = "CupAndDrinkCustomAni";
                    }
                    break;
                case RecipeType.RecipeType_CupCake:
                    foodTargetPos = new Vector3(0f, -0.17f, 0f);

                    if (bakeryCommonData.CurCustomType == CustomType.Custom_Boy)
                    {
                        foodAniPath = "CupAndDrinkCustomBoyAni";
                    }
                    else
                    {
                        foodAniPath = "CupAndDrinkCustomAni";
                    }
                    break;
            }

            GameObject boxAniObj = TallenorLoad.Instantiate(foodAniPath, m_Customer.transform, TallenorLoad.TransStayOption.Non);
            boxAniObj.transform.localPosition = Vector3.zero;
            Animation boxAni = boxAniObj.GetComponentInChildren<Animation>();
            // The food becomes a child of the animated node, so the 0.5 s local move and scale
            // tweens below ease it into the customer's hands.
            m_Food.transform.parent = boxAni.transform;

            LeanTween.scale(m_Food, foodTargetScale, 0.5f);
            if (m_CurRecipeItemData.m_RecipeType == RecipeType.RecipeType_CupCake)
            {
                LeanTween.rotateLocal(m_Food, new Vector3(0f, -15f, 0f), 0.5f);
            }

            LeanTween.moveLocal(m_Food, foodTargetPos, 0.5f);
            yield return new WaitForSeconds(0.3f);
            boxAni.Play();
            m_Customer.Animation.SetAutoSwithEnable(false);
            // Waits for the leave animation, chosen by customer type and recipe type, before
            // counting the sale and changing scene.
            yield return m_Customer.Animation.StartPlay(bakeryCommonData.GetCustomLeaveAni(bakeryCommonData.CurCustomType, m_CurRecipeItemData.m_RecipeType));
            m_Customer.Animation.SetAutoSwithEnable(true);
            m_Customer.Animation.SetCrossEnable(false);

            GlobalData.curCakeCompleteCount++;
            GameCenterData.Instance.SetServiceStarAchievements();

            GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Done_Click;
            TallenorMainController.EnterScene(TallenorSceneID.Map);

            if (m_FirstEnterScene)
            {
                recordStateModel.guideIndex = 1;
                TallenorFlurry.LogEvent("FirstTimeFlow_15_Customer_Served");
            }
        }

        /// <summary>
        /// Drag handler for the hand-over. A drag only starts on the food's collider. While held,
        /// the food follows the finger inside a limited area, and reaching the customer's capsule
        /// starts the leave sequence. Releasing anywhere else snaps the food back.
        /// </summary>
        private void OnDrag(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    if (TallenorMainController.MainCamera.IsTouchCollider(m_FoodCollider, pDragGesture.Position))
                    {
                        m_InDrag = true;
                        m_FoodStartPos = m_Food.transform.position;

                        Guide.HideFinger();
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    if (m_InDrag)
                    {
                        // The screen point is projected at a depth equal to the camera's x minus
                        // the food's starting x. For example, camera x 0.5 and food x −1.5 give a
                        // depth of 2.
                        Vector3 pCurPos = Camera.main.ScreenToWorldPoint(new Vector3(pDragGesture.Position.x, pDragGesture.Position.y, -(m_FoodStartPos.x - Camera.main.transform.position.x)));
                        float minY = 0.63f;
                        float maxY = 0.8f;
                        // Height is held between 0.63 and 0.8, and z may not exceed −0.6: z −0.3
                        // becomes −0.6, while −0.9 is kept.
                        float clamY = Mathf.Clamp(pCurPos.y, minY, maxY);
                        Vector3 targetPos = new Vector3(pCurPos.x, clamY, pCurPos.z < -0.6f ? -0.6f : pCurPos.z);
                        m_Food.transform.position = targetPos;

                        // On touching the customer the drag ends at once, so later updates cannot
                        // start the leave sequence a second time.
                        if(Camera.main.IsTouchCollider(m_CustomeCollider))
                        {
                            StartCoroutine(ShowCustomLeave());
                            m_InDrag = false;
                        }

                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    if (m_InDrag)
                    {
                        m_InDrag = false;
                        m_Food.transform.position = m_FoodStartPos;
                    }
                    break;
            }
        }

        /// <summary>
        /// Set Coin && Xp.
        /// </summary>
        private void SetCoinAndXP()
        {
            int tCoins = m_CurRecipeItemData.m_Coin;
            int tDecorationNum = 0;

            for(int i =0; i < bakeryCommonData.m_CakePattenCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Cake_Patten, bakeryCommonData.m_CakePattenCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Cake_Patten : " + bakeryCommonData.m_CakePattenCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CakeRibbonCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Cake_Ribbon, bakeryCommonData.m_CakeRibbonCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Cake_Ribbon : " + bakeryCommonData.m_CakeRibbonCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CookieDecoration3dCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Cookie_Decoration3D, bakeryCommonData.m_CookieDecoration3dCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Cookie_Decoration3D : " + bakeryCommonData.m_CookieDecoration3dCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CookieFrostingCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Cookie_Frosting, bakeryCommonData.m_CookieFrostingCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Cookie_Frosting : " + bakeryCommonData.m_CookieFrostingCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CupCakeDecoration3dCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.CupCake_Decoration3D, bakeryCommonData.m_CupCakeDecoration3dCategory[i]);
                ++tDecorationNum;
                Debug.LogError("CupCake_Decoration3D : " + bakeryCommonData.m_CupCakeDecoration3dCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CupCakeFrostingCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.CupCake_Frosting, bakeryCommonData.m_CupCakeFrostingCategory[i]);
                ++tDecorationNum;
                Debug.LogError("CupCake_Frosting : " + bakeryCommonData.m_CupCakeFrostingCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CupCakeTopperCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.CupCake_Topper, bakeryCommonData.m_CupCakeTopperCategory[i]);
                ++tDecorationNum;
                Debug.LogError("CupCake_Topper : " + bakeryCommonData.m_CupCakeTopperCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_DoughFrostingCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Dough_Frosting, bakeryCommonData.m_DoughFrostingCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Dough_Frosting : " + bakeryCommonData.m_DoughFrostingCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_DoughDecoration3dCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Dough_Decoration3D, bakeryCommonData.m_DoughDecoration3dCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Dough_Decoration3D : " + bakeryCommonData.m_DoughDecoration3dCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_DrinkStrawCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Drink_Straw, bakeryCommonData.m_DrinkStrawCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Drink_Straw : " + bakeryCommonData.m_DrinkStrawCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CakeDecoration3DCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Cake_Decoration3D, bakeryCommonData.m_CakeDecoration3DCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Cake_Decoration3D : " + bakeryCommonData.m_CakeDecoration3DCategory[i] + " num : " + tCoins);
            }

            for (int i = 0; i < bakeryCommonData.m_CakeFrostingCategory.Count; i++)
            {
                tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, DecorationCategory.Cake_Frosting, bakeryCommonData.m_CakeFrostingCategory[i]);
                ++tDecorationNum;
                Debug.LogError("Cake_Frosting : " + bakeryCommonData.m_CakeFrostingCategory[i] + " num : " + tCoins);
            }

            // Single-choice categories are stored as category → item value; a value of 0 is
            // skipped and neither priced nor counted.
            foreach(DecorationCategory decorationCategory in bakeryCommonData.m_SingleCategory.Keys)
            {
                if (bakeryCommonData.m_SingleCategory[decorationCategory] != 0)
                {
                    tCoins += GameCakeDecorationItemData.Instance().GetPrice(m_CurRecipeItemData.m_RecipeType, decorationCategory, bakeryCommonData.m_SingleCategory[decorationCategory]);
                    ++tDecorationNum;
                    Debug.LogError(decorationCategory + " : " + bakeryCommonData.m_SingleCategory[decorationCategory] + " num : " + tCoins);
                }
            }

            Debug.LogError("num count : " + tCoins);

            GlobalData.MakerFoodCoins = tCoins;
            GlobalData.MakerFoodXP = tCoins;
            GlobalData.useRvCountForContest = bakeryCommonData.UseRVNum;
            GlobalData.useDecorationTypesForContest = tDecorationNum;
        }

        /// <summary>
        /// Checks the requests against what was made and logs whether the food met them. Task
        /// visits take their difficulty from the task and save each satisfied category into it.
        /// Plain visits mark each request icon and add CompleteAddCoins to coins and XP only when
        /// all are met. Contest visits are not checked or logged.
        /// </summary>
        private void SetCompleteStaus()
        {          
            bool isCompleteAll = true;

            switch (m_CurProductionStatus)
            {
                case ProductionStatus.Task:
                    GameTaskData curTaskData = recordStateModel.GetSelectTaskData;
                    bakeryCommonData.m_CurDifficulty = curTaskData.taskDifficulty;

                    // Each satisfied request is added to the task's completeDetailList and saved
                    // immediately, one save per request.
                    for (int i = 0; i < bakeryCommonData.m_RequestSubIcons.Count; i ++)
                    {
                        if (bakeryCommonData.GetCompleteRequest(bakeryCommonData.m_RequestSubIcons[i].m_Category, bakeryCommonData.m_RequestSubIcons[i].m_Index))
                        {
                            curTaskData.completeDetailList.Add(bakeryCommonData.m_RequestSubIcons[i].m_Category);
                            recordStateModel.SaveData();
                            Debug.LogError("bakeryCommonData.m_RequestSubIcons[i].m_Category is : " + bakeryCommonData.m_RequestSubIcons[i].m_Category);
                        }
                        else
                        {
                            isCompleteAll = false;
                        }
                    }
                    break;
                case ProductionStatus.Normal:
                    for (int i = 0; i < bakeryCommonData.m_RequestSubIcons.Count; i++)
                    {
                        bakeryCommonData.m_RequestSubIcons[i].m_Complete = bakeryCommonData.GetCompleteRequest(bakeryCommonData.m_RequestSubIcons[i].m_Category, bakeryCommonData.m_RequestSubIcons[i].m_Index);

                        if (!bakeryCommonData.m_RequestSubIcons[i].m_Complete)
                        {
                            isCompleteAll = false;
                        }
                    }

                    // With no requests at all the flag stays true, so the bonus is still paid. For
                    // example, 65 coins plus a 150 bonus gives 215 coins and 215 XP.
                    if (isCompleteAll)
                    {
                        GlobalData.MakerFoodCoins += bakeryCommonData.CompleteAddCoins;
                        GlobalData.MakerFoodXP += bakeryCommonData.CompleteAddCoins;
                    }
                    break;
            }

            if (m_CurProductionStatus != ProductionStatus.Contest)
            {
                if (isCompleteAll)
                {
                    Dictionary<string, object> tDic = new Dictionary<string, object>();
                    tDic.Add(GlobalData.m_CurBakeryStore.ToString(), string.Format("{0}_{1}", GlobalData.m_CurRecipeItemID.ToString(), bakeryCommonData.m_CurDifficulty.ToString()));
                    tDic.Add("Coins_Balance", GameFlurry.Instance.GetCoinBalanceValue);
                    tDic.Add("XP_Balance", GameFlurry.Instance.GetExpBalanceValue);
                    TallenorFlurry.LogEvent("Completed_by_Specification", tDic);
                }
                else
                {
                    Dictionary<string, object> tDic = new Dictionary<string, object>();
                    tDic.Add(GlobalData.m_CurBakeryStore.ToString(), string.Format("{0}_{1}", GlobalData.m_CurRecipeItemID.ToString(), bakeryCommonData.m_CurDifficulty.ToString()));
                    tDic.Add("Coins_Balance", GameFlurry.Instance.GetCoinBalanceValue);
                    tDic.Add("XP_Balance", GameFlurry.Instance.GetExpBalanceValue);
                    TallenorFlurry.LogEvent("Completed_NOT_by_Specification", tDic);
                }
            }
        }
        /// <summary>
        /// Times the whole visit under the recipe's analytics name. EndSceneDuration closes the
        /// same name.
        /// </summary>
        protected override void StartSceneDuration()
        {
            GameFlurry.Instance.StartEventDuration(GetBakeryDurationName(), false);
        }
		/// <summary>
		/// Times the decoration stage separately with a "Decoration_" prefix. It is started in
		/// InitDecoration and ended in ShowDecorationFinish.
		/// </summary>
		private void StartSceneDecorationDuration()
		{
			GameFlurry.Instance.StartEventDuration("Decoration_" + GetBakeryDurationName(), false);
		}
        protected override void EndSceneDuration()
        {
            GameFlurry.Instance.EndEventDuration(GetBakeryDurationName(), false);
        }
		private void EndSceneDecorationDuration()
		{
			GameFlurry.Instance.EndEventDuration("Decoration_" + GetBakeryDurationName(), false);
		}
        protected override void SceneEntryEvent()
        {
            GameFlurry.Instance.SceneEntryEvent(GetSceneEntryName(), false);
        }
        /// <summary>
        /// Scene entry and app-close events get a "Contest_" or "Tasks_" prefix in those flows. The
        /// plain flow uses the base naming.
        /// </summary>
        protected override void SendSceneEntry()
        {
            if (m_CurProductionStatus == ProductionStatus.Contest)
            {
                GameFlurry.Instance.SendSceneEntry("Contest_" + GameFlurry.GetSceneFlurryName(curSceneId), false);
            }
            else if (m_CurProductionStatus == ProductionStatus.Task)
            {
                GameFlurry.Instance.SendSceneEntry("Tasks_" + GameFlurry.GetSceneFlurryName(curSceneId), false);
            }
            else
            {
                base.SendSceneEntry();
            }
        }
        protected override void SendAppClosed()
        {
            if (m_CurProductionStatus == ProductionStatus.Contest)
            {
                GameFlurry.Instance.SendAppCloseEvent("Contest_" + GameFlurry.GetSceneFlurryName(curSceneId), false);
            }
            else if (m_CurProductionStatus == ProductionStatus.Task)
            {
                GameFlurry.Instance.SendAppCloseEvent("Tasks_" + GameFlurry.GetSceneFlurryName(curSceneId), false);
            }
            else
            {
                base.SendAppClosed();
            }
        }

        /// <summary>
        /// Maps the recipe type to its analytics name. Birthday and princess cakes share "Cake",
        /// and any unlisted type also falls back to "Cake".
        /// </summary>
        private string GetBakeryDurationName()
        {
            string pName = "Cake";

            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_BirthdayCake:
                case RecipeType.RecipeType_PrincessCake:
                    pName = "Cake";
                    break;
                case RecipeType.RecipeType_WeddingCake:
                    pName = "WeddingCake";
                    break;
                case RecipeType.RecipeType_CupCake:
                    pName = "CupCake";
                    break;
                case RecipeType.RecipeType_Juice:
                    pName = "Smoothie";
                    break;
                case RecipeType.RecipeType_Cookie:
                    pName = "Cookie";
                    break;
                case RecipeType.RecipeType_Donuts:
                    pName = "Donut";
                    break;
                default:
                    pName = "Cake";
                    break;
            }

            return pName;
        }

        /// <summary>
        /// Entry event name, made of the store and recipe id, for example
        /// "&lt;store&gt;_&lt;recipeId&gt;".
        /// </summary>
        private string GetSceneEntryName()
        {
            return string.Format("{0}_{1}", GlobalData.m_CurBakeryStore.ToString(), GlobalData.m_CurRecipeItemID.ToString());
        }
    }
}
