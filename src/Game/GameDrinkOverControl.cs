/*
 * Runs the drink filling step. Start applies the recipe's colour materials, moves the camera and
 * spawns the cup selection UI. Once EndSelectDrink finds a cup in every slot, initButter
 * subscribes to finger events and changeButter brings the camera and juicer to slot 0. Each tap on
 * the juicer collider while m_CanTap is set plays the pour for the current slot and advances
 * m_CurButterIndex. After the fourth pour, Finished slides the juicer away, dispatches
 * CakeStep.Mix_Fruit and destroys this object and the UI. m_CanTap stays false during every camera
 * move and pour, so taps count only between steps.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using TabTale;

namespace Game
{
    public class GameDrinkOverControl : GameView
    {
        public GameDrinkPourItem[] m_DrinkPourItems;
        public Transform guideTrans;

        [Inject] public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        private GameDrinkItemUIControl m_DrinkPourItemUIControl ;
        [SerializeField] private SkinnedMeshRenderer m_JuiceMeshRenderer ;
        [SerializeField] private SkinnedMeshRenderer m_ButterRenderer ;

        private bool m_CanTap = false ;
        private bool m_CanPour = false ;
        [SerializeField] private GameDrinkJuicerExtrudeItem m_BatterExtrude ;
        [SerializeField] private Collider mBatterExtrudeCollider;

        int m_MaxFrame ;
        int m_Frame ;
        float m_Anilength ;

        float mTime = 0.0f;

        Vector3[] mCameraPos;
        Vector3[] mCameraRotate;

        int m_CurButterIndex = 0;

        /// <summary>
        /// Loads and instantiates the resource named drink_over without a parent.
        /// </summary>
        public static GameDrinkOverControl Create() {
		    return TallenorLoad.Instantiate<GameDrinkOverControl> ("drink_over", null, TallenorLoad.TransStayOption.Local);
	    }

        protected override void Start() {
            base.Start();
            StartCoroutine(StartPlay());
		}

        /// <summary>
        /// TouchEnable stays false through the 0.8 s camera move and another 0.8 s after the UI is
        /// spawned, so cups cannot be dragged mid transition.
        /// </summary>
        IEnumerator StartPlay() {
            InitColor();
            TallenorMainController.Instance.TouchEnable = false ;
            CCAction.Move(Camera.main.gameObject,new Vector3(-0.324f,1.08f,-1.366f),0.8f);
            CCAction.RotateTo(Camera.main.gameObject,new Vector3(53,-180,0),0.8f) ;
            yield return new WaitForSeconds(0.8f) ;
            m_DrinkPourItemUIControl = TallenorLoad.Instantiate<GameDrinkItemUIControl>("JuiceGlass_UI", TallenorMainController.UICamera.transform, TallenorLoad.TransStayOption.Non);
            m_DrinkPourItemUIControl.init(this) ;
            yield return new WaitForSeconds(0.8f);
            TallenorMainController.Instance.TouchEnable = true ;
        }

        /// <summary>
        /// Each material is instantiated from its loaded asset, so later changes touch only this
        /// object's copy. Colour types other than Greend and Yellow leave both renderers unchanged.
        /// </summary>
        public void InitColor(){
            GameGlobalData tGameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
            GameRecipeItemData tItemData = tGameGlobalData.GetRecipeItemData(tGameGlobalData.m_CurRecipeItemID);
            switch (tItemData.m_CakeColorType) {
                case CakeColorType.Greend:
                    m_ButterRenderer.material = Instantiate(Resources.Load<Material>("mat_green/juice_002_green"));
                    Material[] tMats = {
                        Instantiate(Resources.Load<Material>("mat_green/fruit_juice_001_01_green")),
                        Instantiate(Resources.Load<Material>("mat_green/fruit_juice_001_green"))
                    };
                    m_JuiceMeshRenderer.materials = tMats;
                    break;
                case CakeColorType.Yellow:
                    m_ButterRenderer.material = Instantiate(Resources.Load<Material>("mat_yellow/juice_002_yellow"));
                    tMats = new Material[] {
                        Instantiate(Resources.Load<Material>("mat_yellow/fruit_juice_001_01_yellow")),
                        Instantiate(Resources.Load<Material>("mat_yellow/fruit_juice_001_yellow"))
                    };
                    m_JuiceMeshRenderer.materials = tMats;
                    break;
            }
        }

        /// <summary>
        /// Every slot is checked, not just the first empty one. Each successful cup drop calls
        /// this, and only the call that finds all slots filled hides the panel and starts pouring.
        /// </summary>
        public void EndSelectDrink(){
            var tSelectDrinkIsFinished = true;
            for (int i = 0; i < m_DrinkPourItems.Length; i++)
            {
                if(!m_DrinkPourItems[i].isHaveDrinkPourItem()){
                    tSelectDrinkIsFinished = false;
                }
            }
            if(tSelectDrinkIsFinished){
                m_DrinkPourItemUIControl.HideUI();
                initButter() ;
            }
        }

        [Inject] public DownEventSignal m_DownEventSignal { get; set; }
		[Inject] public UpEventSignal m_UpEventSignal { get; set; }
        void OnDownEvent(FingerDownEvent pDownEvent)
        {
            // m_CanTap is cleared first, which blocks further taps until changeButter sets it
            // again after the next move.
            if (m_CanTap && CCCollider.IsTouchCollider(Camera.main, mBatterExtrudeCollider)) {
                m_CanTap = false ;
                GameGenericSceneBase.Guide.Hide() ;
                StartCoroutine(playDropAni()) ;
            }
        }

        void OnUpEvent(FingerUpEvent pUpEvent)
        {
            if (m_CanTap){
                m_CanPour = false ;
            }
        }

        /// <summary>
        /// Waits the length of this slot's extrude clip before showing the completion effect. Index
        /// 4 ends the step, so m_DrinkPourItems needs at least four entries to match the four
        /// camera poses.
        /// </summary>
        IEnumerator playDropAni() {
            m_BatterExtrude.playJuicesAni(m_CurButterIndex);
            m_DrinkPourItems[m_CurButterIndex].GetComponentInChildren<GameButterPourItem>().playBatterAni();
            yield return new WaitForSeconds(m_BatterExtrude.getBatterAniLength(m_CurButterIndex));
            m_DrinkPourItems[m_CurButterIndex].GetComponentInChildren<GameButterPourItem>().ShowCompleteEffect();
            m_CurButterIndex ++;
            if(m_CurButterIndex >= 4){
                StartCoroutine(Finished()) ;
            }else{
                StartCoroutine(changeButter()) ;
            }
        }

        /// <summary>
        /// The signal is dispatched and the finger handlers removed before this object and the UI
        /// are destroyed.
        /// </summary>
        IEnumerator Finished(){
            LeanTween.moveLocalX(m_BatterExtrude.gameObject, -1, 0.5f);
            yield return new WaitForSeconds(0.5f);
            Destroy(m_BatterExtrude.gameObject);
            LeanTween.moveLocalX(this.gameObject, 0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            m_FinishedSingal.Dispatch(CakeStep.Mix_Fruit);
            endButter();
            Destroy(this.gameObject) ;
            Destroy(m_DrinkPourItemUIControl.gameObject) ;
        }

        /// <summary>
        /// Camera poses indexed by m_CurButterIndex; all four share one rotation and differ only in
        /// position.
        /// </summary>
        void initButter() {
            mCameraPos = new Vector3[4];
            mCameraRotate = new Vector3[4];
            mCameraPos[0] = new Vector3(-0.298f,0.909f,-1.457f);
            mCameraRotate[0] = new Vector3(30,-180,0);

            mCameraPos[1] = new Vector3(-0.222f,0.896f,-1.392f);
            mCameraRotate[1] = new Vector3(30,-180,0);

            mCameraPos[2] = new Vector3(-0.298f,0.9f,-1.316f);
            mCameraRotate[2] = new Vector3(30,-180,0);

            mCameraPos[3] = new Vector3(-0.37f,0.9f,-1.388f);
            mCameraRotate[3] = new Vector3(30,-180,0);

            m_DownEventSignal.AddListener(OnDownEvent);
            m_UpEventSignal.AddListener(OnUpEvent);
            m_BatterExtrude.gameObject.SetActive(true) ;
            m_Frame = 0 ;
            m_CurButterIndex = 0 ;
            m_MaxFrame = (int)(m_Anilength * 30.0f) ;
            m_CanTap = false ;
            m_CanPour = false ;
            mTime = 0.0f ;
            StartCoroutine(changeButter());
        }

        /// <summary>
        /// Over 0.8 s, moves the camera to the pose for m_CurButterIndex and the juicer to that
        /// slot, then shows the tap hint at guideTrans and allows taps again.
        /// </summary>
        IEnumerator changeButter() {
            m_CanTap = false ;
            CCAction.Move(Camera.main.gameObject,mCameraPos[m_CurButterIndex],0.8f) ;
            CCAction.RotateTo(Camera.main.gameObject,mCameraRotate[m_CurButterIndex],0.8f) ;
            LeanTween.move(m_BatterExtrude.gameObject,m_DrinkPourItems[m_CurButterIndex].transform.position,0.8f) ;
            yield return new WaitForSeconds(0.8f) ;
            GameGenericSceneBase.Guide.ShowHandClick(CCTool.GetSceneToUIWorldPos(guideTrans.position)) ;
            mTime = 0.0f;
            m_CanTap = true ;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            endButter() ;
        }

        /// <summary>
        /// Detaches the two finger handlers added in initButter; Finished and RemoveListeners both
        /// call it.
        /// </summary>
        void endButter() {
            m_DownEventSignal.RemoveListener(OnDownEvent);
            m_UpEventSignal.RemoveListener(OnUpEvent);
        }
    }
}
