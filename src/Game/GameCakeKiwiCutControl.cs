/*
 * Runs a knife-cutting step on a fruit made of ShatterTool pieces, follows it with a push phase,
 * and reports CakeStep.Kiwi_Peel at the end. Start turns and places the fruit and moves the
 * camera; when the camera arrives, InitKnife drops the knife in and switches m_Step to Cut. Each
 * knife cut calls OnCut, which splits the remaining pieces along m_CutPlane. Each split calls back
 * into OnCutPost, which rearranges the new pieces by cut number while m_InRotate blocks knife
 * drags. After the sixth cut InitPush hands drags to m_Push, whose onFinished ends the step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZenmeNia;

namespace Game
{
	public class GameCakeKiwiCutControl : CCDragGameView
	{
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal {get; set;}
        public static GameCakeKiwiCutControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeKiwiCutControl>("cake_kiwi_cut", null, TallenorLoad.TransStayOption.Local);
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
        /// Number of cuts made so far. OnCutPost and MoveCut_03 branch on it, and reaching 6 ends
        /// cutting.
        /// </summary>
        private int m_CutCount = 0;

        /// <summary>
        /// True while a MoveCut coroutine is repositioning pieces; OnDrag ignores knife drags
        /// meanwhile.
        /// </summary>
        private bool m_InRotate = false;

        /// <summary>
        /// Slices set aside by MoveCut_03. Cut skips them, so later cuts split only what remains.
        /// </summary>
        private List<GameObject> m_MoveList;

        private FruitCutStep m_Step;

        [SerializeField]
        private ParticleSystem m_CompleteParticle;

        protected override void Start()
        {
            base.Start();

            m_MoveList = new List<GameObject>();

            var puzzle = GetComponentInChildren<ShatterTool>();
            // The first piece reports its splits here. Every new piece that is kept for further
            // cutting gets the same callback in the MoveCut methods.
            puzzle.onPost = OnCutPost;

            LeanTween.rotateAround(puzzle.gameObject, Vector3.left, 90f, 0.5f);
            StartCoroutine(CCAction.MoveGameobject(puzzle.gameObject, new Vector3(0f, 0.034f, 0f), 0.8f));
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
                // Knife drags are forwarded only once m_Step is Cut, which happens when the drop
                // tween completes.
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
            // Incremented before Cut, so OnCutPost, which branches on m_CutCount, sees the number
            // of the cut being made.
            m_CutCount++;
            Cut();
            if (m_CutCount >= 3)
            {
                // From the third cut on, the set-aside slices shift by -0.002 in local Z. The two
                // most recent ones then get a random turn of up to 5 degrees either way about the
                // up axis. Indexing length - 2 expects at least two slices in m_MoveList.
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

            // Casts down at most one unit. When nothing is hit, the RaycastHit keeps its default
            // and its collider is null, so null is returned.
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
                // The plane's normal is m_CutPlane.right and it passes through
                // m_CutPlane.position, so moving m_CutPlane moves where the next cut lands.
                item.TestSplit(new Plane(m_CutPlane.right, m_CutPlane.position));
            }
        }

        private void PlayEnd()
        {            
            // Removing the listeners first stops further drags from reaching the push or the knife
            // during the finishing sequence.
            RemoveListeners();
            StartCoroutine(Finished());
        }

        IEnumerator Finished()
        {
            // Timeline: 0.5 s after m_Push is reset, the particle and sound play; 1 s later the
            // step is reported; 1 s after that the view destroys itself, 2.5 s in all.
            m_Push.reset();
            yield return new WaitForSeconds(0.5f);

            m_CompleteParticle.Play();
			TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
            yield return new WaitForSeconds(1f);
            m_FinishedSingal.Dispatch(CakeStep.Kiwi_Peel);
            yield return new WaitForSeconds(1f);

            Destroy(gameObject);
        }

        private void InitPush()
        {
            m_Step = FruitCutStep.Push;

            var tools = m_RotateRoot.GetComponentsInChildren<ShatterTool>();
            foreach (var slice in tools)
            {
                // Unity simulates non-kinematic rigidbodies only with convex mesh colliders. Each
                // slice is therefore made convex before constraints are cleared and gravity is
                // turned on, so m_Push can shove the slices around physically.
                slice.GetComponent<MeshCollider>().convex = true;
                var rigidBody = slice.GetComponent<Rigidbody>();
                rigidBody.constraints = RigidbodyConstraints.None;
                rigidBody.useGravity = true;
                rigidBody.isKinematic = false;
            }

            m_KnifeControl.SetFinished();

            m_Push.Init();
            // PlayEnd, reached through this callback, is where this view reports completion.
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
            // First cut: the right piece slides off and is destroyed after 0.5 s, so only the left
            // piece gets onPost. The left piece is turned 90 degrees about the forward axis and
            // raised to local Y 0.014.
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
            LeanTween.moveLocalY(left, 0.014f, 0.5f);

            yield return new WaitForSeconds(0.5f);
            m_InRotate = false;
        }

        private IEnumerator MoveCut_02(GameObject[] pieces)
        {
            var left = pieces[0];
            var right = pieces[1];
            left.name = "left";
            right.name = "right";
            // The halves are pushed 0.002 apart each and parented under a new root_01. That lets
            // both turn 90 degrees about the up axis as one, so the following cuts cross the
            // earlier ones.
            left.transform.AddLocal_X(0.002f);
            right.transform.AddLocal_X(-0.002f);

            left.GetComponent<ShatterTool>().onPost = OnCutPost;
            right.GetComponent<ShatterTool>().onPost = OnCutPost;
            var root = new GameObject("root_01");
            root.transform.parent = m_RotateRoot.transform;          
            root.transform.localPosition = Vector3.zero;
            left.transform.parent = root.transform;
            right.transform.parent = root.transform;
            LeanTween.rotateAround(root, Vector3.up, 90f, 0.5f);

            m_InRotate = true;

            // The knife moves to local X -0.02. After 0.8 s in all, m_CutPlane is moved onto the
            // knife so the next split follows it.
            LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(-0.02f, 0, 0), 0.3f);
            yield return new WaitForSeconds(0.5f);
            LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(-0.02f, 0, 0), 0.3f);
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
            // Each right slice is set aside here, so from now on only the left piece keeps being
            // cut. Names carry the cut number in two digits, for example left_03 on the third cut.
            m_MoveList.Add(right);
            left.name = string.Format("left_{0:D2}", m_CutCount);
            right.name = string.Format("right_{0:D2}", m_CutCount);
            left.GetComponent<ShatterTool>().onPost = OnCutPost;


            // The knife's local X for each cut: cut 3 moves it to -0.2/30 (about -0.0067), cut 4
            // to about +0.0067, and cut 5 to 0.02. Cut 6 leaves it in place, because OnCut moves
            // on to InitPush.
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
                LeanTween.moveLocal(m_KnifeControl.gameObject, new Vector3(0.02f, 0, 0), 0.3f);
            }
            yield return new WaitForSeconds(0.3f);
            m_CutPlane.transform.position = m_KnifeControl.transform.position;

            m_InRotate = false;
        }
    }
}
