/*
 * Runs the banana stage as a small state machine: the camera moves in, cutting runs, then pushing,
 * then the finish. Drag signals are sent on to whichever sub-step is active. Each sub-step's
 * onFinished callback is set before its Init so that its completion starts the next step. At the
 * end it plays the effects, signals that the stage is done and destroys itself.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game
{
    public class GameCakeBananaCutControl:TabTale.GameView
    {
        private enum CutStep {
            Cut,
            Push,
            Finished,
        }

        [SerializeField]
        private GameCakeBananaCut       m_Cut;
        [SerializeField]
        private GameCakeBananaPush      m_Push;
        private CakeGuide               m_Guide;
        /// <summary>
        /// Chooses which child receives drag gestures; in Finished no child gets them.
        /// </summary>
        private CutStep                 m_Step;
        [SerializeField]
        private ParticleSystem          m_CompleteParticle;
        [Inject]
        public DragGestureSignal        m_dragGestureSignal { get; set; }
        [Inject]
        public CakeStepFinishedSingal   m_FinishedSingal { get; set; }

        public static GameCakeBananaCutControl Create() {
            return TallenorLoad.Instantiate<GameCakeBananaCutControl>("cake_banana_cut");
        }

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

        public void Play() {
            StartCoroutine(InitCamera());
        }

        private IEnumerator InitCamera() {
            m_Cut.InitBanana();
            // The banana's pose animation and this camera move run at the same time; cutting
            // starts only once the camera is in place.
            yield return StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.662f, 0.918f, -1.512f), new Vector3(59.7875f, 180f, 0f), 0.8f));
            InitCut();
        }

        private void OnDrag(DragGesture pDragGesture) {
            if (m_Step == CutStep.Cut)
            {
                m_Cut.OnDrag(pDragGesture);
            }
            else if (m_Step == CutStep.Push)
            {
                m_Push.OnDrag(pDragGesture);
            }
        }

        private void InitCut() {
            m_Step = CutStep.Cut;
            m_Cut.onFinished = InitPush;
            m_Cut.Init();
        }

        private void InitPush() {
            m_Step = CutStep.Push;
            m_Push.onFinished = OnFinished;
            m_Push.Init();
        }

        private void OnFinished() {
            m_Step = CutStep.Finished;
            StartCoroutine(Finished());
        }

        /// <summary>
        /// Each wait spaces out the board slide-away, the particles and sound, the step-finished
        /// signal, and the teardown.
        /// </summary>
        private IEnumerator Finished() {
            m_Push.reset();
            yield return new WaitForSeconds(0.5f);
            m_CompleteParticle.Play();
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
            yield return new WaitForSeconds(1f);
            m_FinishedSingal.Dispatch(CakeStep.Banana_Peel);
            yield return new WaitForSeconds(1f);
            Destroy(this.gameObject);
        }
    }
}
