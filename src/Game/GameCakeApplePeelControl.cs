/*
 * Runs the apple-peeling step. The camera moves to m_CameraInit, and the player then drags around
 * m_RotateTrans, which is turned each frame to face the pointer. Each drag update that turns in
 * the direction GetRotateType labels Clockwise steps the tool and apple frame animations together
 * and keeps a looped peel sound playing; pausing or releasing stops the sound. When the tool
 * animation reports finished, PlayEnd removes the guide, plays both "end" clips, a particle and a
 * sound, dispatches CakeStep.Apple_Peel and destroys the object. m_InInte and m_Finished block
 * drags during the intro and after the end.
 */
using System.Collections;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public class GameCakeApplePeelControl : CCDragGameView
    {
        #region COMPONENT

        [SerializeField]
        private CCFrameAniamtion m_Animation_Tool;

        [SerializeField]
        private CCFrameAniamtion m_Animation_Apple;

        [SerializeField]
        private Transform m_DragCollider;
        [SerializeField]
        private Transform m_CameraInit;

        [SerializeField]
        private Transform m_RotateTrans;
        [SerializeField]
        private Transform m_GuideTrans;

        #endregion COMPONENT

        #region FIELD

        /// <summary>
        /// Set at the start of PlayEnd; from then on OnDrag ignores all input.
        /// </summary>
        private bool m_Finished;
        /// <summary>
        /// True while the intro camera move runs; the rotate guide appears only when it clears.
        /// </summary>
        private bool m_InInte;
        private bool m_InDrag;
        private CakeGuide m_Guide;

        [SerializeField]
        private ParticleSystem m_CompleteParticle;

        #endregion FIELD

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static GameCakeApplePeelControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeApplePeelControl>("cake_apple_peel", null, TallenorLoad.TransStayOption.Local);
        }

        #region LOAD

        protected override void Start()
        {
            base.Start();

            Init();
        }

        private void Init()
        {
            // Both animations are set up with the same clip and the same value, so each
            // PlayByFrame call advances them together.
            m_Animation_Tool.Init("play", 1.5f);
            m_Animation_Apple.Init("play", 1.5f);
            // Only the tool animation's finish ends the step; the apple animation simply follows
            // it.
            m_Animation_Tool.onFinished = () =>
            {
                StartCoroutine(PlayEnd());
            };

            m_InInte = true;

            // The guide is created on the next line, well before this 1 s move completes, so
            // m_Guide is set by the time the callback uses it.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 1.0f, LeanTweenType.linear, () =>
            {
                m_InInte = false;
                m_Guide.ShowRotateGuide(CCTool.GetSceneToUIWorldPos(m_GuideTrans.position));
                m_Guide.SetLoopEnable(true);
            }));

            m_Guide = CakeGuide.Create();
        }

        #endregion LOAD

        #region ACTION

        private void PlayAnimation()
        {
            m_Animation_Tool.PlayByFrame();
            m_Animation_Apple.PlayByFrame();
        }

        private IEnumerator PlayEnd()
        {
            // The loop sound is stopped and its flag cleared first, so drag events that arrive
            // during the end clips cannot restart it.
            m_InPlaySound = false;
            TallenorAudio.StopOnTarget(gameObject);

            Destroy(m_Guide.gameObject);

            m_Finished = true;

            // The apple's end clip runs while the coroutine waits on the tool's end clip.
            m_Animation_Apple.Animation.Play("end");

            yield return m_Animation_Tool.Animation.WaitForPlay("end");

            m_dragGestureSignal.RemoveListener(OnDrag);

            yield return new WaitForSeconds(0.5f);

            m_CompleteParticle.Play();
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete, false);

            yield return new WaitForSeconds(1.0f);

            m_FinishedSingal.Dispatch(CakeStep.Apple_Peel);

            yield return new WaitForSeconds(0.5f);
            Destroy(gameObject);
        }

        enum RotateType
        {
            Null,
            Clockwise,
            Anticlockwise,
        }

        /// <summary>
        /// m_TowardPos is the pointer's latest point on the pivot's z plane, and m_LastPos is the
        /// previous one; OnDrag compares the two to find the turn direction.
        /// </summary>
        private Vector3 m_TowardPos;
        private Vector3 m_LastPos;
        /// <summary>
        /// Tracks whether the looped peel sound is playing, so it is started only once per stroke
        /// and stopped only when it is actually playing.
        /// </summary>
        private bool m_InPlaySound = false;

        protected override void OnDrag(DragGesture pDragGesture)
        {
            if (m_InInte)
            {
                return;
            }
            if (m_Finished)
            {
                return;
            }

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // Aiming at the press point first means the first update compares against this
                    // stroke's start, not the end of the last stroke.
                    Rotate();
                    m_Guide.SetDragPress(true);
                    m_Guide.SetLoopEnable(false);
                    break;

                case ContinuousGesturePhase.Updated:
                    // A frame with no movement counts as a pause: the sound stops but the stroke
                    // continues, and the next movement restarts the sound.
                    if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                    {
                        if (m_InPlaySound)
                        {
                            TallenorAudio.StopOnTarget(gameObject);
                            m_InPlaySound = false;
                        }
                        break;
                    }

                    m_LastPos = m_TowardPos;
                    Rotate();

                    // Only one turn direction advances the peel; turning the other way still
                    // rotates the object but adds no frames.
                    if (GetRotateType(m_LastPos, m_TowardPos) == RotateType.Clockwise)
                    {
                        m_Guide.AddGuideFrame();

                        PlayAnimation();

                        if (m_Finished == false && m_InPlaySound == false)
                        {
                            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Fruit_Peel_Apple, true);
                            m_InPlaySound = true;
                        }
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    m_Guide.SetDragPress(false);
                    m_Guide.SetLoopEnable(true);
                    TallenorAudio.StopOnTarget(gameObject);
                    m_InPlaySound = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Intersects the camera ray through the mouse with the plane z = pivot z by solving
        /// origin.z + t * direction.z = plane z. For example, origin z -2, direction z 0.5 and
        /// plane z 0 give t = 4. The pivot's forward axis is then pointed at that hit point.
        /// </summary>
        private void Rotate()
        {
            Ray cameraray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float depth = (m_RotateTrans.position.z - cameraray.origin.z) / cameraray.direction.z;
            m_TowardPos = cameraray.GetPoint(depth);
            m_RotateTrans.rotation = Quaternion.LookRotation(m_TowardPos - m_RotateTrans.position, m_RotateTrans.up);
        }

        /// <summary>
        /// The sign of the z part of the cross product of the two offsets from the pivot gives the
        /// turn direction. For example, a = (1,0,0) and b = (0,1,0) give z = 1, which is Clockwise;
        /// a zero result, from no movement or collinear points, counts as Anticlockwise.
        /// </summary>
        private RotateType GetRotateType(Vector3 last, Vector3 cur)
        {
            Vector3 a = last - m_RotateTrans.position;
            Vector3 b = cur - m_RotateTrans.position;
            if (Vector3.Cross(a, b).z > 0)
            {
                return RotateType.Clockwise;
            }
            return RotateType.Anticlockwise;
        }

        #endregion ACTION
    }
}
