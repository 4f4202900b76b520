/*
 * Runs a drag-and-pour step in which a container is dragged past a target and its contents then
 * tip out under physics. The prefab comes from the juice type and the step id is stored for the
 * finished signal. Start runs Init, which blocks gestures until the item reaches m_DragStart and
 * shows a finger guide; drag handlers then move the item on a fixed-z plane until it passes
 * m_DragTag. Play removes listeners, moves the item and tilts it, hands m_PourRoot to the plane
 * root, lets its rigidbodies fall for one second and then freezes them, raises the bowl,
 * dispatches the signal and destroys this control, so SetPlaneRoot should be called before Play.
 */
using UnityEngine;
using ZenmeNia;
using System.Collections;

namespace Game
{
	public class GameCakeFourFruitControl : CCDragGameView
    {
        [SerializeField]
        private GameObject m_MoveObj;

        [SerializeField]
        private GameObject m_Bowl;

        /// <summary>
        /// Holds the rigidbodies that are dropped during the pour; it is reparented under
        /// m_PlaneRoot so it survives when this control is destroyed.
        /// </summary>
        [SerializeField]
        private GameObject m_PourRoot;

        [SerializeField]
        private Collider m_DragCollider;

        [SerializeField]
        private GameObject m_GuideObj;

        [SerializeField]
        private Transform m_DragPlayTrans;

        [SerializeField]
        private Transform m_CameraInit;

        [SerializeField]
        private Transform m_CameraPlay;

        [SerializeField]
        private Transform m_DragInit;

        [SerializeField]
        private Transform m_DragStart;

        [SerializeField]
        private Transform m_DragTag;

        private Transform m_PlaneRoot;

        private CakeStep m_Step;

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static GameCakeFourFruitControl Create(CakeStep step, CakeJuiceType juicetype , Transform parent)
        {
            // The prefab name comes from the juice type, and the step is stored right after
            // instantiation.
            GameCakeFourFruitControl pour = TallenorLoad.Instantiate<GameCakeFourFruitControl>(juicetype.GetFlourPrefabsName(), parent, TallenorLoad.TransStayOption.Non);
            pour.SetStepID(step);
            return pour;
        }

        public void SetStepID(CakeStep step)
        {
            m_Step = step;
        }

        public void SetPlaneRoot(Transform root)
        {
            m_PlaneRoot = root;
        }

        protected override void Awake()
        {
            base.Awake();
            // Kept hidden until Init places it at m_DragInit.
            m_MoveObj.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(Init());
        }

        private bool m_InInit;

        private bool m_InPlay;

        private bool m_InDrag;

        private Vector3 m_HitPoint;

        private Vector3 m_DragOffset;

        private IEnumerator Init()
        {
            m_InInit = true;
            // The camera move is awaited before the item appears.
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 1.0f, LeanTweenType.linear);
            m_MoveObj.transform.position = m_DragInit.position;
            m_MoveObj.SetActive(true);

            LeanTween.move(m_MoveObj, m_DragStart.position, 0.5f);
            // Gestures stay blocked for the 0.5 s move tween.
            yield return new WaitForSeconds(0.5f);
            m_InInit = false;

            Vector3 start = CCTool.GetSceneToUIWorldPos(m_DragCollider.transform.position);
            Vector3 end = CCTool.GetSceneToUIWorldPos(m_GuideObj.transform.position);
            GameGenericSceneBase.Guide.ShowFinger(start, end);
        }

        protected override void OnDrag(DragGesture pDragGesture)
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
                    // Updates with no movement are skipped.
                    if (pDragGesture.DeltaMove.sqrMagnitude == 0)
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

        private void OnDragStart()
        {
            // A drag begins only when the press hits m_DragCollider; any running tween is
            // cancelled so the item follows the finger.
            RaycastHit hit = CCCollider.GetColliderHit(Camera.main, m_DragCollider, Input.mousePosition);
            if (hit.collider != null)
            {
                m_HitPoint = hit.point;
                m_DragOffset = m_HitPoint - m_MoveObj.transform.position;
                m_InDrag = true;
                LeanTween.cancel(m_MoveObj.gameObject);
            }
        }

        private void OnDragMove()
        {
            if (!m_InDrag)
            {
                return;
            }
            MoveDragRoot();
        }

        private void OnDragEnd()
        {
            if (m_InDrag)
            {
                // Releasing before the target sends the item back to m_DragStart over 0.3 s.
                LeanTween.move(m_MoveObj.gameObject, m_DragStart.position, 0.3f);
            }
            m_InDrag = false;
        }

        private void MoveDragRoot()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Intersects the pointer ray with the plane at the grab point's z, then subtracts the
            // offset so the grabbed spot stays under the finger.
            float distance = (m_HitPoint.z - ray.origin.z) / ray.direction.z;
            Vector3 point_o = ray.GetPoint(distance) - m_DragOffset;
            Vector3 point_d = m_DragTag.position;

            bool reachEnd = false;
            // The item must be both right of and below the target to start the pour.
            if (point_o.x > point_d.x && point_o.y < point_d.y)
            {
                reachEnd = true;
            }
            if (reachEnd)
            {
                StartCoroutine(Play());
                m_InDrag = false;
            }
            else
            {
                m_MoveObj.transform.position = point_o;
                // Keeps the item from being dragged below its start height.
                if (point_o.y < m_DragStart.position.y)
                {
                    m_MoveObj.transform.Set_Y(m_DragStart.position.y);
                }
            }

        }

        public IEnumerator Play()
        {
            GameGenericSceneBase.Guide.Hide();
            // Removes listeners first so no drag is handled during the pour.
            RemoveListeners();

            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraPlay, 0.5f, LeanTweenType.linear));
            // The item travels to the pour point in 0.8 s and then tilts −120° on local z in 0.5
            // s; each wait matches its tween.
            LeanTween.move(m_MoveObj, m_DragPlayTrans.position, 0.8f);

            yield return new WaitForSeconds(0.8f);
            LeanTween.rotateLocal(m_MoveObj, new Vector3( 0,0,-120), 0.5f);

            yield return new WaitForSeconds(0.5f);
            // Moving the pour root out from under this object keeps the poured pieces when Destroy
            // runs below.
            m_PourRoot.transform.parent = m_PlaneRoot;
            TallenorAudio.PlaySound(TallenorAudioID.Cake_FruitMix_PutFriuit);
            SetGravityEnabel(true);

            yield return new WaitForSeconds(1.0f);
            // After one second of falling the bodies turn kinematic, freezing them where they
            // landed.
            SetGravityEnabel(false);
            // The bowl moves to 0.2 above the item's current height.
            LeanTween.moveY(m_Bowl, m_MoveObj.transform.position.y + 0.2f, 0.5f);

            yield return new WaitForSeconds(0.8f);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
            m_FinishedSingal.Dispatch(m_Step);
            // The whole control is destroyed only after the signal is sent.
            Destroy(gameObject);
        }

        private void SetGravityEnabel(bool enable)
        {
            // Collects every rigidbody under the pour root on each call and switches isKinematic
            // and useGravity together.
            Rigidbody[] rigids = m_PourRoot.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody one in rigids)
            {
                if (enable)
                {
                    one.isKinematic = false;
                    one.useGravity = true;
                }
                else
                {
                    one.isKinematic = true;
                    one.useGravity = false;
                }
            }
        }

    }
}
