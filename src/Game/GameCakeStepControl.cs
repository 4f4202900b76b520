/*
 * Runs a recipe's preparation as a chain of steps. Init loads the current recipe and feeds
 * CakeStep.None into OnStepFinished. From then on, each finished step arrives through the injected
 * signal; OnStepFinished asks bakeryCommonData for the next step and starts a coroutine. On the
 * first step only, that coroutine places the main camera for the recipe's first area. It then
 * waits for the end of the frame and spawns that step's control through PlayStep. The step
 * controls share the bowl object (m_PlantControl) and the flour control (m_FlourControl), so which
 * steps ran earlier decides what later steps find.
 */
using ZenmeNia;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameCakeStepControl : GameView
    {
        public GameCakeJuiceWaterControl waterControl;

        /// <summary>
        /// Looked up in the scene, not created, when the Baking step starts.
        /// </summary>
        private GameCakeOvenControl m_OvenControl;
        private GameCakeFlourControl m_FlourControl;
        private GameCakePlantControl m_PlantControl;
        /// <summary>
        /// Reading this property creates a bowl under this transform if none exists. Every step
        /// that reads it after the bowl was destroyed therefore gets a fresh one.
        /// </summary>
        public GameCakePlantControl PlantControl
        {
            get 
            {
                if (m_PlantControl == null)
                {
                    CraetePlane();
                }
                return m_PlantControl; 
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Created once here; GetFlourTexture and TextureControl return null results or throw
            // if used before Awake has run.
            m_TextureControl = TallenorLoad.Instantiate<GameCakeColorTextureControl>("CakeTextureControl", this.transform, TallenorLoad.TransStayOption.Non);
        }

        /// <summary>
        /// Destroys any existing bowl first, so at most one bowl is tracked at a time. Unity's
        /// Destroy is deferred, so the old object stays visible until the frame ends.
        /// </summary>
        public void CraetePlane()
        {
            if (m_PlantControl != null)
            {
                UnityEngine.Object.Destroy(m_PlantControl.gameObject);
                m_PlantControl = null;
            }
            m_PlantControl = GameCakePlantControl.Create(this.transform);
        }

        public void DestoryPlane()
        {
            if (m_PlantControl != null)
            {
                UnityEngine.Object.Destroy(m_PlantControl.gameObject);
                m_PlantControl = null;
            }
        }

        private GameRecipeItemData m_CurRecipeItemData;

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        [SerializeField]
        private GameBakeryCommonSceneManage bakeryCommonSceneManage;

        [Inject]
        public GameGlobalData gameGlobalData { get; set; }

        [Inject]
        public GameBakeryCommonData bakeryCommonData { get; set; }

        public CakeStep m_CurStep;

        /// <summary>
        /// Counts the steps started so far, including CakeDesign. It is used only to number the
        /// first-time analytics event.
        /// </summary>
        private int m_CurStepIndex = 0;

        public void Init()
        {
            m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            // Passing None makes GetNextStep return the recipe's first step, and makes
            // ProcessSwitchStep place the camera. Init must run after injection, because it reads
            // gameGlobalData.
            OnStepFinished(CakeStep.None);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Step controls advance the chain by dispatching this signal with the step they just
            // finished.
            m_FinishedSingal.AddListener(OnStepFinished);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            m_FinishedSingal.RemoveListener(OnStepFinished);
        }

        private void OnStepFinished(CakeStep step)
        {
            Debug.LogError("step is : " + step);
            // The bowl is no longer needed once baking is done. The next step that reads
            // PlantControl creates a new one.
            if (step == CakeStep.Baking)
            {
                DestoryPlane();
            }

            var nextStep = bakeryCommonData.GetNextStep(m_CurRecipeItemData.m_CakeSteps, step);
            Debug.LogError("next step is : "+ nextStep);
            // Runs as a coroutine so the next step is created a frame later, rather than inside
            // the finishing control's dispatch call.
            StartCoroutine(ProcessSwitchStep(step, nextStep));
        }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        IEnumerator ProcessSwitchStep(CakeStep curStep, CakeStep nextStep)
        {
            // True only for the call from Init, so the camera is positioned once per recipe and
            // later steps keep whatever camera state earlier steps left.
            if (curStep == CakeStep.None)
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

            // Resumes after the current frame has rendered. By then, objects Destroyed by the
            // finished step are gone before the next step creates its own.
            yield return new WaitForEndOfFrame();
            PlayStep(nextStep);
            // For Bowl_Create and Bowl_Destory, PlayStep already dispatched the finish signal
            // synchronously. The next coroutine is started but waits a frame, so this increment
            // still happens first.
            ++m_CurStepIndex;
            m_CurStep = nextStep;

            // Only during the first run (guideIndex 0), and not for CakeDesign. For example, the
            // first step logs "FirstTimeFlow_6_CakePreparation_Step1" and the third logs
            // "FirstTimeFlow_8_CakePreparation_Step3".
            if (recordStateModel.guideIndex == 0 && nextStep != CakeStep.CakeDesign)
            {
                TallenorFlurry.LogEvent(string.Format("FirstTimeFlow_{0:D1}_CakePreparation_Step{1:D1}",
                    6 + (m_CurStepIndex - 1), m_CurStepIndex));
            }
        }

        /// <summary>
        /// Maps each step to the object that plays it. A step not listed here, including None,
        /// creates nothing and dispatches nothing, so the chain stops there.
        /// </summary>
        private void PlayStep(CakeStep step)
        {
            switch (step)
            {
                case CakeStep.Egg:
                    // Going through PlantControl rather than m_PlantControl makes the bowl exist
                    // before the egg control is parented to its RotateRoot.
                    GameCakeEggControl.Create(PlantControl.RotateRoot);
                    break;
                case CakeStep.Butter_Melt:
                case CakeStep.Chocolate_Melt:
                    GameCakeButterMelt.Create(step);
                    break;
                case CakeStep.Butter_Pour:
                case CakeStep.Chocolate_Pour:
                case CakeStep.Cocoa_Pour:
                case CakeStep.Sugar_Pour:
                case CakeStep.BakingPowder_Pour:
                case CakeStep.RainbowSprinkles_Pour:
                case CakeStep.ChocolateChips_Pour:
                case CakeStep.RainbowFoodColors_Pour:
                    GameCakeDragPourControl.Create(step, PlantControl.transform);
                    break;
                case CakeStep.Flour_Shake:
                    // Kept in the field so that a later Flour_Mix or Mix_Heavy step stirs the same
                    // flour instead of creating a new one.
                    m_FlourControl = GameCakeFlourControl.Create(PlantControl.transform);
                    m_FlourControl.SetFollowTransform(PlantControl.RotateRoot);
                    m_FlourControl.Play();
                    break;
                case CakeStep.Flour_Mix:
                    {
                        var flourStirrer = GameCakeStirrerControl.Create(PlantControl.transform);
                        // Covers recipes that mix without a preceding Flour_Shake: a flour control
                        // is created to follow the bowl but is not played.
                        if(m_FlourControl == null)
                        {
                            m_FlourControl = GameCakeFlourControl.Create(PlantControl.transform);
                            m_FlourControl.SetFollowTransform(PlantControl.RotateRoot);
                        }
                        // m_PlantControl is non-null here because PlantControl was read earlier in
                        // this case.
                        flourStirrer.SetFlourControl(m_FlourControl, m_PlantControl);
                        flourStirrer.Play();
                    }
                    
                    break;
                case CakeStep.Mix_Heavy:
                    {
                        // Receives this step control rather than a transform.
                        var heavyStirrer = GameCakeStirrerHeavyControl.Create(this);
                        if (m_FlourControl == null)
                        {
                            m_FlourControl = GameCakeFlourControl.Create(PlantControl.transform);
                            m_FlourControl.SetFollowTransform(PlantControl.RotateRoot);
                        }
                        heavyStirrer.SetFlourControl(m_FlourControl, PlantControl);
                        heavyStirrer.Play();
                    }
                    break;
                case CakeStep.Flour_Pour:
                    {
                        var pourControl = GameCakePourControl.Create(m_CurRecipeItemData.m_CakeShapeType, PlantControl);
                        pourControl.Play(m_CurRecipeItemData.m_RecipeLayer);
                    }
                    break;
                case CakeStep.Baking:
                    {
                        // Assumes exactly one oven is already in the scene; if none is found, Play
                        // throws.
                        m_OvenControl = GameObject.FindObjectOfType<GameCakeOvenControl>();
                        m_OvenControl.Play(m_CurRecipeItemData.m_CakeShapeType, m_CurRecipeItemData.m_RecipeLayer);
                    }
                    break;
                case CakeStep.Banana_Peel:
                    GameCakeBananaPeel.Create();
                    break;
                case CakeStep.Apple_Peel:
                    GameCakeApplePeelControl.Create();
                    break;
                case CakeStep.Apple_Cut:
                    GameCakeAppleCutControl.Create();
                    break;
                case CakeStep.Kiwi_Peel:
                    GameCakeKiwiControl.Create();
                    break;
                case CakeStep.Mango_Peel:
                    GameCakeMangoControl.Create();
                    break;
                case CakeStep.StrawBerry_Cut:
                    GameCakeStrawberryControl.Create();
                    break;
                case CakeStep.Mix_Fruit:
                    CreateFruitMix();
                    break;
                case CakeStep.FillTheCups:
                    GameCupCakeOverControl.Create();
                    break;
                case CakeStep.Lemon_Zest:
                case CakeStep.Carrot_Zest:
                    GameCakeLemonControl.Create(step, this);
                    break;
                case CakeStep.Cheese_Grate:
                    GameGrateCheeseControl.Create();
                    break;
                case CakeStep.Salt:
                    GameCakeSaltControl.Create(PlantControl.transform);
                    break;
                case CakeStep.Milk:
                    {
                        var milkPourControl = GameCakeDragPourControl.Create(CakeStep.Milk, PlantControl.transform);
                        // The bowl's RotateRoot is passed so the pour follows the bowl's rotation;
                        // the field is set because PlantControl was just read.
                        milkPourControl.SetRotateRoot(m_PlantControl.RotateRoot);
                    }
                    break;
                case CakeStep.FragranceBottle:
                    {
                        var pourControl = GameCakeDragPourControl.Create(CakeStep.FragranceBottle, PlantControl.transform);
                        pourControl.SetRotateRoot(m_PlantControl.RotateRoot);
                    }
                    break;
                case CakeStep.Cheese_Pour:
                    GameCakeDragPourControl.Create(CakeStep.Cheese_Pour, PlantControl.transform);
                    break;
                case CakeStep.Lemon_Put:
                    GameCakeDragPourControl.Create(CakeStep.Lemon_Put, PlantControl.transform);
                    break;
                case CakeStep.Carrot_Pour:
                    GameCakeDragPourControl.Create(CakeStep.Carrot_Pour, PlantControl.transform);
                    break;
                case CakeStep.Sugar_Weight:
                    // The weighing steps share one control type; the CakeStep argument selects the
                    // ingredient, and this control is passed in.
                    GameCakeWeighSugar.Create(CakeStep.Sugar_Weight, this);
                    break;
                case CakeStep.Cocoa_Weight:
                    GameCakeWeighSugar.Create(CakeStep.Cocoa_Weight, this);
                    break;
                case CakeStep.BakingPowder_Weight:
                    GameCakeWeighSugar.Create(CakeStep.BakingPowder_Weight, this);
                    break;
                // This step has no interactive control, so it dispatches its own finish signal
                // straight away, and the chain moves on a frame later.
                case CakeStep.Bowl_Destory:
                    if(m_PlantControl != null)
                    {
                        UnityEngine.Object.Destroy(m_PlantControl.gameObject);
                        m_PlantControl = null;
                    }
                    m_FinishedSingal.Dispatch(CakeStep.Bowl_Destory);
                    break;
                case CakeStep.Bowl_Create:
                    {
                        if(m_PlantControl != null)
                        {
                            UnityEngine.Object.Destroy(m_PlantControl.gameObject);
                            m_PlantControl = null;
                        }
                        // Unlike CraetePlane, the new bowl has no parent here; it sits at the
                        // scene root.
                        m_PlantControl = GameCakePlantControl.Create(null);
                    }
                    m_FinishedSingal.Dispatch(CakeStep.Bowl_Create);
                    break;
                case CakeStep.Banana_Bowl:
                    {
                        var fourfruitControl = GameCakeFourFruitControl.Create(CakeStep.Banana_Bowl, CakeJuiceType.Banana, PlantControl.transform); 
                        fourfruitControl.SetPlaneRoot(m_PlantControl.RotateRoot);
                    }
                    break;
                case CakeStep.StrawBerry_Bowl:
                    {
                        var fourfruitControl = GameCakeFourFruitControl.Create(CakeStep.StrawBerry_Bowl, CakeJuiceType.StawBerry, PlantControl.transform);
                        fourfruitControl.SetPlaneRoot(m_PlantControl.RotateRoot);
                    }
                    break;
                case CakeStep.Flour_Pour_PipingBag:
                    CakeFlourcupPourControl.Create();
                    break;
                case CakeStep.CakeDesign:
                    // Hands control to the scene manager for decoration. This step is also
                    // excluded from the first-time analytics event.
                    bakeryCommonSceneManage.StartDecoration();
                    break;
                case CakeStep.FlattenTheDough:
                    GameFlattenTheDoughControl.Create(this.transform);
                    break;
                case CakeStep.FlattenTheCookies:
                    GameFlattenTheCokiesControl.Create(this.transform);
                    break;
                case CakeStep.FriedDough:
                    GameFriedDoughControl.Create(this.transform);
                    break;
            }
        }

        /// <summary>
        /// Moves Camera.main to a fixed pose over one second (linear). Only then does it open the
        /// stirrer UI, whose callback creates the electric or manual juice control according to the
        /// player's choice.
        /// </summary>
        private void CreateFruitMix()
        {
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, 
                new Vector3(-0.951f, 1.085f, -1f), new Vector3(23.8f, 180, 0),
                1f, LeanTweenType.linear,() =>
                {
                    GameCakeStirrerUIControl.Create(CakeStep.Mix_Fruit, (type) =>
                    {
                        switch (type)
                        {
                            case CakeMakeType.Electric:
                                GameCakeJuiceControl.CreateElectric();
                                break;
                            case CakeMakeType.Manual:
                                GameCakeJuiceControl.CreateManual();
                                break;
                        }
                    });
                }));
        }

        private GameCakeColorTextureControl m_TextureControl;
        /// <summary>
        /// Delegates to the texture control created in Awake; the valid index range is defined by
        /// that control.
        /// </summary>
        public Texture GetFlourTexture(int index)
        {
            return m_TextureControl.GetFlourTexture(index);
        }


        public GameCakeColorTextureControl TextureControl
        {
            get { return m_TextureControl; }
        }
    }
}
