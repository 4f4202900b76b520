/*
 * Runs the flour-mixing step once the flour control and bowl have been passed in through
 * SetFlourControl. Play moves the camera and opens the type choice. OnTypeSelect then frames the
 * electric or manual setup, subscribes to drags and creates a progress bar. Drags are passed to
 * the machinery or manual control until the step is finished. Progress changes swap the flour
 * texture at 25, 50 and 85 percent. End hides the bar, plays the finish effect, dispatches
 * Flour_Mix and destroys this object, each step one second apart.
 */
using System.Collections;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameCakeStirrerControl : GameView
    {
        private GameCakeFlourControl m_FlourControl;

        private GameCakePlantControl m_PlaneControl;

        [SerializeField]
        private GameCakeMachineryControl m_MachineryControl;

        [SerializeField]
        private GameCakeManuallyControl m_ManuallyControl;

        [SerializeField]
        private Transform m_Camera_Ele;

        [SerializeField]
        private Transform m_Camera_Manual;

        private CakeStirrerProcess m_Processbar;

        private Coroutine m_ProcessCoroutine;

        private CakeMakeType m_Type;

        private bool m_Finished;

        private float m_CurPersent;

        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static GameCakeStirrerControl Create(Transform parent)
        {
            return TallenorLoad.Instantiate<GameCakeStirrerControl>("cake_stirrer", parent, TallenorLoad.TransStayOption.Non);
        }

        protected override void Start()
        {
            base.Start();
            // Gives the machinery control this object, so its clicks can reach
            // OnMachineryStartClick and OnMachineryEndClick.
            m_MachineryControl.SetControl(this);
        }

        /// <summary>
        /// Must be called before the mixing starts, because ShowManaualy, OnProcessChanged and the
        /// machinery clicks all use these references.
        /// </summary>
        public void SetFlourControl(GameCakeFlourControl control, GameCakePlantControl plane)
        {
            m_FlourControl = control;
            m_PlaneControl = plane;

        }

        public void Play()
        {
            // The type picker opens only after the 1 s camera move has finished.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-0.95f, 1.374f, -1.101f), new Vector3(35.65f, 180f, 0f), 1, LeanTweenType.linear, ()=>{GameCakeStirrerUIControl.Create(CakeStep.Flour_Mix, OnTypeSelect);}));
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            m_dragGestureSignal.RemoveListener(OnDrag);
        }

        private void OnDrag(DragGesture pDragGesture)
        {
            if (m_Finished)
            {
                return;
            }
            // m_Type defaults to the enum's first value until OnTypeSelect runs, but drags are
            // subscribed only after a type has been chosen.
            if (m_Type == CakeMakeType.Electric)
            {
                m_MachineryControl.OnDrag(pDragGesture);
            }
            else
            {
                m_ManuallyControl.OnDrag(pDragGesture);
            }
        }
        IEnumerator UpdateProcess()
        {
            while (true)
            {
                // Adds a base 0.001 each frame plus the machinery's current speed, so the bar
                // keeps filling even at zero speed.
                float percent = 0.001f + m_MachineryControl.speed;
                m_Processbar.AddPersent(percent);
                yield return new WaitForEndOfFrame();
            }
        }

        private void OnProcessFinished()
        {
            m_dragGestureSignal.RemoveListener(OnDrag);
            // In electric mode, a full bar stops filling and shows the end guide. The step ends
            // only when the user clicks, through OnMachineryEndClick.
            if (m_Type == CakeMakeType.Electric)
            {
                    if (m_ProcessCoroutine != null)
                    {
                        StopCoroutine(m_ProcessCoroutine);
                    }
                    m_MachineryControl.ShowEndGuide();
            }
            else if (m_Type == CakeMakeType.Manual)
            {
                StartCoroutine(End());
            }
        }

        private void OnTypeSelect(CakeMakeType type)
        {
            m_Type = type;
            if (type == CakeMakeType.Electric)
            {
                // Drags, the progress bar and its callbacks are set up only after the camera
                // arrives.
                StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_Camera_Ele, 0.5f, LeanTweenType.linear, ()=>{
                    m_dragGestureSignal.AddListener(OnDrag);
                    m_Processbar = CakeStirrerProcess.Create();
                    m_Processbar.onFinished = OnProcessFinished;
                    m_Processbar.onScoreChanged = OnProcessChanged;
                    m_MachineryControl.Show();
                }));
            }
            else
            {
                StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_Camera_Manual, 0.5f, LeanTweenType.linear, ()=>{
                    m_dragGestureSignal.AddListener(OnDrag);
                    m_Processbar = CakeStirrerProcess.Create();
                    m_Processbar.onFinished = OnProcessFinished;
                    m_Processbar.onScoreChanged = OnProcessChanged;
                    ShowManaualy();
                }));
            }
        }

        void ShowManaualy()
        {
            m_ManuallyControl.gameObject.SetActive(true);
            m_ManuallyControl.PlayInit();

            m_ManuallyControl.SetFlour(m_FlourControl, m_Processbar, m_PlaneControl);
            m_ManuallyControl.Show();
        }

        void OnProcessChanged(float persent)
        {
            float pre = m_CurPersent;
            m_CurPersent = persent;
            // Each threshold fires once, when a change crosses it. Going from 0.2 to 0.3 sets
            // texture 2, and a later 0.3 to 0.4 sets nothing.
            if (pre < 0.25f && m_CurPersent >= 0.25f)
            {
                m_FlourControl.SetTexture(2);
            }
            else if (pre < 0.5f && m_CurPersent >= 0.5f)
            {
                m_FlourControl.SetTexture(3);
            }
            else if (pre < 0.85f && m_CurPersent >= 0.85)
            {
                m_FlourControl.SetTexture(4);
            }
        }

        public void OnMachineryStartClick()
        {
            // Starts filling the bar, rotating the flour and shaking the bowl together.
            m_ProcessCoroutine = StartCoroutine(UpdateProcess());
            m_FlourControl.PlayRotate();
            m_PlaneControl.PlayBowlShake();
        }

        public void OnMachineryEndClick()
        {
            StartCoroutine(End());
            m_PlaneControl.StopBowlShake();
        }

        IEnumerator End()
        {
            // Set first, so that drags arriving during the delays below are ignored.
            m_Finished = true;
            if (m_Type == CakeMakeType.Electric)
            {
                m_FlourControl.StopRotate();
            }
            else if (m_Type == CakeMakeType.Manual)
            {
                m_FlourControl.SetInDrag(false);
                m_ManuallyControl.StopGuide();
            }

            // The one-second waits space out the bar hiding, the finish effect, the step signal
            // and the destruction of this object.
            yield return new WaitForSeconds(1f);
            m_Processbar.Hide();
            GameCakeStepControl step = FindObjectOfType<GameCakeStepControl>();
            step.PlantControl.showFinishEffect();

            yield return new WaitForSeconds(1f);
            m_FinishedSingal.Dispatch(CakeStep.Flour_Mix);
            yield return new WaitForSeconds(1f);
            Destroy(gameObject);
        }

        private void OnTypeClick(CakeMakeType type)
        {
        }
    }
}
