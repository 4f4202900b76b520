/*
 * Runs the 3D decorating stage for the current recipe. Init loads the recipe model under a
 * spinning cake parent or a fixed dough parent, and sets the camera tilt range for that recipe
 * type. Finger down and drag signals are routed to one of four actions: spinning the recipe,
 * tilting the camera around it, dragging a picked decoration, or moving the ribbon icon with the
 * pointer. SetCakeCategory tweens the camera through MoveCamera and resets the accumulated tilt to
 * zero. It then shows the guide once and hands frosting work to the recipe's CakeColorManager. Top
 * cream and topper choices are tracked by index, so the previous item's button count is reset and
 * the new one's is used. A photo topper goes through a camera permission request,
 * PhotoCameraControl, a screenshot and setPhotoTopper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine.UI;
using ZenmeNia;
using System;
using Shared;

namespace Game
{
    /// <summary>
    /// A GameView that owns the decoration scene objects and camera state.
    /// GameCakeDecorationUIControl, the PhotoCameraControl and the recipe prefab's own components
    /// are reached through serialized fields or lookups.
    /// </summary>
    public class GameCakeDecorationControl : GameView
    {
        [SerializeField]
        Collider m_UICollider;
        [SerializeField]
        Transform m_CameratRototate;
        [SerializeField]
        Image m_RibbonIcon;
        GameObject m_TopperObject;
        GameObject m_TopCreamObject;
        GameObject m_PhotoObject;
        CakePattenControl m_PattenControl;
        /// <summary>
        /// The indices start at -1 rather than 0 because 0 is the "none" choice. This way a first
        /// SetTopper(0) or SetTopCream(0) is not skipped by the equality check and still marks the
        /// matching button as used.
        /// </summary>
        int m_TopIndex = -1;
        int m_TopCreamIndex = -1;
        int m_PhotoIndex = -1;

        private bool m_CameraRotateEnable = true;
        /// <summary>
        /// Holds the auto-spin state chosen through SetAutoRotateEnable. The end of a horizontal
        /// drag restores this value on m_CakeRotate instead of always turning spinning back on.
        /// </summary>
        private bool m_RotateEnable = true;
        bool m_EnableTouch = true;
        /// <summary>
        /// The drag direction is fixed when a drag starts and cleared when it ends, so one gesture
        /// never switches between spinning and tilting.
        /// </summary>
        private DragMoveType m_DragMoveType = DragMoveType.None;

        /// <summary>
        /// Upper limit for m_CurCameraAngle in degrees. InitRecipe resets it to 40 for each recipe,
        /// and cupcakes and juice raise it to 45.
        /// </summary>
        float m_MaxCameraAngle = 40;
        Vector3 m_CameraNormalPos = new Vector3(-0.848f, 0.348f, 1.536f);
        Vector3 m_CameraNormalAngles = new Vector3(23.7f, -180, 0);

        Vector3 m_CameraPhotoPos = new Vector3(-0.848f, 0.577f, 1.218f);
        Vector3 m_CameraPhotoAngles = new Vector3(64f, -180, 0);

        Vector3 m_CameraTopperPos = new Vector3(-0.848f, 0.478f, 1.65f);
        Vector3 m_CameraTopperAngles = new Vector3(23.7f, -180, 0);

        Vector3 m_Camera3DPos = new Vector3(-0.848f, 0.437f, 1.628f);
        Vector3 m_Camera3DAngles = new Vector3(23.7f, -180, 0);

        /// <summary>
        /// Makes the rotate guides appear only on the first SetCakeCategory call during this view's
        /// lifetime.
        /// </summary>
        bool m_ShowGuide = true;

        public int TopIndex
        {
            get { return m_TopIndex; }
        }

        public int PhotoIndex
        {
            get { return m_PhotoIndex; }
        }

        public int TopCreamIndex
        {
            get { return m_TopCreamIndex; }
        }

        /// <summary>
        /// While false, OnSceneDrag returns at once for every phase, including Ended, so the drag
        /// state is left as it was.
        /// </summary>
        public bool EnableTouch
        {
            set { m_EnableTouch = value; }
        }

        [Inject]
        public GameGlobalData gameGlobalData { get; set; }

        [Inject]
        public GameBakeryCommonData bakeryCommonData { get; set; }

        Collider m_TopCollider;
        GameObject m_CakePiece;
        Cake3DControl m_Cake3DControl;
        CakeRibbonControl m_RibbonControl;
        bool m_RotateGuideEnable;
        bool m_RotateCameraGuideEnable;

        [SerializeField]
        GameObject m_RecipeParent;

        GameRecipeItemData m_CurRecipeItemData;
        public GameObject m_RecipeObject;

        public GameObject CakePiect
        {
            get { return m_CakePiece; }
        }

        public Cake3DControl Cake3DContorl
        {
            get { return m_Cake3DControl; }
        }

        public CakeRibbonControl RibbonControl
        {
            get { return m_RibbonControl; }
        }
        [SerializeField]
        GameObject m_CakeRotateGuide;
        [SerializeField]
        GameObject m_CameraRotateGuide;


        /// <summary>
        /// Detaches the scene input signals along with the base listeners, so the drag and touch
        /// handlers stop firing once the view's listeners are removed.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            RemoveEventListeners();
        }

        /// <summary>
        /// Must be called from outside to start receiving input. RemoveEventListeners undoes
        /// exactly these three subscriptions.
        /// </summary>
        public void AddEventListeners()
        {
            m_dragGestureSignal.AddListener(OnSceneDrag);
            m_DownEventSignal.AddListener(OnSceneDown);
            m_UpEventSignal.AddListener(OnSceneUp);
        }

        public void RemoveEventListeners()
        {
            m_dragGestureSignal.RemoveListener(OnSceneDrag);
            m_DownEventSignal.RemoveListener(OnSceneDown);
            m_UpEventSignal.RemoveListener(OnSceneUp);
        }

        /// <summary>
        /// Must run before anything that reads m_CurRecipeItemData or m_RecipeObject, since both
        /// are set only along this path. The recipe is looked up by the global current recipe ID.
        /// </summary>
        public void Init()
        {
            m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            InitRecipe();
        }

        /// <summary>
        /// Replaces any loaded recipe model and picks the loader by recipe type. For example, a
        /// cupcake or juice ends with a tilt range of -15 to 45, a donut keeps 0 to 40, and a
        /// cookie goes through InitCookie. A recipe type not listed in the switch loads no model.
        /// </summary>
        void InitRecipe()
        {
            if(m_RecipeObject != null)
            {
                Destroy(m_RecipeObject);
                // Unloading after Destroy lets assets used only by the previous recipe be released
                // before the next model is instantiated.
                Resources.UnloadUnusedAssets();
                m_RecipeObject = null;
            }
            // Each recipe starts from the default tilt range; only cupcakes and drinks widen it.
            m_MaxCameraAngle = 40;
            m_MinCameraAngle = 0;
            switch (m_CurRecipeItemData.m_RecipeType)
            {
                case RecipeType.RecipeType_BirthdayCake:
                case RecipeType.RecipeType_WeddingCake:
                case RecipeType.RecipeType_PrincessCake:
                    InitCake();
                    break;
                case RecipeType.RecipeType_CupCake:
                case RecipeType.RecipeType_Juice:
                case RecipeType.RecipeType_Donuts:
                    {
                        InitDonuts();
                        // Donuts share the dough loader with cupcakes and juice but keep the
                        // default tilt range.
                        if(m_CurRecipeItemData.m_RecipeType != RecipeType.RecipeType_Donuts)
                        {
                            m_MaxCameraAngle = 45;
                            m_MinCameraAngle = -15;
                        }
                    }
                    break;
                case RecipeType.RecipeType_Cookie:
                    InitCookie();
                    break;
            }
        }

        /// <summary>
        /// Places the two guide sprites over 3D anchor points. Cake recipes use the cake anchors,
        /// and cupcake, juice, donut and cookie recipes use the dough anchors. Once the recorded
        /// guide state is over, the guides hide themselves after five seconds. Otherwise they stay
        /// until hideGuide runs or a drag in the matching direction hides them.
        /// </summary>
        public void initGuide()
        {
            Vector3 roatePosition = Vector3.zero;
            Vector3 cameraRotatePosition = Vector3.zero;

            switch ( m_CurRecipeItemData.m_RecipeType )
            {
                case RecipeType.RecipeType_BirthdayCake:
                case RecipeType.RecipeType_WeddingCake:
                case RecipeType.RecipeType_PrincessCake:
                    {
                        // Converts a world point seen by the main camera into the UI camera's
                        // world space. WorldToScreenPoint gives pixel x, y and a depth z, and
                        // ScreenToWorldPoint on the UI camera uses that z as the distance from the
                        // UI camera.
                        roatePosition = TallenorMainController.UICamera.ScreenToWorldPoint( TallenorMainController.MainCamera.WorldToScreenPoint( m_CakeRotatePos.position ) );
                        cameraRotatePosition = TallenorMainController.UICamera.ScreenToWorldPoint( TallenorMainController.MainCamera.WorldToScreenPoint( m_CakeCameraRotatePos.position ) );
                    }
                    break;
                case RecipeType.RecipeType_CupCake:
                case RecipeType.RecipeType_Juice:
                case RecipeType.RecipeType_Donuts:
                case RecipeType.RecipeType_Cookie:
                    {
                        roatePosition = TallenorMainController.UICamera.ScreenToWorldPoint( TallenorMainController.MainCamera.WorldToScreenPoint( m_DoughRotatePos.position ) );
                        cameraRotatePosition = TallenorMainController.UICamera.ScreenToWorldPoint( TallenorMainController.MainCamera.WorldToScreenPoint( m_DoughCameraRotatePos.position ) );
                    }
                    break;
            }
            m_CakeRotateGuide.transform.position = roatePosition;
            m_CameraRotateGuide.transform.position = cameraRotatePosition;

            m_CakeRotateGuide.gameObject.SetActive( true );
            m_CameraRotateGuide.gameObject.SetActive( true );

            if ( TallenorRoot.GetInstance<GameRecordStateModel>().isGuideOver == true)
            {
                StartCoroutine( AutoHideGuid() );
            }
        }

        /// <summary>
        /// Runs as a coroutine on this component, so deactivating or destroying the view before
        /// five seconds stops the hide.
        /// </summary>
        IEnumerator AutoHideGuid()
        {
            yield return new WaitForSeconds( 5 );
            hideGuide();
        }

        /// <summary>
        /// The null checks let this run even after the guide objects have been destroyed.
        /// </summary>
        public void hideGuide()
        {
            if ( m_CameraRotateGuide != null )
            {
                m_CameraRotateGuide.gameObject.SetActive( false );
            }
            if ( m_CakeRotateGuide != null )
            {
                m_CakeRotateGuide.gameObject.SetActive( false );
            }
        }

        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }
        [Inject]
        public DownEventSignal m_DownEventSignal { get; set; }
        [Inject]
        public UpEventSignal m_UpEventSignal { get; set; }

        /// <summary>
        /// Set when a touch or drag starts on the UI collider, and cleared when a drag ends. While
        /// true, drag updates are ignored so UI input does not also turn the scene.
        /// </summary>
        bool isUGUITouched = false;

        /// <summary>
        /// Touches on the UI collider stop here. In the 3D decoration category, the touched
        /// decoration is picked and its drag begins at once. Later drag updates then go to that
        /// decoration instead of rotating anything.
        /// </summary>
        void OnSceneDown(FingerDownEvent down)
        {
            isUGUITouched = CCCollider.IsTouchCollider(TallenorMainController.UICamera, m_UICollider);
            if (isUGUITouched)
            {
                return;
            }
            if (m_Category == DecorationCategory.Cake_Decoration3D)
            {
                m_DecorationCollider = CakeDecorationCollider.GetTouchDecoration();
                if (m_DecorationCollider != null)
                {
                    m_DecorationCollider.OnDrag();
                }
            }
        }
        void OnSceneUp (FingerUpEvent up)
        {
            
        }

        /// <summary>
        /// Set at drag start from the same horizontal test as m_DragMoveType. When true, the auto
        /// spin is paused for the drag.
        /// </summary>
        bool m_IsDragRotating = false;
        /// <summary>
        /// Non-null from finger down until the drag ends. It takes priority over ribbon dragging
        /// and over rotation in OnSceneDrag.
        /// </summary>
        CakeDecorationCollider m_DecorationCollider;
        /// <summary>
        /// When non-null, drag updates move m_RibbonIcon to the pointer instead of rotating the
        /// recipe or camera.
        /// </summary>
        CakeRibbonTag m_RibbonTag;
        /// <summary>
        /// The direction is chosen once at Started by comparing the sizes of the first delta's
        /// components. For example, a delta of (5, 2) gives Horizontal and spins the recipe parent,
        /// while (1, 4) gives Vertical and tilts the camera. A tie such as (3, 3) counts as
        /// Vertical. Started does nothing more if the UI was hit or a decoration or ribbon drag is
        /// already active.
        /// </summary>
        void OnSceneDrag (DragGesture pDragGesture)
        {
            if (!m_EnableTouch)
            {
                return;
            }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isUGUITouched = CCCollider.IsTouchCollider(TallenorMainController.UICamera, m_UICollider);
                    if (isUGUITouched)
                    {
                        return;
                    }
                    if (m_DecorationCollider != null)
                    {
                        return;
                    }
                    if (m_RibbonTag != null)
                    {
                        return;
                    }
                    m_IsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
                    if (m_IsDragRotating)
                    {
                        // The auto spinner is switched off during a manual horizontal spin so the
                        // two rotations do not add up. Ended restores it from m_RotateEnable.
                        m_CakeRotate.enabled = false;
                    }
                    m_DragMoveType = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y)? DragMoveType.Horizontal : DragMoveType.Vertical;
                    // The first drag in each direction hides the matching guide, so each guide
                    // disappears once the player has tried that gesture.
                    if ( m_DragMoveType == DragMoveType.Horizontal )
                    {
                        m_RotateGuideEnable = false;
                        m_CakeRotateGuide.gameObject.SetActive( false );
                    }
                    if ( m_DragMoveType == DragMoveType.Vertical )
                    {
                        m_RotateCameraGuideEnable = false;
                        m_CameraRotateGuide.gameObject.SetActive( false );
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    {
                        if (isUGUITouched)
                        {
                            return;
                        }
                        if (m_DecorationCollider != null)
                        {
                            m_DecorationCollider.OnDrag();
                            return;
                        }
                        if (m_RibbonTag != null)
                        {
                            m_RibbonIcon.transform.position = CCTool.GetScreenToUIWorldPos(Input.mousePosition);
                            return;
                        }
                        if (m_DragMoveType == DragMoveType.Horizontal)
                        {

                            // Spins around the local Y axis by -0.3 degrees per unit of horizontal
                            // delta. A delta of 10 turns the recipe by -3 degrees.
                            m_RecipeParent.transform.Rotate(0, pDragGesture.DeltaMove.x * -0.3f, 0);
                        }
                        else if (m_DragMoveType == DragMoveType.Vertical && !m_InMoveCamera && m_CameraRotateEnable)
                        {
                            // The angle is tracked in m_CurCameraAngle and clamped, and only the
                            // clamped change is applied. For example, at 38 with a maximum of 40,
                            // a y delta of -50 adds 5. The angle clamps to 40, so the camera
                            // orbits the recipe by 2 degrees around Vector3.left.
                            float add = pDragGesture.DeltaMove.y * -0.1f;
                            float oldAngle = m_CurCameraAngle;
                            m_CurCameraAngle = Mathf.Clamp(m_CurCameraAngle + add, m_MinCameraAngle, m_MaxCameraAngle);
                            float deltaAngle = m_CurCameraAngle - oldAngle;
                            // At a limit the clamped change is zero, and break leaves the switch
                            // without moving the camera.
                            if (deltaAngle == 0)
                            {
                                break;
                            }
                            Camera.main.transform.RotateAround(m_RecipeObject.transform.position, Vector3.left, deltaAngle);
                        }
                    }
                    break;
                // Finishes any decoration drag and releases it. Auto spin is restored only if this
                // drag was horizontal, since only Started of a horizontal drag pauses it.
                case ContinuousGesturePhase.Ended:
                    isUGUITouched = false;
                    if (m_DecorationCollider != null)
                    {
                        m_DecorationCollider.OnDragEnd();
                        m_DecorationCollider = null;
                    }
                    if (m_DragMoveType == DragMoveType.Horizontal)
                    {
                        m_CakeRotate.enabled = m_RotateEnable;
                    }
                    m_DragMoveType = DragMoveType.None;
                    break;
            }
        }

        /// <summary>
        /// Delegates to the Cake3DControl that InitCakeInfo finds. Only the cake loader sets that
        /// field.
        /// </summary>
        public bool IsTouch()
        {
            return m_Cake3DControl.IsTouch();
        }

        /// <summary>
        /// Tests the top collider at the pointer position shifted by pOffset, in screen space, so
        /// callers can probe a point near the finger.
        /// </summary>
        public bool IsTouchTop(Vector3 pOffset)
        {
            return CCCollider.GetHitEnable(m_TopCollider, Input.mousePosition + pOffset);
        }

        /// <summary>
        /// Uses the same main-camera-to-UI-camera projection as initGuide, so UI elements can be
        /// placed over the cake top.
        /// </summary>
        public Vector3 GetTopColliderUIPos()
        {
            Vector3 pos = TallenorMainController.MainCamera.WorldToScreenPoint(m_TopCollider.transform.position);
            return TallenorMainController.UICamera.ScreenToWorldPoint(pos);
        }

        public Vector3 GetRecipeUIPos()
        {
            Vector3 pos = TallenorMainController.MainCamera.WorldToScreenPoint(m_RecipeObject.transform.position);
            
            return TallenorMainController.UICamera.ScreenToWorldPoint(pos);
        }

        /// <summary>
        /// Stores the flag as well as applying it, because the end of a horizontal drag resets
        /// m_CakeRotate.enabled from the stored value.
        /// </summary>
        public void SetAutoRotateEnable(bool enable)
        {
            m_RotateEnable = enable;
            m_CakeRotate.enabled = enable;
        }
        public void SetCameraRotateEnable(bool enable)
        {
            m_CameraRotateEnable = enable;
        }

        /// <summary>
        /// Anchors used by initGuide. The cake pair is used for cake recipes and the dough pair for
        /// the rest.
        /// </summary>
        [SerializeField]
        Transform m_CakeRotatePos;
        [SerializeField]
        Transform m_CakeCameraRotatePos;

        [SerializeField]
        Transform m_DoughRotatePos;
        [SerializeField]
        Transform m_DoughCameraRotatePos;

        /// <summary>
        /// The category is stored only after the camera tween finishes, so the 3D decoration touch
        /// check in OnSceneDown takes effect once the view has settled. The guide is controlled by
        /// m_ShowGuide, not by pShowGuide. Frosting initializes the color manager. Any other
        /// category unloads it, and the pattern category first initializes the pattern control.
        /// </summary>
        public IEnumerator SetCakeCategory(DecorationCategory category, bool pShowGuide = false)
        {
            yield return StartCoroutine(MoveCamera(category));
            m_Category = category;
            Debug.LogError("pShowGuide is : " + pShowGuide);
            if (m_ShowGuide)
            {
                m_ShowGuide = false;
                initGuide();
            }
            if (category == DecorationCategory.Cake_Frosting)
            {
                m_ColorManager.Init(this);
            }
            else
            {
                if (category == DecorationCategory.Cake_Patten)
                {
                    m_PattenControl.Init();
                }
                if (m_ColorManager != null)
                {
                    m_ColorManager.UnLoad();
                }
            }
        }

        /// <summary>
        /// Read by OnSceneDown to decide whether a touch can pick a decoration.
        /// </summary>
        DecorationCategory m_Category;

        /// <summary>
        /// True for the whole camera tween and its wait. While true, vertical drags do not tilt the
        /// camera.
        /// </summary>
        bool m_InMoveCamera;
        /// <summary>
        /// Chooses a target camera pose from the category and then from the frosting or recipe
        /// type. The camera position and rotation are tweened linearly over 0.5 seconds. Cake 3D
        /// and topper categories use the top pose for the frosting type, with wedding as the
        /// fallback. Cupcake, drink, dough and cookie categories use the juice or cupcake pose,
        /// with doughnut as the fallback. Any other category uses the default cake pose for the
        /// frosting type.
        /// </summary>
        public IEnumerator MoveCamera(DecorationCategory cur)
        {
            m_InMoveCamera = true;
            // The frosting type is read fresh from the global recipe data, while the recipe type
            // comes from the data cached in Init.
            CakeFrostingType frostingType = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_CakeFrostingType;
            RecipeType rType = m_CurRecipeItemData.m_RecipeType;
            switch (cur)
            {
                case DecorationCategory.Cake_Decoration3D:
                case DecorationCategory.Cake_Topper:
                    {
                        if ( frostingType == CakeFrostingType.FrostingType_Birthday )
                        {
                            CCAction.MoveLocal( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraTopPos_Birthday, 0.5f, LeanTweenType.linear );
                            CCAction.RotateTo( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraTopRotation_Birthday, 0.5f, LeanTweenType.linear );
                        }
                        else if ( frostingType == CakeFrostingType.FrostingType_Princess )
                        {
                            CCAction.MoveLocal( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraTopPos_Princess, 0.5f, LeanTweenType.linear );
                            CCAction.RotateTo( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraTopRotation_Princess, 0.5f, LeanTweenType.linear );
                        }
                        else
                        {
                            CCAction.MoveLocal( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraTopPos_Wedding, 0.5f, LeanTweenType.linear );
                            CCAction.RotateTo( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraTopRotation_Wedding, 0.5f, LeanTweenType.linear );
                        }
                    }
                    break;
                case DecorationCategory.CupCake_Frosting:
                case DecorationCategory.CupCake_Decoration3D:
                case DecorationCategory.CupCake_Topper:
                case DecorationCategory.Drink_Straw:
                case DecorationCategory.Dough_Frosting:
                case DecorationCategory.Dough_Decoration3D:
                case DecorationCategory.Cookie_Frosting:
                case DecorationCategory.Cookie_Decoration3D:
                    {
                        if (rType == RecipeType.RecipeType_Juice)
                        {
                            CCAction.MoveLocal(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultPos_Juice, 0.5f, LeanTweenType.linear);
                            CCAction.RotateTo(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultRotation_Juice, 0.5f, LeanTweenType.linear);
                        }
                        else if ( rType == RecipeType.RecipeType_CupCake)
                        {
                            CCAction.MoveLocal(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultPos_CupCake, 0.5f, LeanTweenType.linear);
                            CCAction.RotateTo(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultRotation_CupCake, 0.5f, LeanTweenType.linear);
                        }
                        else
                        {
                            CCAction.MoveLocal( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultPos_Doughnut, 0.5f, LeanTweenType.linear );
                            CCAction.RotateTo( Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultRotation_Doughnut, 0.5f, LeanTweenType.linear );
                        }
                    }
                    break;
                default:
                    {
                        if (frostingType == CakeFrostingType.FrostingType_Birthday)
                        {
                            CCAction.MoveLocal(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultPos_Birthday, 0.5f, LeanTweenType.linear);
                            CCAction.RotateTo(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultRotation_Birthday, 0.5f, LeanTweenType.linear);
                        }
                        else if (frostingType == CakeFrostingType.FrostingType_Princess)
                        {
                            CCAction.MoveLocal(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultPos_Pricess, 0.5f, LeanTweenType.linear);
                            CCAction.RotateTo(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultRotation_Pricess, 0.5f, LeanTweenType.linear);
                        }
                        else
                        {
                            CCAction.MoveLocal(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultPos_Wedding, 0.5f, LeanTweenType.linear);
                            CCAction.RotateTo(Camera.main.gameObject, GameBakeryCommonData.DecorationCameraDefaultRotation_Wedding, 0.5f, LeanTweenType.linear);
                        }
                    }
                    break;
            }
            // The wait matches the 0.5 second tween length. After it, the new pose becomes the
            // zero point for tilt, so m_CurCameraAngle restarts at 0.
            yield return new WaitForSeconds(0.5f);
            m_CurCameraAngle = 0;
            m_InMoveCamera = false;
        }

        /// <summary>
        /// Guarded because only the cake loader finds a top collider. InitCakeInfo leaves it
        /// inactive until this is called with true.
        /// </summary>
        public void SetTopColliderEnable(bool enable)
        {
            if(m_TopCollider != null)
            {
                m_TopCollider.gameObject.SetActive(enable);
            }
        }

        public void CleanAsset()
        {
            if(m_ColorManager != null)
            {
                m_ColorManager.CleanAsset();
            }
            if (mCurMakeupPattern != null)
            {
                mCurMakeupPattern = null;
            }
        }

        /// <summary>
        /// The same index selects both the frosting pattern and the color on the color manager.
        /// </summary>
        public void SetFrostingTexture(int index)
        {
            m_ColorManager.SetCurrentPattern(index);
            m_ColorManager.SetColorIndex(index);
        }

        public void RandomFrostingBrush()
        {
            // The integer overload of Random.Range excludes its maximum, so the brush is 1, 2 or
            // 3.
            int brushIndex = UnityEngine.Random.Range(1, 4);
            m_ColorManager.SetBrush(brushIndex);
        }

        TallenorMakeupPattern mCurMakeupPattern;
        /// <summary>
        /// Loads the frosting texture for the current frosting type and index from Resources and
        /// wraps it in a pattern that fills the canvas area. The loaded asset is then unloaded.
        /// </summary>
        public void SetMakeupPattern(int pIndex)
        {
            CakeFrostingType cakeFrostingType = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_CakeFrostingType;
            Texture2D pattern = Resources.Load<Texture2D>(bakeryCommonData.GetFrostingTexturePath(cakeFrostingType, pIndex));
            mCurMakeupPattern = new TallenorMakeupPattern(pattern, TallenorMakeupPattern.FillMode.CanvasArea);
            Resources.UnloadAsset(pattern);
        }

        public TallenorMakeupPattern CurMakeupPattern
        {
            get { return mCurMakeupPattern; }
        }

        /// <summary>
        /// Choosing the current index does nothing. Otherwise the old cream is destroyed and its
        /// button count reset, the new cream is loaded unless the index is 0, and the matching
        /// button count is used. For example, going from 2 to 3 resets button 2 and uses button 3.
        /// Choosing 0 removes the cream and uses the button with index 0 if one exists.
        /// </summary>
        public void SetTopCream(int index )
        {
            if ( m_TopCreamIndex == index )
            {
                return;
            }
            if ( m_TopCreamObject != null )
            {
                Destroy( m_TopCreamObject );
                for ( int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
                {
                    if ( m_CakeDecorationUIControl.m_CurItemButtons[ i ].ItemData.index == m_TopCreamIndex )
                    {
                        m_CakeDecorationUIControl.m_CurItemButtons[i].SetResetItemCount();
                        break;
                    }
                }
            }
            m_TopCreamIndex = index;
            if (m_TopCreamIndex != 0)
            {
                CakeFrostingType frostingType = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_CakeFrostingType;
                // Parented to the recipe model and keeping the prefab's local transform, so the
                // cream turns with the cake.
                m_TopCreamObject = TallenorLoad.Instantiate(bakeryCommonData.GetTopCreamName(frostingType, index), m_RecipeObject.transform, TallenorLoad.TransStayOption.Local);
            }

            for (int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
            {
                if (m_CakeDecorationUIControl.m_CurItemButtons[ i ].ItemData.index == m_TopCreamIndex)
                {
                    m_CakeDecorationUIControl.m_CurItemButtons[i].SetUseItemCount();
                    break;
                }
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// For birthday frosting, index 1 opens the photo flow instead of loading a topper. On a
        /// granted Android camera permission the camera control is shown, and the selection changes
        /// only later in setPhotoTopper. This check comes before the equality test, so choosing 1
        /// again reopens the camera every time.
        /// </summary>
        public void SetTopper(int index)
        {
            CakeFrostingType frostingType = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_CakeFrostingType;
            if (frostingType == CakeFrostingType.FrostingType_Birthday && index == 1)
            {
                TallenorPluginManager pluginManager = TallenorMainController.PluginManager;
                pluginManager.StartCoroutine(
                    pluginManager.RequestPermission(
                        "android.permission.CAMERA",
                        GameLocalization.Get("txt_permission_rationale_use_camera"),
                        delegate(bool passed)
                        {
                            if (passed)
                            {
                                // Open up camera
                                mCameraControl.gameObject.SetActive(true);
                                mCameraControl.Init();
                            }
                        }
                    ));
                Resources.UnloadUnusedAssets();
                return;
            }
            // Apart from the photo case, the steps match SetTopCream: reset the old button, load
            // the new topper unless the index is 0, and use the new button.
            if (m_TopIndex == index)
            {
                return;
            }
            if (m_TopperObject != null)
            {
                Destroy(m_TopperObject);
                for (int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
                {
                    if (m_CakeDecorationUIControl.m_CurItemButtons[ i ].ItemData.index == m_TopIndex)
                    {
                        m_CakeDecorationUIControl.m_CurItemButtons[i].SetResetItemCount();
                        break;
                    }
                }
            }
            m_TopIndex = index;
            if (m_TopIndex != 0)
            {
                // Adding a topper sets the spin parent back to zero rotation, undoing any manual
                // or automatic spin.
                m_CakeRotate.transform.localEulerAngles = Vector3.zero;
                m_TopperObject = TallenorLoad.Instantiate(bakeryCommonData.GetTopperName(frostingType, index), m_RecipeObject.transform, TallenorLoad.TransStayOption.Local);
            }

            for (int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
            {
                if (m_CakeDecorationUIControl.m_CurItemButtons[ i ].ItemData.index == m_TopIndex)
                {
                    m_CakeDecorationUIControl.m_CurItemButtons[i].SetUseItemCount();
                    break;
                }
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Replaces any current topper with the photo topper at index 1, which receives the
        /// captured texture, then marks button 1 used and spawns a particle effect under the
        /// recipe. The prefab is instantiated with the Non stay option, unlike the Local option
        /// used in SetTopper.
        /// </summary>
        public void setPhotoTopper(Texture2D pTexture)
        {
            if (m_TopperObject != null)
            {
                Destroy(m_TopperObject);
                for (int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
                {
                    if (m_CakeDecorationUIControl.m_CurItemButtons[i].ItemData.index == m_TopIndex)
                    {
                        m_CakeDecorationUIControl.m_CurItemButtons[i].SetResetItemCount();
                        break;
                    }
                }
            }
            // Tilts the camera straight to the maximum angle. For example, from 10 with a maximum
            // of 40 it orbits by 30 degrees, this time around m_CameratRototate rather than the
            // recipe position used by drags.
            float oldAngle = m_CurCameraAngle;
            m_CurCameraAngle = m_MaxCameraAngle;
            float deltaAngle = m_CurCameraAngle - oldAngle;
            if (deltaAngle != 0)
            {
                Camera.main.transform.RotateAround(m_CameratRototate.position, Vector3.left, deltaAngle);
            }

            m_TopIndex = 1;
            CakeFrostingType frostingType = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_CakeFrostingType;
            m_TopperObject = TallenorLoad.Instantiate(bakeryCommonData.GetTopperName(frostingType, m_TopIndex), m_RecipeObject.transform, TallenorLoad.TransStayOption.Non);
            m_TopperObject.GetComponent<CakePhotoTopperView>().setCamerPhoto(pTexture);

            for (int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
            {
                if (m_CakeDecorationUIControl.m_CurItemButtons[i].ItemData.index == m_TopIndex)
                {
                    m_CakeDecorationUIControl.m_CurItemButtons[i].SetUseItemCount();
                    break;
                }
            }

            TallenorLoad.Instantiate("cake_particle_01", m_RecipeObject.transform, TallenorLoad.TransStayOption.Non);
        }

        public void ClickPhotoBackButton()
        {
            mCameraControl.exit();
            mCameraControl.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns true when the back press was used to close an open photo camera, so the caller
        /// can skip its own back handling.
        /// </summary>
        public bool OnBackButtonClick()
        {
            if (mCameraControl.gameObject.activeSelf)
            {
                ClickPhotoBackButton();
                return true;
            }
            else
            {
                return false;
            }
        }

        public void ClickPhotoCameraButton()
        {
            // Captures an 800-pixel-wide RGB24 screenshot through the UI camera, then closes the
            // camera view once the topper has the image.
            Texture2D pTexture = CCShot.GetScreenShotWithWidth(800, TallenorMainController.UICamera, TextureFormat.RGB24);
            setPhotoTopper(pTexture);
            mCameraControl.exit();
            mCameraControl.gameObject.SetActive(false);
        }

        public void ClickPhotoSwitchCamera()
        {
            mCameraControl.SwitchCamera();
        }

        /// <summary>
        /// Resets the count on the first item button whose data index matches. If none matches,
        /// nothing changes.
        /// </summary>
        public void ResetItemCount( int index )
        {
            for ( int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++ )
            {
                if ( m_CakeDecorationUIControl.m_CurItemButtons[ i ].ItemData.index == index )
                {
                    m_CakeDecorationUIControl.m_CurItemButtons[ i ].SetResetItemCount();
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the count on the first matching item button. This pairs with ResetItemCount for
        /// decorations managed outside this class.
        /// </summary>
        public void UseItemCount( int index )
        {
            for (int i = 0; i < m_CakeDecorationUIControl.m_CurItemButtons.Count; i++)
            {
                if (m_CakeDecorationUIControl.m_CurItemButtons[ i ].ItemData.index == index)
                {
                    m_CakeDecorationUIControl.m_CurItemButtons[ i ].SetUseItemCount();
                    break;
                }
            }
        }

        [SerializeField]
        PhotoCameraControl mCameraControl;

        [SerializeField]
        GameCakeDecorationUIControl m_CakeDecorationUIControl;

        /// <summary>
        /// Spinning parent of cake models. Manual horizontal drags pause its automatic rotation,
        /// and SetTopper zeroes its local rotation.
        /// </summary>
        [SerializeField]
        CCRotate m_CakeRotate;

        [SerializeField]
        GameObject m_CakeParentShadow;

        [SerializeField]
        GameObject m_DoughnutParent;

        /// <summary>
        /// Cakes hang under the spinning parent at its local origin with zero rotation, so spin and
        /// toppers line up with the parent. The shadow object is shown only on this path.
        /// </summary>
        private void InitCake()
        {
            m_CakeRotate.gameObject.SetActive(true);
            m_CakeParentShadow.SetActive(true);
            string pPath = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_RecipeItemPath;
            m_RecipeObject = TallenorLoad.Instantiate(pPath, m_CakeRotate.transform, TallenorLoad.TransStayOption.Non);
            m_RecipeObject.transform.localPosition = Vector3.zero;
            m_CakeRotate.transform.localEulerAngles = Vector3.zero;
            InitCakeInfo();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Every lookup expects the cake prefab to contain these components. The ribbon control is
        /// added at runtime rather than taken from the prefab.
        /// </summary>
        private void InitCakeInfo()
        {
            m_ColorManager = m_RecipeObject.GetComponent<CakeColorManager>();
            m_Cake3DControl = m_RecipeObject.GetComponentInChildren<Cake3DControl>();
            m_PattenControl = m_RecipeObject.GetComponentInChildren<CakePattenControl>();
            CakeTopTag topTag = m_RecipeObject.GetComponentInChildren<CakeTopTag>();
            m_TopCollider = topTag.GetComponent<Collider>();
            m_CakePiece = m_RecipeObject.GetComponentInChildren<CakePiectTag>().gameObject;
            m_RibbonControl = m_RecipeObject.AddComponent<CakeRibbonControl>();

            m_TopCollider.gameObject.SetActive(false);
        }

        float m_MinCameraAngle = 0;
        /// <summary>
        /// Tilt in degrees relative to the pose set by the last MoveCamera, kept within the range
        /// set in InitRecipe.
        /// </summary>
        float m_CurCameraAngle;

        CakeColorManager m_ColorManager;

        /// <summary>
        /// Dough-type models sit under the fixed parent with their local transform kept. No cake
        /// components are looked up here, so m_Cake3DControl, m_TopCollider and m_ColorManager are
        /// filled only by the cake loader.
        /// </summary>
        private void InitDonuts()
        {
            m_DoughnutParent.gameObject.SetActive(true);
            string pPath = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_RecipeItemPath;
            m_RecipeObject = TallenorLoad.Instantiate(pPath, m_DoughnutParent.transform, TallenorLoad.TransStayOption.Local);
        }

        /// <summary>
        /// Loads cookies the same way as InitDonuts. Only the camera range handling in InitRecipe
        /// differs between the two.
        /// </summary>
        private void InitCookie()
        {
            m_DoughnutParent.gameObject.SetActive(true);
            string pPath = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID).m_RecipeItemPath;
            m_RecipeObject = TallenorLoad.Instantiate(pPath, m_DoughnutParent.transform, TallenorLoad.TransStayOption.Local);
        }
    }
}
