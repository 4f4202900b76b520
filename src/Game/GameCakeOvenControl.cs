/*
 * Runs the oven stage of a cake-making flow. It moves the main camera between preset transforms
 * and uses downward and upward drags to open and close the oven door. It moves one or two baking
 * items in, waits for a tap on the oven switch, then plays the baking animation with a countdown.
 * After a drag to reopen the door it moves the items out and dispatches the finished signal. The
 * m_Step and m_DragEnable fields decide which drag handler runs. Each coroutine or item callback
 * hands over to the next, from Play through to PlayDestory.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;

namespace Game
{
    public class GameCakeOvenControl : GameView
    {
        /// <summary>
        /// Phases of the sequence. OnDrag only reacts in Open, Close and End, so drags in any other
        /// phase are ignored.
        /// </summary>
        enum CakeOvenStep
        {
            None,
            Open,
            MovePlantIn,
            Close,
            Baking,
            End,
        }

        [SerializeField]
        private Animation m_Animaiton_Oven;

        [SerializeField]
        private Text m_TimeText;

        [SerializeField]
        private MeshRenderer m_CameraRender;

        [SerializeField]
        private Collider m_Collider_Open;

        [SerializeField]
        private Collider m_Collider_Close;

        [SerializeField]
        private Transform m_CameraInit;

        [SerializeField]
        private Transform m_CameraOpen;

        [SerializeField]
        private Transform m_CameraOven;

        [SerializeField]
        private Transform m_CameraOff;

        [SerializeField]
        private Transform m_CameraSwitch;
        
        [SerializeField]
        private Transform m_CameraMiddle;
        
        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_finishedSingal { get; set; }

        /// <summary>
        /// Current phase, set at each transition and read by OnDrag to pick a handler.
        /// </summary>
        private CakeOvenStep m_Step = CakeOvenStep.None;

        private CakeGuide m_Guide;

        /// <summary>
        /// Second gate on OnDrag. Each drag-started coroutine clears it before its first yield, so
        /// later Updated events of the same drag cannot start that coroutine again.
        /// </summary>
        private bool m_DragEnable = true;

        private CakeShapeType m_ShapeType = CakeShapeType.Ball;

        /// <summary>
        /// Number of baking items, handled as 1 or 2; Play overwrites this default.
        /// </summary>
        private int m_layer = 2;

        private GameCakeBakingControl m_BakingControl_01;

        private GameCakeBakingControl m_BakingControl_02;

        private GameSwitchControl m_OvenSwitch;

        private GameBakerySceneControl m_BakerySceneControl;

        bool m_InDragCollider;

        /// <summary>
        /// Items that have finished moving in, compared with 2 when m_layer is 2.
        /// </summary>
        private int m_PlantInCount = 0;

        /// <summary>
        /// Items that have finished moving out, reset in PlayEnd and compared with 2 when m_layer
        /// is 2.
        /// </summary>
        private int m_PlantOutCount = 0;

        private Coroutine m_TimeCoroutine;

        protected override void AddListeners()
        {
            base.AddListeners();
        }

        /// <summary>
        /// The drag listener is added in ShowOpenGuide rather than in AddListeners, and is removed
        /// here.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            m_dragGestureSignal.RemoveListener(OnDrag);
        }

        /// <summary>
        /// The camera render overlay starts fully transparent and hidden until PlayOven fades it
        /// in. The scene must contain a GameBakerySceneControl, because the oven switch is taken
        /// from it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            CCTool.SetMaterialAlpha(m_CameraRender.material, 0);
            m_CameraRender.gameObject.SetActive(false);
            m_TimeText.text = "00:15";

            m_BakerySceneControl = GameObject.FindObjectOfType<GameBakerySceneControl>();
            m_OvenSwitch = m_BakerySceneControl.m_OvenSwitch.GetComponent<GameSwitchControl>();
        }

        void OnDrag(DragGesture pDragGesture)
        {
            if (!m_DragEnable)
            {
                return;
            }

            if (m_Step == CakeOvenStep.Open)
            {
                OnDragOpen(pDragGesture);
            }
            else if (m_Step == CakeOvenStep.Close)
            {
                OnDragClose(pDragGesture);
            }
            else if (m_Step == CakeOvenStep.End)
            {
                OnDragEnd(pDragGesture);
            }
        }

        /// <summary>
        /// Entry point: stores the shape and layer count, then moves the camera to its start
        /// transform over one second before showing the first guide.
        /// </summary>
        public void Play(CakeShapeType shape, int layer)
        {
            m_ShapeType = shape;
            m_layer = layer;
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 1, LeanTweenType.linear, (delegate ()
            {
                ShowOpenGuide();
            })));
        }

        void ShowOpenGuide()
        {
            // Drags are only listened to from here on, so nothing reacts to drags during the
            // opening camera move.
            m_dragGestureSignal.AddListener(OnDrag);
            m_DragEnable = true;
            m_Step = CakeOvenStep.Open;
            // The guide is created once here and reused for the close and reopen prompts.
            // PlayReady, PlayClose and PlayEnd stop it.
            m_Guide = CakeGuide.Create(null);
            Vector3 ui_pos = CCTool.GetSceneToUIWorldPos(m_Collider_Open.transform.position);
            m_Guide.ShowDragGuide(ui_pos, GuideArrowType.Down);
            // The first item always uses prefab index 1, and the second uses m_layer. With layer 2
            // the second item comes from prefab index 2.
            string name = m_ShapeType.GetBakingPrefabsName(1);
            m_BakingControl_01 = TallenorLoad.Instantiate<GameCakeBakingControl>(name, transform, TallenorLoad.TransStayOption.Local);
            m_BakingControl_01.onInFinished = OnPlantInFinished;
            m_BakingControl_01.onOutFinished = OnPlantOutFinished;
            if (m_layer > 1)
            {
                name = m_ShapeType.GetBakingPrefabsName(m_layer);
                m_BakingControl_02 = TallenorLoad.Instantiate<GameCakeBakingControl>(name, transform, TallenorLoad.TransStayOption.Local);
                m_BakingControl_02.onInFinished = OnPlantInFinished;
                m_BakingControl_02.onOutFinished = OnPlantOutFinished;
            }
        }

        void OnDragOpen(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    break;

                case ContinuousGesturePhase.Updated:
                    // A drag moving more than 40 units in negative y opens the oven, matching the
                    // downward guide arrow.
                    if (pDragGesture.TotalMove.y < -40)
                    {
                        StartCoroutine(PlayReady());
                    }

                    break;

                case ContinuousGesturePhase.Ended:
                    break;
            }
        }

        IEnumerator PlayReady()
        {
            // Setting the step and disabling drag happen before the first yield. This stops
            // repeated Updated events from starting PlayReady twice.
            m_Step = CakeOvenStep.MovePlantIn;
            m_DragEnable = false;
            m_Guide.Stop();
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraOpen, 0.5f, LeanTweenType.linear, null));
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Open);
            // The camera move runs in parallel, while the door animation is awaited before the
            // first item moves in.
            yield return m_Animaiton_Oven.WaitForPlay("open");
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Plant_MoveIn);
            yield return m_BakingControl_01.Move.WaitForPlay("ready");
            m_BakingControl_01.ShowInGuide();
            // Reset after the first item reaches its ready pose and shows its guide;
            // OnPlantInFinished counts up from here.
            m_PlantInCount = 0;
        }

        IEnumerator MovePlantIn02()
        {
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Plant_MoveIn);
            yield return m_BakingControl_02.Move.WaitForPlay("ready");
            m_BakingControl_02.ShowInGuide();
        }

        /// <summary>
        /// Called by each item when it has moved in. With layer 2, the first call makes the count 1
        /// and starts the second item's move-in. The second call makes it 2 and enables the close
        /// drag. Only layers 1 and 2 change anything here.
        /// </summary>
        void OnPlantInFinished()
        {
            m_PlantInCount++;
            if (m_layer == 1)
            {
                m_Step = CakeOvenStep.Close;
                m_DragEnable = true;
                Vector3 ui_pos = CCTool.GetSceneToUIWorldPos(m_Collider_Close.transform.position);
                m_Guide.ShowDragGuide(ui_pos, GuideArrowType.Up);
            }
            else if (m_layer == 2)
            {
                if (m_PlantInCount == 2)
                {
                    m_Step = CakeOvenStep.Close;
                    m_DragEnable = true;
                    Vector3 ui_pos = CCTool.GetSceneToUIWorldPos(m_Collider_Close.transform.position);
                    m_Guide.ShowDragGuide(ui_pos, GuideArrowType.Up);
                }
                else
                {
                    StartCoroutine(MovePlantIn02());
                }
            }
        }

        void OnDragClose(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    break;

                case ContinuousGesturePhase.Updated:
                    // An upward drag of more than 40 units in positive y closes the door.
                    if (pDragGesture.TotalMove.y > 40)
                    {
                        StartCoroutine(PlayClose());
                    }

                    break;

                case ContinuousGesturePhase.Ended:
                    break;
            }
        }

        IEnumerator PlayClose()
        {
            // Step None keeps drags ignored through the switch, baking and reopening until
            // PlayOpen sets End.
            m_Step = CakeOvenStep.None;
            m_DragEnable = false;
            m_Guide.Stop();
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Close);
            yield return m_Animaiton_Oven.WaitForPlay("close");
            Camera.main.nearClipPlane = 0.2f;
            StartCoroutine(SwitchOn());
        }

        IEnumerator SwitchOn()
        {
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraSwitch, 0.8f, LeanTweenType.linear, null);
            // The callback runs when the switch is tapped. It starts the countdown, turns the
            // switch on and moves on to baking.
            GameGenericSceneBase.Guide.ShowTouch(CCTool.GetSceneToUIWorldPos(m_OvenSwitch.transform.position), () =>
            {
                PlayTime();
                GameGenericSceneBase.Guide.Hide();
                m_OvenSwitch.SetState(true);
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_TurnOn);
                StartCoroutine(PlayOven());
            }); 
        }

        /// <summary>
        /// Waits one second, then moves the camera through the middle transform to the oven view.
        /// It starts the looping oven sound and item baking and fades the overlay in. It waits for
        /// the baking clip, then stops the timer and fades the overlay out.
        /// </summary>
        IEnumerator PlayOven()
        {
            yield return new WaitForSeconds(1);
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraMiddle, 0.8f, LeanTweenType.linear, null);
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraOven, 0.8f, LeanTweenType.linear, null);
            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Oven_Work, true);
            m_BakingControl_01.PlayBaking();
            if (m_layer > 1)
            {
                m_BakingControl_02.PlayBaking();
            }
            m_CameraRender.gameObject.SetActive(true);
            // Fades the overlay alpha from 0 to 0.6666667 over one second. The later tween
            // reverses it.
            LeanTween.value(gameObject, (float alpha) =>
            {
                CCTool.SetMaterialAlpha(m_CameraRender.material, alpha);
            }, 0, 0.6666667f, 1);
            // The wait equals the baking clip's length, so StopTime runs when the clip ends,
            // whatever the countdown shows.
            var length = m_Animaiton_Oven.GetClipLength("baking");
            m_Animaiton_Oven.Play("baking");
            yield return new WaitForSeconds(length);
            StopTime();
            LeanTween.value(gameObject, (float alpha) =>
            {
                CCTool.SetMaterialAlpha(m_CameraRender.material, alpha);
            }, 0.6666667f, 0, 1);
            m_BakingControl_01.ShowParticle();
            if (m_layer > 1)
            {
                m_BakingControl_02.ShowParticle();
            }
            // The two-second wait lets the fade-out and particles finish before the overlay is
            // hidden and the door prompt appears.
            yield return new WaitForSeconds(2);
            m_CameraRender.gameObject.SetActive(false);
            StartCoroutine(PlayOpen());
        }

        IEnumerator SwitchOff()
        {
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraMiddle, 0.8f, LeanTweenType.linear, null);
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraSwitch, 0.5f, LeanTweenType.linear, null);
            GameGenericSceneBase.Guide.ShowTouch(CCTool.GetSceneToUIWorldPos(m_OvenSwitch.transform.position), () =>
            {
                GameGenericSceneBase.Guide.Hide();
                m_OvenSwitch.SetState(false);
                StartCoroutine(PlayOpen());
            });
        }

        IEnumerator PlayOpen()
        {
            // Moves the camera to the off transform, shows the downward drag guide again and
            // enables drags in the End step.
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraOff, 0.8f, LeanTweenType.linear, null);
            Vector3 ui_pos = CCTool.GetSceneToUIWorldPos(m_Collider_Open.transform.position);
            m_Guide.ShowDragGuide(ui_pos, GuideArrowType.Down);
            m_Step = CakeOvenStep.End;
            m_DragEnable = true;
        }

        void OnDragEnd(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    break;

                case ContinuousGesturePhase.Updated:
                    // Uses the same downward threshold as the opening drag.
                    if (pDragGesture.TotalMove.y < -40)
                    {
                        StartCoroutine(PlayEnd());
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    break;
            }
        }

        IEnumerator PlayEnd()
        {
            m_DragEnable = false;
            m_Guide.Stop();
            // Reset before any item can report moving out.
            m_PlantOutCount = 0;
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraOpen, 0.5f, LeanTweenType.linear, null));
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Open);
            yield return m_Animaiton_Oven.WaitForPlay("end");
            // Only the first item gets its out guide here; OnPlantOutFinished shows the second
            // one.
            m_BakingControl_01.ShowOutGuide();
        }

        /// <summary>
        /// Plays the completion sound and particles, then moves the items away. With two layers the
        /// second item leaves before the first. It then closes the door, dispatches CakeStep.Baking
        /// and only afterwards destroys the item objects.
        /// </summary>
        IEnumerator PlayDestory()
        {
            yield return new WaitForSeconds(0.5f);
            if (m_layer == 2)
            {
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
                if (m_BakingControl_01 != null) m_BakingControl_01.ShowCompleteParticle();
                if (m_BakingControl_02 != null) m_BakingControl_02.ShowCompleteParticle();
                yield return new WaitForSeconds(1);
                yield return m_BakingControl_02.MoveAway();
                yield return m_BakingControl_01.MoveAway();
                m_BakingControl_01.gameObject.SetActive(false);
                m_BakingControl_02.gameObject.SetActive(false);
            }
            else
            {
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
                if (m_BakingControl_01 != null) m_BakingControl_01.ShowCompleteParticle();
                yield return new WaitForSeconds(1);
                yield return m_BakingControl_01.MoveAway();
                m_BakingControl_01.gameObject.SetActive(false);
            }
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Close);
            yield return m_Animaiton_Oven.WaitForPlay("close");
            m_finishedSingal.Dispatch(CakeStep.Baking);
            Destroy(m_BakingControl_01.gameObject);
            if (m_layer > 1)
            {
                Destroy(m_BakingControl_02.gameObject);
            }
        }

        /// <summary>
        /// Called by each item when it has moved out. With layer 2, the first call shows the second
        /// item's guide and the second call starts PlayDestory.
        /// </summary>
        void OnPlantOutFinished()
        {
            m_PlantOutCount++;
            if (m_layer == 1)
            {
                StartCoroutine(PlayDestory());
            }
            else if (m_layer == 2)
            {
                if (m_PlantOutCount == 2)
                {
                    StartCoroutine(PlayDestory());
                }
                else
                {
                    m_BakingControl_02.ShowOutGuide();
                }
            }
        }

        /// <summary>
        /// Counts down from 15, one step every 0.8 seconds, while the count is at least 10. It
        /// shows 14, 13, 12, 11, 10 and 09 over 4.8 seconds, then jumps straight to 00:00.
        /// </summary>
        IEnumerator PlayTimeCoroutine()
        {
            var count = 15;
            m_TimeText.text = $"00:{count:D2}";
            while (count >= 10)
            {
                yield return new WaitForSeconds(0.8f);
                count--;
                m_TimeText.text = $"00:{count:D2}";
            }
            m_TimeText.text = "00:00";
        }

        void PlayTime()
        {
            StartCoroutine(PlayTimeCoroutine());
        }

        /// <summary>
        /// Called when the baking clip ends. It stops the looping oven sound started on this
        /// object, plays the time-up sound, forces 00:00 and turns the switch off.
        /// </summary>
        void StopTime()
        {
            TallenorAudio.StopOnTarget(gameObject);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_TimeUp);
            m_TimeText.text = "00:00";
            m_OvenSwitch.SetState(false);
        }
    }
}
