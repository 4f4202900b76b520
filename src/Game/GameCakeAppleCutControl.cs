/*
 * Runs the apple-cutting step. The camera moves into place first, then drags go to the knife until
 * four cuts are made, and after that drags go to the push tool. Each cut casts a ray down from two
 * points to find the ShatterTool pieces under them and splits them with the plane of m_CutPlane,
 * then turns m_RotateRoot for the next cut while knife drags are held back. After the fourth cut
 * the pieces become free physics bodies and the knife lifts. When the push tool reports finished,
 * a particle and a sound play, CakeStep.Apple_Cut is dispatched and the object destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public class GameCakeAppleCutControl : CCDragGameView
    {
        #region COMPONENT

        /// <summary>
        /// 推切刀
        /// </summary>
        [SerializeField]
        private GameCakeKiwiPushControl m_Push;

        [SerializeField]
        private Transform m_CutPlane;

        [SerializeField]
        private Transform m_CutPos_01;

        [SerializeField]
        private Transform m_CutPos_02;

        [SerializeField]
        private GameObject m_RotateRoot;

        #endregion COMPONENT

        #region FIELD

        /// <summary>
        /// Found among the children in Start, and its onCut callback drives OnCut, so every cut is
        /// counted here.
        /// </summary>
        private GameCakeKnifeControl m_KnifeControl;

        /// <summary>
        /// Counts completed cuts from 0 to 4; Rotate reads it to pick the next angle, and reaching
        /// 4 starts the push phase.
        /// </summary>
        private int m_CutCount;

        /// <summary>
        /// Stays true for the whole Rotate coroutine (0.2 s wait plus 0.5 s turn), so a cut cannot
        /// land while the fruit is turning.
        /// </summary>
        private bool m_InRotate;

        /// <summary>
        /// OnDrag routes input by this value; it becomes Cut only when the camera move ends and
        /// Push only after the knife has lifted.
        /// </summary>
        private FruitCutStep m_Step;

        #endregion FIELD

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static GameCakeAppleCutControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeAppleCutControl>("cake_apple_cut", null, TallenorLoad.TransStayOption.Local);
        }

        #region LOAD

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();

            // The 1 s camera move must finish before m_Step becomes Cut, so drags made before then
            // never reach the knife.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.65f, 0.957f, -1.441f), new Vector3(49.05702f, 180f, 0f), 1.0f, LeanTweenType.linear, () =>
            {
                m_Step = FruitCutStep.Cut;
            }));

            m_KnifeControl = GetComponentInChildren<GameCakeKnifeControl>();
            m_KnifeControl.Init();
            m_KnifeControl.onCut = OnCut;
        }

        protected override void OnDrag(DragGesture pDragGesture)
        {
            if (m_Step == FruitCutStep.Cut)
            {
                if (m_InRotate)
                {
                    return;
                }
                m_KnifeControl.OnDrag(pDragGesture);
            }
            else if (m_Step == FruitCutStep.Push)
            {
                m_Push.OnDrag(pDragGesture);
            }
        }

        #endregion LOAD

        #region ACTION

        private void OnCut()
        {
            // Extra onCut callbacks after the fourth cut are ignored.
            if (m_CutCount < 4)
            {
                Cut();
                m_CutCount++;
                // Rotate reads m_CutCount after its wait, so the increment above decides the
                // angle: after the first cut the count is 1 and the root turns to 90 degrees.
                StartCoroutine(Rotate());

                // At count 4 Rotate matches no case, so the fruit stays at 225 degrees while the
                // push phase is set up.
                if (m_CutCount == 4)
                {
                    InitPush();
                }
            }
        }

        /// <summary>
        /// Casts a ray 1 unit straight down from pos and returns the ShatterTool on the collider it
        /// hits, or null when nothing is within range.
        /// </summary>
        private ShatterTool GetShatter(Vector3 pos)
        {
            RaycastHit hit;
            Physics.Raycast(pos, Vector3.down, out hit, 1);

            if (hit.collider == null)
            {
                return null;
            }

            return hit.collider.GetComponent<ShatterTool>();
        }

        private void Cut()
        {
            ShatterTool tool_01 = GetShatter(m_CutPos_01.position);
            ShatterTool tool_02 = GetShatter(m_CutPos_02.position);

            // If both points hit the same piece it is split once; otherwise each piece is split by
            // the same plane. A point whose ray misses every piece splits nothing.
            if (tool_01 == tool_02)
            {
                if (tool_01 != null)
                    tool_01.TestSplit(new Plane(m_CutPlane.right, m_CutPlane.position));
            }
            else
            {
                if (tool_01 != null)
                    tool_01.TestSplit(new Plane(m_CutPlane.right, m_CutPlane.position));
                if (tool_02 != null)
                    tool_02.TestSplit(new Plane(m_CutPlane.right, m_CutPlane.position));
            }
        }

        private IEnumerator Rotate()
        {
            m_InRotate = true;
            yield return new WaitForSeconds(0.2f);

            switch (m_CutCount)
            {
                case 1:
                    CCAction.RotateToY(m_RotateRoot, 90.0f, 0.5f, LeanTweenType.linear);
                    break;

                case 2:
                    CCAction.RotateToY(m_RotateRoot, 136f, 0.5f, LeanTweenType.linear);
                    break;

                case 3:
                    CCAction.RotateToY(m_RotateRoot, 225f, 0.5f, LeanTweenType.linear);
                    break;
            }

            yield return new WaitForSeconds(0.5f);
            m_InRotate = false;
        }

        /// <summary>
        /// Every piece under the root, including fragments produced by the splits, needs a
        /// MeshCollider and a Rigidbody. The collider is made convex because Unity requires that
        /// for a non-kinematic body with a mesh collider, and the body is then released to gravity.
        /// </summary>
        private void InitPush()
        {
            ShatterTool[] tools = m_RotateRoot.GetComponentsInChildren<ShatterTool>();
            foreach (ShatterTool tool in tools)
            {
                tool.GetComponent<MeshCollider>().convex = true;
                Rigidbody rgbd = tool.GetComponent<Rigidbody>();

                rgbd.constraints = RigidbodyConstraints.None;
                rgbd.useGravity = true;
                rgbd.isKinematic = false;
            }

            // The knife rises to local Y 0.2 over 0.5 s, and only then does input switch to the
            // push tool.
            LeanTween.moveLocalY(m_KnifeControl.gameObject, 0.2f, 0.5f).setOnComplete(() =>
            {
                m_Step = FruitCutStep.Push;
                m_KnifeControl.SetFinished();
                m_Push.Init();
                m_Push.onFinished = PlayEnd;
            });
        }

        private void PlayEnd()
        {
            // Drag listeners are removed first, so no further input reaches the knife or the push
            // tool during the ending.
            RemoveListeners();
            StartCoroutine(Finished());
        }

        [SerializeField]
        private ParticleSystem m_CompleteParticle;

        /// <summary>
        /// The ending takes about 2.5 s: reset the push tool, wait 0.5 s, play the particle and
        /// sound, wait 1 s, dispatch, wait 1 s, then destroy.
        /// </summary>
        private IEnumerator Finished()
        {
            m_Push.reset();

            yield return new WaitForSeconds(0.5f);

            m_CompleteParticle.Play();
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete, false);

            yield return new WaitForSeconds(1.0f);

            m_FinishedSingal.Dispatch(CakeStep.Apple_Cut);

            yield return new WaitForSeconds(1.0f);

            Destroy(gameObject);
        }

        #endregion ACTION
    }
}
