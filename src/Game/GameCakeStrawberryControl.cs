/*
 * Runs the strawberry cutting step for a fixed number of strawberries, cut one at a time. After
 * the camera tweens to its start pose, each strawberry from the serialized list slides into place
 * and a drag guide appears; input is ignored while m_InLoad is set. Dragging pushes the knife
 * forward in proportion to the drag distance, and a long enough drag splits the strawberry with a
 * plane and sends the knife back. The pieces come back through PostSplit, fall, are moved aside
 * and destroyed. Then either the next strawberry loads or the finish sequence plays and reports
 * the step done.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using System.Collections.Generic;

namespace Game
{
    public class GameCakeStrawberryControl : CCDragGameView
    {
        /// <summary>
        /// Drag length in screen pixels, measured from Input.mousePosition, at which the knife is
        /// fully forward and the cut fires.
        /// </summary>
        private const float MaxOffset = 80;

        [SerializeField]
        GameObject m_Knife;

        [SerializeField]
        Transform m_CutPos;

        [SerializeField]
        Transform m_StrawberryParent;


        [SerializeField]
        Transform m_CameraReady;

        [SerializeField]
        Transform m_CameraInit;

        [SerializeField]
        Transform m_TransformInit;

        /// <summary>
        /// Knife local positions at rest and fully forward; over a full drag the knife moves 0.045
        /// toward lower z.
        /// </summary>
        Vector3 pos_start = new Vector3(0, 0, 0.07f);
        Vector3 pos_end = new Vector3(0, 0, 0.025f);

        /// <summary>
        /// 引导的位置
        /// </summary>
        [SerializeField]
        Transform m_GuideTrans;

        [SerializeField]
        List<ShatterTool> m_StrawBerryList;


        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }


        public static GameCakeStrawberryControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeStrawberryControl>("cake_strawberry_cut");
        }

        protected override void Start()
        {
            base.Start();
            Init();
        }

        bool m_MoveEnable;

        Vector3 start;
        Vector3 end;

        bool started;

        CakeGuide m_Guide;

        Vector3 m_offset;
        void Init()
        {
            // Keeps drags ignored through the camera move until the first strawberry has arrived.
            m_InLoad = true;
            m_offset = pos_end - pos_start;
            m_Knife.transform.localPosition = pos_start;
            m_MoveEnable = true;
            m_Guide = CakeGuide.Create(null);
            Camera.main.nearClipPlane = 0.1f;
            StartCoroutine(MoveCamera());
        }

        IEnumerator MoveCamera()
        {
            // Both tweens last 1.5 s, matching the wait, so the first strawberry loads only once
            // the camera is in place.
            LeanTween.move(Camera.main.gameObject, m_CameraInit.position, 1.5f);
            LeanTween.rotate(Camera.main.gameObject, m_CameraInit.eulerAngles, 1.5f);

            yield return new WaitForSeconds(1.5f);

            StartCoroutine(LoadStrawberry());

        }



        protected override void OnDrag(DragGesture pDragGesture)
        {
            base.OnDrag(pDragGesture);

            if (m_MoveEnable == false) { return; }

            if (m_InLoad)
            {
                return;
            }

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // Drag distance is measured from where this drag started, not summed from
                    // deltas.
                    start = Input.mousePosition;
                    started = true;
                    m_Guide.SetDragPress(true);
                    break;
                case ContinuousGesturePhase.Updated:
                    if (started)
                    {
                        end = Input.mousePosition;
                        UpdateKnifePos(start, end);
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    // A drag already finished by a cut has started cleared, so it does not start a
                    // second MoveBack here.
                    if (started)
                    {
                        StartCoroutine(MoveBack());
                    }
                    started = false;
                    if (m_Guide.InGuide)
                    {
                        m_Guide.SetDragPress(false);
                    }

                    break;
                default:
                    break;
            }
        }

        void UpdateKnifePos(Vector3 start, Vector3 end)
        {
            Vector3 diff = end - start;

            float mag = diff.magnitude;
            // The knife advances linearly with drag length. A 40 px drag gives 40/80 = 0.5,
            // putting the knife at z = 0.07 - 0.0225 = 0.0475; from 80 px on it stays at 0.025.
            if (mag >= MaxOffset)
            {
                mag = MaxOffset;
            }
            m_Knife.transform.localPosition = pos_start + m_offset * (mag / MaxOffset);


            if ((end - start).magnitude < MaxOffset)
            {
                return;
            }

            TallenorAudio.PlaySound(TallenorAudioID.Cake_Fruit_Cut, false);

            // The cut plane passes through m_CutPos, with its right axis as the normal.
            Plane plane = new Plane(m_CutPos.right, m_CutPos.position);
            m_ShatterTool.TestSplit(plane);
            // Clearing started makes the rest of this drag's updates do nothing.
            started = false;
          if(m_Guide.InGuide)
          {
            m_Guide.Stop();
          }

          StartCoroutine(MoveBack());

        }

        IEnumerator MoveBack()
        {
            // Dragging is off during the 0.2 s return, so the knife cannot be pushed while it
            // slides back.
            m_MoveEnable = false;
            LeanTween.moveLocal(m_Knife, pos_start, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_MoveEnable = true;
        }


        int m_Count = 0;

        bool m_InLoad;

        IEnumerator LoadStrawberry()
        {
            m_InLoad = true;

            // Picks the next strawberry by m_Count, so the list needs at least MaxCount entries.
            // m_Count goes up before the move, so it counts strawberries loaded, which MoveAway
            // compares with MaxCount.
            m_ShatterTool = m_StrawBerryList[m_Count];
            m_ShatterTool.onPost = PostSplit;

            m_Count++;


            yield return CCAction.MoveGameobject(m_ShatterTool.gameObject, m_TransformInit, 0.5f, LeanTweenType.linear);

            m_Guide.ShowDragGuide(m_GuideTrans.position.GetSceneToUIWorldPos(), GuideArrowType.Down);
            m_InLoad = false;
        }



        /// <summary>
        /// Pieces fall under physics for 0.5 s, then are frozen and moved by tween. Input is blocked
        /// until the next strawberry has slid in.
        /// </summary>
        public void PostSplit(GameObject[] newGameObjects)
        {
            m_InLoad = true;
            foreach (var newGameObject in newGameObjects)
            {
                Rigidbody body = newGameObject.GetComponent<Rigidbody>();

                body.constraints = RigidbodyConstraints.None;
                body.useGravity = true;
                body.isKinematic = false;
            }

            StartCoroutine(MoveAway(newGameObjects));

        }

        IEnumerator MoveAway(GameObject[] newGameObjects)
        {

            yield return new WaitForSeconds(0.5f);
            int i = 0;
            foreach (GameObject obj in newGameObjects)
            {
                Rigidbody body = obj.GetComponent<Rigidbody>();

                body.constraints = RigidbodyConstraints.FreezeAll;

                body.velocity = Vector3.zero;
                body.useGravity = false;
                body.isKinematic = true;
                i++;

                // Pieces alternate by array order. The 1st, 3rd and later odd pieces move 0.16
                // along +x, and the even ones move 0.36 along -x. All rise 0.0363, since
                // subtracting a negative y adds it.
                Vector3 end;
                if (i % 2 != 0)
                {
                    end = body.transform.position + new Vector3(0.16f, 0.0363f, 0f);
                }
                else
                {
                    end = body.transform.position - new Vector3(0.36f, -0.0363f, 0f);
                }
                CCAction.Move(obj, end, 0.5f, LeanTweenType.linear);
            }

            // Matches the 0.5 s move, so the pieces are destroyed where they stop.
            yield return new WaitForSeconds(0.5f);

            foreach (GameObject obj in newGameObjects)
            {
                Destroy(obj);
            }

            if (m_Count == MaxCount)
            {
                StartCoroutine(PlayEnd());
            }
            else
            {
                StartCoroutine(LoadStrawberry());
            }

        }

        private ShatterTool m_ShatterTool;

        /// <summary>
        /// Number of strawberries to cut; PlayEnd starts after the pieces of this many have been
        /// cleared.
        /// </summary>
        private const int MaxCount = 5;

        [SerializeField]
        ParticleSystem m_CompleteParticle;

        IEnumerator PlayEnd()
        {
            Destroy(m_Guide.gameObject);
            RemoveListeners();
            m_CompleteParticle.Play();
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete, false);
            // The step is reported only after the camera reaches m_CameraReady and a further 0.5 s
            // pause. The view is destroyed 0.8 s after that.
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraReady, 1f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.5f);
            m_FinishedSingal.Dispatch(CakeStep.StrawBerry_Cut);
            yield return new WaitForSeconds(0.8f);
            Destroy(gameObject);
        }



    }
}
