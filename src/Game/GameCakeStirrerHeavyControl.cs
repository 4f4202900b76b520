/*
 * Runs the stand-mixer step, in which the bowl is dragged into the machine, a switch is tapped on,
 * progress builds and a second tap ends it. Create stores the step controller in a static field
 * and spawns the mixer under it. SetFlourControl must supply the flour and bowl controls before
 * Play. Play opens the stirrer and listens for a rightward drag. That drag starts the machine,
 * which closes the stirrer, shows a progress bar and waits for a tap on the switch. Progress
 * thresholds swap flour textures, and when progress finishes another tap stops the mixer, signals
 * the step and destroys the plane and this object.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game
{
    public class GameCakeStirrerHeavyControl : TabTale.GameView
    {
        [SerializeField]
        private Animation m_StirrerAnimation;
        [SerializeField]
        private Transform m_BowlTrans;
        [SerializeField]
        private Transform m_GuideTrans;
        [SerializeField]
        private GameCakeSwitchControl m_Switch;
        [SerializeField]
        private ParticleSystem m_Particle;
        private GameCakePlantControl m_BowlControl;
        private CakeStirrerProcess m_Processbar;
        private GameCakeFlourControl m_FlourControl;
        private Coroutine m_ProcessCoroutine;
        private CCGuideManager m_Guide;
        private CakeGuide m_DragGuide;

        /// <summary>
        /// Static and set by Create, so PlayEnd calls DestoryPlane on the controller that spawned
        /// this object; each later Create overwrites it.
        /// </summary>
        private static GameCakeStepControl m_GameCakeStepControl;

        public static GameCakeStirrerHeavyControl Create(GameCakeStepControl cakeStepControl)
        {
            m_GameCakeStepControl = cakeStepControl;
            return TallenorLoad.Instantiate<GameCakeStirrerHeavyControl>("cake_stirrer_heavy", cakeStepControl.transform, TallenorLoad.TransStayOption.Local);
        }

        [Inject] public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            // PlayInit subscribes OnDrag to the shared signal, so it is also removed here along
            // with the base listeners.
            m_dragGestureSignal.RemoveListener(OnDrag);
        }

        /// <summary>
        /// Both controls must be set before Play, since every coroutine after it moves or changes
        /// them.
        /// </summary>
        public void SetFlourControl(GameCakeFlourControl control, GameCakePlantControl bowcontrol)
        {
            m_FlourControl = control;
            m_BowlControl = bowcontrol;
        }

        [Inject] public GameGlobalData gameGlobalData { get; set; }

        public void Play()
        {
            StartCoroutine(PlayInit());
            GameRecipeItemData itemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            // Only this recipe sets the flour color, to white; other recipes keep the color
            // already on the flour control.
            if (itemData.m_RecipeItemID == RecipeItemID.StrawberryVanillaCupCake)
            {
                m_FlourControl.SetColor(CakeColorType.White);
            }
        }

        IEnumerator PlayInit()
        {
            LeanTween.move(m_BowlControl.gameObject, new Vector3(-1.422f, 0.625f, -1.685f), 0.3f);
            yield return CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.608f, 1.105f, -0.989f), new Vector3(25.73f, 180, 0), 0.5f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.3f);
            yield return m_StirrerAnimation.WaitForPlay("open_up");

            // The drag listener is added only after open_up finishes, so drags before that are
            // never seen.
            m_dragGestureSignal.AddListener(OnDrag);
            m_DragGuide = CakeGuide.Create();
            Vector3 UI_pos = CCTool.GetSceneToUIWorldPos(m_BowlControl.m_BowCollider.transform.position);
            m_DragGuide.ShowDragGuide(UI_pos, global::GuideArrowType.Right);
        }

        IEnumerator PlayMechine()
        {
            LeanTween.move(Camera.main.gameObject, new Vector3(-1.6774f, 1.109f, -0.989f), 0.5f);
            LeanTween.move(m_BowlControl.gameObject, m_BowlTrans.position, 0.5f);
            yield return new WaitForSeconds(0.5f);

            yield return m_StirrerAnimation.WaitForPlay("close_down");
            ShowProgress();
            Vector3 pos_ui = CCTool.GetSceneToUIWorldPos(m_GuideTrans.position);
            // The tap hides the guide and plays the turn-on sound; rotation starts only when the
            // switch's on animation calls back.
            GameGenericSceneBase.Guide.ShowTouch(pos_ui, () => { GameGenericSceneBase.Guide.Hide(); TallenorAudio.PlaySound(TallenorAudioID.Cake_Heavy_TurnOn); m_Switch.PlayOn(() => { StartCoroutine(PlayRotate()); }); });
        }

        void ShowProgress()
        {
            m_Processbar = CakeStirrerProcess.Create();
            m_Processbar.onFinished = OnProcessFinished;
            m_Processbar.onScoreChanged = OnProcessChanged;
        }

        IEnumerator PlayRotate()
        {
            // The coroutine is kept so OnProcessFinished can stop it.
            m_ProcessCoroutine = StartCoroutine(UpdateProcess());
            m_FlourControl.PlayRotate();
            m_BowlControl.PlayBowlShake();
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Heavy_Loop);
            yield return m_StirrerAnimation.WaitForPlay("rotate_start");
            m_StirrerAnimation.Play("rotate_loop");
            m_Particle.Play();
        }

        float m_CurPersent;
        IEnumerator UpdateProcess()
        {
            while (true)
            {
                // Adds 0.008 every frame; at that rate 125 frames add a full 1.0.
                m_Processbar.AddPersent(0.008f);
                yield return new WaitForEndOfFrame();
            }
        }

        void OnProcessChanged(float persent)
        {
            // Comparing the old and new values makes each texture switch fire once, when its
            // threshold is crossed: 0.248 to 0.256 crosses 0.25 and sets texture 2. With else-if,
            // one call sets at most one texture, so a jump across two thresholds sets only the
            // lower one.
            var tempPersent = m_CurPersent;
            m_CurPersent = persent;
            if (tempPersent < 0.25f && m_CurPersent >= 0.25f)
            {
                m_FlourControl.SetTexture(2);
            }
            else if (tempPersent < 0.50f && m_CurPersent >= 0.50f)
            {
                m_FlourControl.SetTexture(3);
            }
            else if (tempPersent < 0.85f && m_CurPersent >= 0.85f)
            {
                m_FlourControl.SetTexture(4);
            }
        }

        void OnProcessFinished()
        {
            // Stops adding progress so no more change callbacks come while waiting for the off
            // tap.
            StopCoroutine(m_ProcessCoroutine);
            Vector3 pos_ui = CCTool.GetSceneToUIWorldPos(m_GuideTrans.position);
            GameGenericSceneBase.Guide.ShowTouch(pos_ui, () => { GameGenericSceneBase.Guide.Hide(); m_Switch.PlayOff(() => { StartCoroutine(PlayEnd()); }); });
        }

        IEnumerator PlayEnd()
        {
            // Particles, flour rotation and bowl shake all stop before the rotate_end clip plays.
            m_Particle.Stop();
            m_FlourControl.StopRotate();
            m_BowlControl.StopBowlShake();
            yield return m_StirrerAnimation.WaitForPlay("rotate_end");
            yield return new WaitForSeconds(1);
            m_Processbar.Hide();

            // Dispatched after the bar hides; the 0.5 s wait comes before the plane and this
            // object are destroyed.
            m_FinishedSingal.Dispatch(CakeStep.Mix_Heavy);

            yield return new WaitForSeconds(0.5f);

            m_GameCakeStepControl.DestoryPlane();
            Destroy(this.gameObject);
        }

        bool m_InDrag;

        [Inject] public DragGestureSignal m_dragGestureSignal { get; set; }
        protected virtual void OnDrag(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // True only when the touch starts on the bowl's collider; here it drives only
                    // the guide's pressed look.
                    m_InDrag = CCCollider.IsTouchCollider(Camera.main, m_BowlControl.m_BowCollider);
                    if(m_InDrag)
                    {
                        m_DragGuide.SetDragPress(true);
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    if(pDragGesture.TotalMove.x > 100)
                    {
                        // Unsubscribes first, so later updates of the same gesture can't start
                        // PlayMechine again.
                        m_dragGestureSignal.RemoveListener(OnDrag);
                        Destroy(m_DragGuide.gameObject);
                        StartCoroutine(PlayMechine());
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    if(m_InDrag)
                    {
                        m_DragGuide.SetDragPress(false);
                    }
                    break;
            }
        }
    }
}
