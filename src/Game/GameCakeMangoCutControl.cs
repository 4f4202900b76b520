/*
 * Runs the mango version of the knife-and-push cutting step and reports CakeStep.Mango_Peel when
 * it is done. Start places the ShatterTool fruit and moves the camera, and the camera's arrival
 * triggers InitKnife, which enables knife drags. OnCut counts cuts and splits every piece not yet
 * set aside. The resulting OnCutPost callbacks run MoveCut_01, MoveCut_02 or MoveCut_03 by cut
 * number, holding m_InRotate so the knife waits. The sixth cut turns the slices into physics
 * bodies for m_Push, whose onFinished leads to the finishing sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZenmeNia;

namespace Game
{
	public class GameCakeMangoCutControl : CCDragGameView
    {
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal {get; set;}
        public static GameCakeMangoCutControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeMangoCutControl>("cake_mango_cut", null, TallenorLoad.TransStayOption.Local);
        }

        [SerializeField]
        private GameCakeKiwiPushControl m_Push;

        [SerializeField]
        private Transform m_CutPlane;

        [SerializeField]
        private GameObject m_RotateRoot;

        [SerializeField]
        private GameCakeKnifeControl m_KnifeControl;

        /// <summary>
        /// Cuts made so far. It selects the MoveCut routine and the knife offset, and the value 6
        /// switches to pushing.
        /// </summary>
        private int m_CutCount = 0;

        /// <summary>
        /// Set while pieces are being rearranged, so knife drags are dropped until the rearranging
        /// finishes.
        /// </summary>
        private bool m_InRotate = false;

        /// <summary>
        /// Slices moved out of cutting by MoveCut_03. Cut leaves them whole, and OnCut nudges and
        /// spins them.
        /// </summary>
        private List<GameObject> m_MoveList;

        private FruitCutStep m_Step;

        [SerializeField]
        private ParticleSystem m_CompleteParticle;

		protected override void Awake()
		{
			base.Awake();
		}
        protected override void Start()
        {
            base.Start();

            m_MoveList = new List<GameObject>();

            var puzzle = GetComponentInChildren<ShatterTool>();
            // The root piece reports its splits here, and each piece that stays in play is given
            // this callback again after it splits.
            puzzle.onPost = OnCutPost;

            LeanTween.rotateAround(puzzle.gameObject, Vector3.left, 90f, 0.5f);
            StartCoroutine(CCAction.MoveGameobject(puzzle.gameObject, new Vector3(-0.013f, 0.034f, 0), 0.8f));
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.65f, 0.957f, -1.441f), new Vector3(49.05702f, 180f, 0), 0.8f, LeanTweenType.linear, () =>
            {
                InitKnife();
            }));
        }

        private void InitKnife()
        {
            m_KnifeControl.Init();
            m_KnifeControl.onCut = OnCut;
            m_KnifeControl.transform.AddLocal_Y(0.1f);
            m_KnifeControl.gameObject.SetActive(true);
            LeanTween.moveLocalY(m_KnifeControl.gameObject, 0f, 0.33f).setOnComplete(() =>
            {
                // m_Step becomes Cut only when the knife has landed.
                m_Step = FruitCutStep.Cut;
            });
        }

        protected override void OnDrag(DragGesture pDragGesture)
        {
            if (m_Step == FruitCutStep.Cut)
            {
                if (m_InRotate)
                    return;
                m_KnifeControl.OnDrag(pDragGesture);

            }
            else if (m_Step == FruitCutStep.Push)
            {
                m_Push.OnDrag(pDragGesture);
            }
        }

        private void OnCut()
        {
            // Counted before splitting, because OnCutPost reads m_CutCount to pick the routine for
            // this cut.
            m_CutCount++;
            Cut();
            if (m_CutCount >= 3)
            {
                // From cut 3 onward, every set-aside slice shifts -0.002 in local Z, and the last
                // two in the list turn by a random angle between -5 and 5 degrees about the up
                // axis. Reading index length - 2 expects at least two entries.
                foreach (var item in m_MoveList)
                {
                    if (item != null)
                        item.transform.AddLocal_Z(-0.002f);
                }
                int length = m_MoveList.Count;

                LeanTween.rotateAround(m_MoveList[length - 2], Vector3.up, Random.Range(-5f, 5f), 0.2f);
                LeanTween.rotateAround(m_MoveList[length - 1], Vector3.up, Random.Range(-5f, 5f), 0.2f);
            }
            if (m_CutCount == 6)
            {
                InitPush();
            }
        }

        private ShatterTool GetShatter(Vector3 pos)
        {
            RaycastHit hit;

            // Looks down at most one unit. With no hit the collider is null and the method returns
            // null.
            Physics.Raycast(pos, Vector3.down, out hit, 1);

            if (hit.collider == null)
                return null;

            return hit.collider.GetComponent<ShatterTool>();
        }

        private void Cut()
        {
            var tools = m_RotateRoot.GetComponentsInChildren<ShatterTool>();

            foreach (var item in tools)
            {
                if (m_MoveList.Contains(item.gameObject))
                    continue;
                // Splits along the plane whose normal is m_CutPlane.right at m_CutPlane.position,
                // so the MoveCut routines aim the next cut by repositioning m_CutPlane.
                item.TestSplit(new Plane(m_CutPlane.right, m_CutPlane.position));
            }
        }

        private void PlayEnd()
        {           
            // Listeners go first, so no drag reaches the knife or m_Push while Finished runs.
            RemoveListeners();
            StartCoroutine(Finished());
        }

        IEnumerator Finished()
        {
            // m_Push is reset, then after 0.5 s the particle and sound play, 1 s later Mango_Peel
            // is dispatched, and 1 s after that the view is destroyed.
            m_Push.reset();
            yield return new WaitForSeconds(0.5f);

            m_CompleteParticle.Play();
			TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
            yield return new WaitForSeconds(1f);
            m_FinishedSingal.Dispatch(CakeStep.Mango_Peel);
            yield return new WaitForSeconds(1f);

            Destroy(gameObject);
        }

        private void InitPush()
        {
            m_Step = FruitCutStep.Push;

            var tools = m_RotateRoot.GetComponentsInChildren<ShatterTool>();
            foreach (var slice in tools)
            {
                // A non-kinematic Rigidbody in Unity needs a convex MeshCollider. Each slice is
                // made convex, then freed from constraints and given gravity, so the push phase
                // works on loose physical slices.
                slice.GetComponent<MeshCollider>().convex = true;
                var rigidBody = slice.GetComponent<Rigidbody>();
                rigidBody.constraints = RigidbodyConstraints.None;
                rigidBody.useGravity = true;
                rigidBody.isKinematic = false;
            }

            m_KnifeControl.SetFinished();

            m_Push.Init();
            m_Push.onFinished = PlayEnd;
        }

        private void OnCutPost(GameObject[] pieces)
        {
            if (m_CutCount == 1)
            {
                StartCoroutine(MoveCut_01(pieces));
            }
            else if (m_CutCount == 2)
            {
                StartCoroutine(MoveCut_02(pieces));
            }
            else if (m_CutCount >= 3)
            {
                StartCoroutine(MoveCut_03(pieces));
            }
        }

        private IEnumerator MoveCut_01(GameObject[] pieces)
        {
            m_InRotate = true;
            // Cut 1: the right half slides to local X -0.3 and is destroyed when that tween
            // completes, so only the left half keeps onPost. The left half turns 90 degrees about
            // the forward axis while moving to local (-0.017, 0, -0.0085).
            var left = pieces[0];
            var right = pieces[1];
            left.name = "left";
            right.name = "right";
            left.GetComponent<ShatterTool>().onPost = OnCutPost;

            LeanTween.moveLocalX(right, -0.3f, 0.5f).setOnComplete(() =>
            {
                Destroy(right);
            });
            LeanTween.rotateAround(left, Vector3.forward, 90, 0.5f);
            LeanTween.moveLocal(left, new Vector3(-0.017f, 0, -0.0085f), 0.5f);

            yield return new WaitForSeconds(0.5f);
            m_InRotate = false;
        }

        private IEnumerator MoveCut_02(GameObject[] pieces)
        {
            var left = pieces[0];
            var right = pieces[1];
            left.name = "left";
            right.name = "right";
            // The halves move 0.002 apart each and go under a new root_01 at local X 0.015.
            // Turning that root 90 degrees about the up axis turns both halves together, so later
            // cuts run across the first.
            left.transform.AddLocal_X(0.002f);
            right.transform.AddLocal_X(-0.002f);

            left.GetComponent<ShatterTool>().onPost = OnCutPost;
            right.GetComponent<ShatterTool>().onPost = OnCutPost;
            var root = new GameObject("root_01");
            root.transform.parent = m_RotateRoot.transform;
            root.transform.localPosition = new Vector3(0.015f, 0, 0);
            left.transform.parent = root.transform;
            right.transform.parent = root.transform;
            LeanTween.rotateAround(root, Vector3.up, 90f, 0.5f);


            LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(-0.02f, 0, 0), 0.3f);

            m_InRotate = true;
            // The two waits add up to 0.8 s, covering the 0.5 s turn and the 0.3 s knife move.
            // Only then is m_CutPlane set to the knife's position.
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.3f);
            m_CutPlane.transform.position = m_KnifeControl.transform.position;

            m_InRotate = false;
        }

        private IEnumerator MoveCut_03(GameObject[] pieces)
        {
            m_InRotate = true;
            var left = pieces[0];
            left.GetComponent<ShatterTool>().onPost = OnCutPost;
            var right = pieces[1];
            // Right slices join m_MoveList here, which takes them out of later cuts. Their names
            // carry the cut number padded to two digits, for example right_04.
            m_MoveList.Add(right);
            left.name = string.Format("left_{0:D2}", m_CutCount);
            right.name = string.Format("right_{0:D2}", m_CutCount);
            left.GetComponent<ShatterTool>().onPost = OnCutPost;


            // Knife local X by cut: cut 3 goes to -(0.2/30), about -0.0067; cut 4 goes to +0.0067;
            // cut 5 goes to 0.022. There is no case for cut 6, since OnCut then calls InitPush.
            if (m_CutCount == 3)
            {
                var value = -(0.2f / 30f);
                LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(value, 0, 0), 0.3f);
            }
            else if (m_CutCount == 4)
            {
                var value = (0.2f / 30f);
                LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(value, 0, 0), 0.3f);
            }
            else if (m_CutCount == 5)
            {
                LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(0.022f, 0, 0), 0.3f);
            }
            yield return new WaitForSeconds(0.3f);
            m_CutPlane.transform.position = m_KnifeControl.transform.position;

            m_InRotate = false;
        }
    }
}
