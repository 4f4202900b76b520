/*
 * Runs one drag-to-pour ingredient step: a prefab picked by the step is loaded, the camera and the
 * draggable item animate into place, and the player drags the item past a target point to start
 * the pour. Start launches InitSugar, which blocks gestures through m_InInit until the item
 * reaches m_DragStart and a finger guide is shown. OnDrag routes gesture phases to OnDragStart,
 * OnDragMove and OnDragEnd, which share m_HitPoint and m_DragOffset so the item follows the finger
 * on a plane of fixed z. When MoveDragRoot sees the item cross m_DragTag, Play runs the pour
 * animation, particles and sound, then dispatches the finished signal with the stored step.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public class GameCakeDragPourControl : GameView
    {
        [SerializeField]
        private Animation m_DragAnimation;

        [SerializeField]
        private ParticleSystem m_Particle;

        [SerializeField]
        private GameObject m_GuideObj;

        [SerializeField]
        private Transform m_CameraInit;

        [SerializeField]
        private Transform m_CameraPlay;

        [SerializeField]
        private Transform m_DragInit;

        [SerializeField]
        private Transform m_DragStart;

        /// <summary>
        /// Drag target: the pour starts once the item is both to the right of and below this point
        /// in world space.
        /// </summary>
        [SerializeField]
        private Transform m_DragTag;

        [HideInInspector]
        public CakeStep m_CakeStep;

        /// <summary>
        /// Optional parent that the whole control is moved under after the pour; set through
        /// SetRotateRoot.
        /// </summary>
        private Transform m_RotateRoot;

        private Vector3 pos_start = new Vector3(0.19f, -0.089f, 0);

        private Collider m_DragCollider;

        private Vector3 offset;

        /// <summary>
        /// True during the intro movement; OnDrag ignores all gestures while it is set.
        /// </summary>
        private bool m_InInit;

        private bool m_InDrag ;

        /// <summary>
        /// True from the start of Play until the pour animation ends; OnDrag ignores all gestures
        /// while it is set.
        /// </summary>
        private bool m_InPlay;

        [SerializeField]
        private GameUVAnimation m_UVAni;

        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        /// <summary>
        /// World point where the press hit the item's collider; its z fixes the plane the item is
        /// dragged along.
        /// </summary>
        private Vector3 m_HitPoint;

        /// <summary>
        /// Offset from the item's position to the grab point, subtracted while dragging so the
        /// grabbed spot stays under the finger.
        /// </summary>
        private Vector3 m_DragOffset;

        /// <summary>
        /// Maps the step to a prefab name and instantiates it under parent; a step with no entry
        /// here returns null, and the step is stored only when a control was created.
        /// </summary>
        public static GameCakeDragPourControl Create(CakeStep step,Transform parent)
        {
            GameCakeDragPourControl ctrl = null;
            if (step == CakeStep.Sugar_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("sugar_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Cocoa_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("cocoa_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Butter_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("butter_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Chocolate_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("chocolate_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.FragranceBottle)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("cake_fragrance_bottle", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Lemon_Put)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("lemon_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Carrot_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("carrot_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Cheese_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("cheese_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.Milk)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("cake_milk", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.BakingPowder_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("baker_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.RainbowSprinkles_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("rainbow_sprinkles_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.ChocolateChips_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("chocolatechip_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            else if (step == CakeStep.RainbowFoodColors_Pour)
            {
                ctrl = TallenorLoad.Instantiate<GameCakeDragPourControl>("rainbow_juice_pour", parent, TallenorLoad.TransStayOption.Local);
            }
            if (ctrl != null)
            {
                ctrl.m_CakeStep = step;
            }
            return ctrl;
        }

        public void SetRotateRoot(Transform root)
        {
            m_RotateRoot = root;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Play removes this same listener itself once the pour ends, so later drags are
            // dropped even before RemoveListeners runs.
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
            // Kept hidden until InitSugar places it at m_DragInit, so it never shows at its prefab
            // position during the camera move.
            m_DragAnimation.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(InitSugar());
		}

        private IEnumerator InitSugar()
        {
            m_InInit = true;
            // The camera move is awaited in full before the item appears.
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 1.0f, LeanTweenType.linear);

            m_DragAnimation.transform.position = m_DragInit.position;
            m_DragAnimation.gameObject.SetActive(true);
            
            // Looked up only after activation, since GetComponentInChildren skips inactive objects
            // by default; this collider is used for hit tests and as the guide's start point.
            m_DragCollider = m_DragAnimation.GetComponentInChildren<Collider>();
            
            LeanTween.move(m_DragAnimation.gameObject, m_DragStart.position, 0.5f);
            // Waits out the 0.5 s move tween before input is allowed.
            yield return new WaitForSeconds(0.5f);
            m_InInit = false;

            // The guide runs from the item's collider to the guide object, both converted into UI
            // space.
            Vector3 start = CCTool.GetSceneToUIWorldPos(m_DragCollider.transform.position);
            Vector3 end = CCTool.GetSceneToUIWorldPos(m_GuideObj.transform.position);
            GameGenericSceneBase.Guide.ShowFinger(start, end);
        }

        private void OnDrag(DragGesture pDragGesture)
        {
            if (m_InInit)
            {
                return;
            }
            if (m_InPlay)
            {
                return;
            }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    OnDragStart();
                    break;
                case ContinuousGesturePhase.Updated:
					// Updates with no movement are skipped so the item is not recomputed for
					// nothing.
					if(pDragGesture.DeltaMove.sqrMagnitude == 0)
					{
						return;
					}
                    OnDragMove();
                    break;
                case ContinuousGesturePhase.Finished:
                    OnDragEnd();
                    break;
            }
        }

        private IEnumerator Play()
        {
            // Flags are switched first so gestures arriving during the pour are ignored.
            m_InDrag = false;
            m_InPlay = true;

            GameGenericSceneBase.Guide.Hide();
            
            // The camera coroutine is started without being awaited; it and the item's move to
            // local zero both take 0.5 s, so the single wait covers both.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraPlay, 0.5f, LeanTweenType.linear));
            CCAction.MoveLocal(m_DragAnimation.gameObject, Vector3.zero, 0.5f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.5f);

            // Particles and sound run as separate coroutines whose delays are counted from this
            // point.
            if (m_Particle != null)
            {
                StartCoroutine(PlayParticle());
            }	
			
            StartCoroutine(PlaySound());
            if (m_UVAni != null)
            {
                m_UVAni.StartShow();
            }
            // Yields until m_DragAnimation.WaitForPlay completes; the UV animation runs only
            // across this span.
            yield return m_DragAnimation.WaitForPlay();
            if (m_UVAni != null)
            {
                m_UVAni.EndShow();
            }
            // Hiding the collider keeps the finished item from being picked up again.
            m_DragCollider.gameObject.SetActive(false);
            m_InPlay = false;
            m_dragGestureSignal.RemoveListener(OnDrag);
            if (m_RotateRoot != null)
            {
                // The control is reparented only when a rotate root was supplied.
                this.transform.parent = m_RotateRoot;
            }

            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
            m_FinishedSingal.Dispatch(m_CakeStep);
			
        }

        private IEnumerator PlaySound()
        {
            // Delays are written as frames at 30 per second, for example 8f/30 is about 0.267 s;
            // rainbow sprinkles play at once, and steps not listed here play no pour sound.
            if (m_CakeStep == CakeStep.FragranceBottle)
            {
                yield return new WaitForSeconds(8f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Oil_Pour);
            }
            else if (m_CakeStep == CakeStep.Lemon_Put || m_CakeStep == CakeStep.Cheese_Pour)
            {
                yield return new WaitForSeconds(10f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Lemon_Pour);
            }
            else if (m_CakeStep == CakeStep.Butter_Pour || m_CakeStep == CakeStep.Chocolate_Pour)
            {
                yield return new WaitForSeconds(15f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Butter_Pour);
            }
            else if (m_CakeStep == CakeStep.Sugar_Pour || m_CakeStep == CakeStep.Cocoa_Pour)
            {
                yield return new WaitForSeconds(24f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Weight_Pour);
            }
            else if (m_CakeStep == CakeStep.Milk)
            {
                yield return new WaitForSeconds(30f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Milk_Pour);
            }
            else if (m_CakeStep == CakeStep.RainbowFoodColors_Pour)
            {
                yield return new WaitForSeconds(15f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Stove_Pour);
            }
            else if (m_CakeStep == CakeStep.RainbowSprinkles_Pour)
            {
                TallenorAudio.PlaySound(TallenorAudioID.Rainbow);
            }
            else if (m_CakeStep == CakeStep.ChocolateChips_Pour)
            {
                yield return new WaitForSeconds(15f/30);
                TallenorAudio.PlaySound(TallenorAudioID.Chocolate_Chips_Into);
            }
        }

        private IEnumerator PlayParticle()
        {
            // Starts 22/30 of a second (about 0.733 s) into the pour, then runs 63/30 = 2.1 s for
            // rainbow sprinkles and 46/30 (about 1.533 s) for every other step.
            yield return new WaitForSeconds(22f/30);
            m_Particle.Play();
            if (m_CakeStep == CakeStep.RainbowSprinkles_Pour)
            {
                yield return new WaitForSeconds(63f/30);
            }
            else
            {
                yield return new WaitForSeconds(46f / 30);
            }
            m_Particle.Stop();
        }

        private void OnDragStart()
        {
            // Only a press that hits the item's own collider begins a drag.
            RaycastHit hit = CCCollider.GetColliderHit(Camera.main, m_DragCollider, Input.mousePosition);
            if (hit.collider != null)
            {
                m_HitPoint = hit.point;
                m_DragOffset = m_HitPoint - m_DragAnimation.transform.position;
                m_InDrag = true;
                // Cancels any running tween, such as the snap-back from OnDragEnd, so it does not
                // fight the finger.
                LeanTween.cancel(m_DragAnimation.gameObject);
            }
        }

        private void OnDragMove()
        {
			if(!m_InDrag)
			{
				return;
			}
            MoveDragRoot();
        }

        private void OnDragEnd()
        {
            if (m_InDrag)
            {
                // A release before the target is reached sends the item back to m_DragStart over
                // 0.3 s.
                LeanTween.move(m_DragAnimation.gameObject, m_DragStart.position, 0.3f);
            }
			m_InDrag = false;
        }

        private void MoveDragRoot()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Intersects the pointer ray with the plane z = m_HitPoint.z: t = (hit z − origin z) /
            // direction z; with origin z −1, hit z 0 and direction z 0.5, t is 2.
            float distance = (m_HitPoint.z - ray.origin.z) / ray.direction.z;
            Vector3 point_o = ray.GetPoint(distance) - m_DragOffset;
            Vector3 point_d = m_DragTag.position;

            bool reachEnd = false;
            // Both tests must hold; moving only right or only down is not enough.
            if (point_o.x > point_d.x && point_o.y < point_d.y)
            {
                reachEnd = true;
            }
            if (reachEnd)
            {
                StartCoroutine(Play());
                // Cleared here as well as in Play so no further moves are handled before Play's
                // flags take effect.
                m_InDrag = false;
            }
            else
            {
                m_DragAnimation.transform.position = point_o;
                // Clamps the item so it never drops below its start height.
                if (point_o.y < m_DragStart.position.y)
                {
                    m_DragAnimation.transform.Set_Y(m_DragStart.position.y);
                }
            }
            
        }

    }
}
