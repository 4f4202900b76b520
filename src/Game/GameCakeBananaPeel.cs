/*
 * Runs the banana-peeling step. The camera moves to m_CameraInit, the banana model slides down
 * into view, and a downward drag guide appears. A drag that starts on m_Collider and travels more
 * than 80 pixels plays the next clip, from step_01 to step_04, and drags are blocked while each
 * clip plays. After step_04 the object unsubscribes, creates and starts GameCakeBananaCutControl,
 * and destroys itself. Drag input arrives through the injected DragGestureSignal that AddListeners
 * and RemoveListeners manage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using ZenmeNia;

namespace Game
{
    public class GameCakeBananaPeel : GameView
    {
        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        #region COMPONENT

        [SerializeField]
        private Transform m_GuidePos;
        [SerializeField]
        private Collider m_Collider;
        [SerializeField]
        private GameObject m_MainBanana;

        [SerializeField]
        private Transform m_CameraInit;

        [SerializeField]
        private List<GameObject> m_PeelList;

        private Animation m_Animation;
        private CakeGuide m_Guide;

        #endregion COMPONENT

        #region FIELD

        /// <summary>
        /// True only when the current drag began over m_Collider; drags that start anywhere else
        /// never advance the peel.
        /// </summary>
        private bool m_touch;

        /// <summary>
        /// Start and current pointer positions in screen pixels, used for the 80-pixel threshold.
        /// </summary>
        private Vector3 start;
        private Vector3 end;
        private bool m_InPlay;
        /// <summary>
        /// Index of the next clip, counting from 1; it runs from 1 to 4, and 5 means every clip has
        /// played.
        /// </summary>
        private int m_Index = 1;
        /// <summary>
        /// Starts true, so drags are ignored until Play's camera move and slide-in have both
        /// finished.
        /// </summary>
        private bool m_InInit = true;

        #endregion FIELD

        public static GameCakeBananaPeel Create()
        {
            return TallenorLoad.Instantiate<GameCakeBananaPeel>("cake_banana_peel", null, TallenorLoad.TransStayOption.Local);
        }

        #region LOAD

        protected override void AddListeners()
        {
            base.AddListeners();

            m_dragGestureSignal.AddListener(OnDrag);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            m_dragGestureSignal.RemoveListener(OnDrag);
        }

        protected override void Awake()
        {
            base.Awake();

            m_Animation = GetComponentInChildren<Animation>();
            // The model is hidden and raised to local Y 0.225 so that Play can reveal it and slide
            // it down to 0.
            m_Animation.transform.SetLocal_Y(0.225f);
            m_Animation.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            Play();
        }

        #endregion LOAD

        #region ACTION

        public void OnDrag(DragGesture pDragGesture)
        {
            if (m_InInit || m_InPlay)
            {
                return;
            }

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    m_touch = m_Collider.GetHitEnable(Input.mousePosition);
                    if (m_touch)
                    {
                        start = Input.mousePosition;
                        m_Guide.SetDragPress(true);
                    }
                    break;

                case ContinuousGesturePhase.Updated:
                    end = Input.mousePosition;

                    if (m_touch)
                    {
                        // For example, a start at (100,300) and an end at (100,215) are 85 pixels
                        // apart, which is over 80, so the next clip plays. PlayAnimation sets
                        // m_InPlay before it first yields, so later updates in the same stroke
                        // return early.
                        if ((end - start).magnitude > 80)
                        {
                            if (m_Index <= 4)
                            {
                                StartCoroutine(PlayAnimation());
                            }
                        }
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    if (m_touch)
                    {
                        m_Guide.SetDragPress(false);
                        m_touch = false;
                    }

                    break;
            }
        }

        public void Play()
        {
            m_InInit = true;

            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 1.0f, LeanTweenType.linear, () =>
            {
                m_Animation.gameObject.SetActive(true);
                LeanTween.moveLocalY(m_Animation.gameObject, 0.0f, 0.5f).setOnComplete(() =>
                {
                    m_Guide = CakeGuide.Create();
                    m_Guide.ShowDragGuide(CCTool.GetSceneToUIWorldPos(m_GuidePos.position), GuideArrowType.Down);
                    m_InInit = false;
                });
            }));
        }

        private IEnumerator PlayAnimation()
        {
            m_InPlay = true;

            m_Guide.Stop();

            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Fruit_Peel_Banana, false);

            // The D2 format pads the index to two digits, so index 1 gives "step_01".
            string ani = string.Format("step_{0:D2}", m_Index);

            yield return m_Animation.WaitForPlay(ani);

            m_Guide.SetDragPress(false);

            // Clearing the flag means a held stroke cannot trigger the next clip; the player has
            // to press on the collider again.
            m_touch = false;

            m_Index++;

            if (m_Index > 4)
            {
                StartCoroutine(PlayEnd());
            }
            else
            {
                m_Guide.ShowDragGuide(CCTool.GetSceneToUIWorldPos(m_GuidePos.position), GuideArrowType.Down);
            }

            m_InPlay = false;
        }

        /// <summary>
        /// The guide and listeners are removed before the next step is created and started; yield
        /// break only makes this a coroutine.
        /// </summary>
        private IEnumerator PlayEnd()
        {
            Destroy(m_Guide.gameObject);
            RemoveListeners();

            GameCakeBananaCutControl cutControl = GameCakeBananaCutControl.Create();
            cutControl.Play();

            Destroy(gameObject);
            yield break;
        }

        #endregion ACTION
    }
}
