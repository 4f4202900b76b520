/*
 * Runs the egg step: eggs are brought up over the bowl one at a time, the player flicks each one
 * to crack it, taps to pour it, and after the last egg the step ends. The number of eggs is 2 or 3
 * depending on the current recipe, and Awake trims the list to match. Start moves the camera, then
 * InitScene slides the egg root in and CreateEgg presents the egg at m_CurIndex and advances the
 * index. A fast swipe in OnDrag starts WaitForPlay; once the egg's m_Index is 3 a tap guide leads
 * through OnPourClick to WaitForPour, which presents the next egg or finishes the step.
 * m_InInitEgg and m_InPlayEgg block input throughout.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GameCakeEggControl : CCDragGameView
    {
        private GameCakeEggItem m_CurEggItem;

        [SerializeField]
        private Collider m_BowlCollider;

        [SerializeField]
        private GameObject m_GuideObj;

        [SerializeField]
        private Transform m_EggRoot;

        [SerializeField]
        private List<GameCakeEggItem> m_EggList;

        [SerializeField]
        private GameObject m_Plate;

        /// <summary>
        /// Index of the next egg to present; CreateEgg advances it right away, so after the last
        /// egg it equals m_EggCount.
        /// </summary>
        private int m_CurIndex;

        /// <summary>
        /// Drag guide created in Start and destroyed when the step finishes; m_TouchGuide is the
        /// scene's shared guide used for the tap prompt.
        /// </summary>
        private CakeGuide m_Guide;

        private CCGuideManager m_TouchGuide;

        /// <summary>
        /// Read once in Awake from the current recipe, so the list must be trimmed before any egg
        /// is presented.
        /// </summary>
        private int m_EggCount;

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static GameCakeEggControl Create( Transform parent )
        {
            return TallenorLoad.Instantiate<GameCakeEggControl>("CakeEggControl", parent, TallenorLoad.TransStayOption.Non);
        }
        protected override void Awake()
        {
            base.Awake();
            m_EggCount = GetEggCount();
            // For two-egg recipes the third egg is hidden and removed so the list length matches
            // the count; this indexes slot 2, so the list must hold at least three eggs.
            if (m_EggCount == 2)
            {
                m_EggList[2].Hide();
                m_EggList.RemoveAt(2);
            }
            
            m_EggRoot.gameObject.SetActive(false);
            // The root starts hidden and shifted to local x −0.2 so InitScene can slide it in to
            // 0.
            m_EggRoot.transform.SetLocal_X(-0.2f);
        }

        protected override void Start()
        {
            base.Start();
            m_Guide = CakeGuide.Create(null);
            m_TouchGuide = GameGenericSceneBase.Guide;
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.02f, 0.854f, -1.152f), new Vector3(9.58f, 180, 0), 1.0f, LeanTweenType.linear, () =>
            {
                StartCoroutine(InitScene());
            }));
        }

        private IEnumerator InitScene()
        {
            m_EggRoot.gameObject.SetActive(true);
            LeanTween.moveLocalX(m_EggRoot.gameObject, 0,0.5f);
            yield return new WaitForSeconds(0.5f);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Egg_MoveIn);
            yield return new WaitForSeconds(0.4f);
            CreateEgg();
        }

        private Vector3 m_Drag_Start_Pos;

        private Vector3 pos_start = new Vector3(-0.164f, 0.239f, -0.005f);

        private bool m_InInitEgg;

        private bool m_InDragEgg;

        private bool m_InPlayEgg;

        private void CreateEgg()
        {
            // Input stays blocked until the egg finishes moving up and the guide appears.
            m_InInitEgg = true;
            m_CurEggItem = m_EggList[m_CurIndex];
            // GetEggPos reads m_CurIndex before the increment below, so each egg gets its own spot
            // in the bowl.
            m_CurEggItem.SetEndPos(pos_start,GetEggPos());
            CCAction.RotateTo(m_CurEggItem.gameObject, new Vector3(-47.28708f, -32.09726f, 56.40627f), 0.5f, LeanTweenType.linear);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Egg_MoveUp);
            LeanTween.moveLocal(m_CurEggItem.gameObject, pos_start, 0.5f).setOnComplete((object t) =>
            {
                m_InInitEgg = false;
                Vector3 start = CCTool.GetSceneToUIWorldPos(m_CurEggItem.Collider.transform.position);
                Vector3 end = CCTool.GetSceneToUIWorldPos(m_GuideObj.transform.position);
                m_Guide.ShowDragGuide(start,end);
            });
            // Advanced immediately rather than in the tween callback.
            m_CurIndex++;
        }

        private IEnumerator WaitForPlay()
        {
            // Blocks input while the hit animation plays.
            m_InPlayEgg = true;
            m_Guide.Stop();
            yield return StartCoroutine( m_CurEggItem.PlayHit() );
            m_InPlayEgg = false;
            if (m_CurEggItem.m_Index == 3)
            {
                // Input stays blocked until the tap guide is clicked; for any other m_Index the
                // drag guide is shown again for another flick.
                m_InPlayEgg = true;
                Vector3 pos = CCTool.GetSceneToUIWorldPos(m_CurEggItem.Collider.transform.position);
                m_TouchGuide.ShowTouch(pos, OnPourClick, new Vector2(200, 160));
            }
            else
            {
                Vector3 start = CCTool.GetSceneToUIWorldPos(m_CurEggItem.Collider.transform.position);
                Vector3 end = CCTool.GetSceneToUIWorldPos(m_GuideObj.transform.position);
                m_Guide.ShowDragGuide(start, end);
            }
        }

        protected override void OnDrag(DragGesture pDragGesture)
        {
            
            if (m_InInitEgg)
            {
                return;
            }
            if (m_InPlayEgg)
            {
                return;
            }
            if (m_CurEggItem == null)
            {
                return;
            }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    {
                        // A drag counts only if the egg reports that touch is enabled at its
                        // start.
                        m_InDragEgg = m_CurEggItem.GetTouchEnable();
                        if (m_InDragEgg)
                        {
                            m_Guide.SetDragPress(true);
                        }
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    {
                        if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                        {
                            return;
                        }
                        if (!m_InDragEgg)
                        {
                            return;
                        }
                        // Speed is distance over time since the gesture began; 180 units in 0.25 s
                        // gives 720, which passes both mid-drag limits.
                        float distance = (pDragGesture.Position - pDragGesture.StartPosition).magnitude;
                        float speed = distance / (Time.time - pDragGesture.StartTime);
                        if (distance > 150 && speed > 550)
                        {
                            m_InDragEgg = false;
                            m_Guide.SetDragPress(false);
                            StartCoroutine(WaitForPlay());
                        }
                    }
                    break;
                case ContinuousGesturePhase.Finished:
                    if (m_InDragEgg)
                    {
                        m_InDragEgg = false;
                        m_Guide.SetDragPress(false);
                        float distance = (pDragGesture.Position - pDragGesture.StartPosition).magnitude;
                        float speed = distance / (Time.time - pDragGesture.StartTime);
                        // At release the limits differ: 250 units in 0.5 s gives a speed of 500,
                        // which passes here but would have failed the mid-drag check of over 550.
                        if (distance > 200 && speed > 300)
                        {
                            m_InDragEgg = false;
                            m_Guide.SetDragPress(false);
                            StartCoroutine(WaitForPlay());
                        }
                    }
                    break;
            }
        }

        private Vector3 GetEggPos()
        {
            // Indices above 2 fall through to the zero vector.
            if(m_CurIndex == 0)
            {
                return new Vector3(-0.002f,0.255f,-0.005f);
            }
            else if (m_CurIndex == 1)
            {
                return new Vector3(-0.030f, 0.255f, 0.03f); 
            }
            else if (m_CurIndex == 2)
            {
                return new Vector3(0.011f, 0.255f, 0.024f); 
            }
            return Vector3.zero;
        }

        private void OnPourClick()
        {
            // Cleared only briefly; WaitForPour sets it again at once.
            m_InPlayEgg = false;
            m_TouchGuide.Hide();
            StartCoroutine(WaitForPour());
        }

        private IEnumerator WaitForPour()
        {
            m_InPlayEgg = true;
            yield return m_CurEggItem.PlayPour();
            m_InPlayEgg = false;
            // True only after the last egg has been presented and poured.
            if (m_CurIndex == m_EggCount)
            {
                Destroy(m_BowlCollider.gameObject);
                Destroy(m_Guide.gameObject);
                // Bowl collider and drag guide are destroyed and listeners removed so no further
                // egg input is handled; the plate slides 0.5 left and destroys itself when the
                // tween ends.
                RemoveListeners();
                float pos_x = m_Plate.transform.localPosition.x;
                LeanTween.moveLocalX(m_Plate, pos_x - 0.5f, 0.5f).setDestroyOnComplete(true);
                yield return new WaitForSeconds(0.5f);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
                m_FinishedSingal.Dispatch(CakeStep.Egg);
            }
            else
            {
                // The camera returns to the egg view before the next egg comes up.
                yield return CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.02f, 0.854f, -1.152f), new Vector3(9.58f, 180, 0), 0.5f, LeanTweenType.linear);
                CreateEgg();
            }
        }

        #region CountEgg
        [Inject]
        public GameGlobalData gameGlobalData { get; set; }

        private int GetEggCount()
        {
            // The four recipes listed use two eggs; every other recipe uses three.
            GameRecipeItemData itemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            switch (itemData.m_RecipeItemID)
            {
                case RecipeItemID.StrawberryBirthdayCake:
                case RecipeItemID.ChocolateBirthdayCake:
                case RecipeItemID.CheeseWeddingCake:
                case RecipeItemID.ChocolateWeddingCake:
                    return 2;
                default:
                    return 3;
            }
        }
        #endregion

    }
}
