/*
 * Runs one drag step of a cake scene and reports CakeStep.Lemon_Put through the injected finished
 * signal when it is done. First an intro moves the main camera and slides m_ButterObj to
 * pos_start, and then the player drags m_ButterObj by touch. When the touch reaches
 * m_BowlCollider, Play runs the object's animation and reports the step. OnDrag is fed by the
 * injected drag signal and is gated by three flags: m_InInit during the intro, m_InPlay while Play
 * or MoveBack tweens run, and m_InDrag, which is set only when a drag began on m_DragCollider.
 * Letting go before the bowl sends the object back through MoveBack.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using ZenmeNia;

namespace Game
{
    public class CakeLemonIntoControl : GameView
    {
        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static CakeLemonIntoControl Create(Transform parent)
        {
            // Loads the "lemon_pour" prefab under parent and hands back its CakeLemonIntoControl
            // component.
            return TallenorLoad.Instantiate<CakeLemonIntoControl>("lemon_pour", parent, TallenorLoad.TransStayOption.Local);
        }

        [SerializeField]
        private Collider m_BowlCollider;

        [SerializeField]
        private Collider m_DragCollider;

        [SerializeField]
        private GameObject m_ButterObj;

        [SerializeField]
        private GameObject m_GuideObj;

        /// <summary>
        /// Butter position minus drag collider position, captured in Start. Move adds it back, so
        /// the object keeps the same offset from the touched point instead of snapping its pivot to
        /// the finger.
        /// </summary>
        private Vector3 offset;

        private bool m_InInit = false;
        private bool m_InDrag = false;
        private bool m_InPlay = false;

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

        protected override void Start()
        {
            base.Start();

            offset = m_ButterObj.transform.position - m_DragCollider.transform.position;

            StartCoroutine(InitButter());
        }

        /// <summary>
        /// Rest position in m_ButterObj's local space, used both by the intro slide-in and by
        /// MoveBack.
        /// </summary>
        Vector3 pos_start = new Vector3(0.28f, -0.25f, 0);
        private IEnumerator InitButter()
        {
            // Blocks OnDrag until the camera move and the slide-in have both finished.
            m_InInit = true;

            yield return CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.02f, 1.1f, -1.264f), new Vector3(40f, 180f, 0f), 0.5f, LeanTweenType.linear, null);


            CCAction.MoveLocal(m_ButterObj, pos_start, 0.5f, LeanTweenType.linear);
            // MoveLocal is not awaited, so this wait matches its 0.5 s duration before drags are
            // let through.
            yield return new WaitForSeconds(0.5f);
            m_InInit = false;

            // The guide finger is drawn in UI space, so both scene positions are converted before
            // ShowFinger.
            var start = CCTool.GetSceneToUIWorldPos(m_DragCollider.transform.position);
            var end = CCTool.GetSceneToUIWorldPos(m_GuideObj.transform.position);
            GameGenericSceneBase.Guide.ShowFinger(start, end);

        }

        private void OnDrag(DragGesture pDragGesture)
        {
            if (m_InInit)
                return;

            if (m_InPlay)
                return;

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // A drag counts only if it starts on m_DragCollider; otherwise the Updated and
                    // Ended phases do nothing.
                    m_InDrag = GetTouchEnable();
                    break;

                case ContinuousGesturePhase.Updated:
                    {
                        if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                            return;
                        if (!m_InDrag)
                            return;
                        Move();
                        // Play clears m_InDrag and sets m_InPlay before its first yield, so later
                        // Updated events return early and Play starts only once.
                        if (CCCollider.IsTouchCollider(Camera.main, m_BowlCollider))
                        {
                            StartCoroutine(Play());
                        }
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    {
                        // Play has already cleared m_InDrag, so letting go after reaching the bowl
                        // does not start MoveBack.
                        if (m_InDrag)
                        {
                            m_InDrag = false;
                            StartCoroutine(MoveBack());
                        }
                    }
                    break;

            }
        }


        IEnumerator Play()
        {
            m_InDrag = false;
            m_InPlay = true;
            GameGenericSceneBase.Guide.Hide();
            CCAction.MoveLocal(m_ButterObj, new Vector3(0, 0, 0), 0.3f, LeanTweenType.linear);

            yield return new WaitForSeconds(0.3f);

            // Started without yield, so the camera move runs alongside the animation wait rather
            // than before it.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-0.945f, 1.085f, -1.264f), new Vector3(40f, 180f, 0f), 0.5f, LeanTweenType.linear, null));

            var animation = m_ButterObj.GetComponent<Animation>();
            yield return animation.WaitForPlay();

            CCAction.MoveLocal(m_DragCollider.gameObject, new Vector3(-0.5f, 0.39f, 0.01359008f), 0.3f, LeanTweenType.linear);

            yield return new WaitForSeconds(0.3f);
            m_DragCollider.gameObject.SetActive(false);
            m_BowlCollider.gameObject.SetActive(false);
            m_InPlay = false;

            // The listener is removed before dispatching, so no further drags reach this view once
            // the step is reported.
            m_dragGestureSignal.RemoveListener(OnDrag);
            m_FinishedSingal.Dispatch(CakeStep.Lemon_Put);
        }

        IEnumerator MoveBack()
        {
            // Holding m_InPlay for the 0.3 s return stops a new drag from grabbing the object
            // mid-tween.
            m_InPlay = true;
           
            CCAction.MoveLocal(m_ButterObj, pos_start, 0.3f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.3f);
            m_InPlay = false;
        }

        bool GetTouchEnable()
        {
            return CCCollider.GetHitEnable(m_DragCollider, Input.mousePosition);
        }

        public void Move()
        {
            var touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            // z is the ray parameter, not a coordinate: it is the distance along the ray at which
            // world z equals the drag collider's z. For example, an origin z of -1.264, a collider
            // z of 0 and a direction z of 0.5 give 2.528, and GetPoint(2.528) lands at z = 0.
            var z = (m_DragCollider.transform.position.z - touchRay.origin.z) / touchRay.direction.z;
            m_ButterObj.transform.position = (touchRay.GetPoint(z) + offset);

        }
    }
}
