/*
 * Runs the cupcake filling step. After a camera move, a UI control is created for choosing cups.
 * Once every pour item holds a cupcake, the batter extruder visits four cups in turn: the camera
 * and extruder move over each cup and a tap guide appears. A press that hits the extruder starts
 * pouring, and releasing pauses it. While pouring, Update advances one frame per call and scrubs
 * the extruder and the cup's batter animation to the same time. After the fourth cup is full, the
 * step is reported and this view and its UI are destroyed.
 */
using ZenmeNia;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameCupCakeOverControl : GameView
    {
        public GameCupCakePourItem[] m_CupCakePourItems;

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        GameCupCakeItemUIControl m_CupCakePourItemUIControl;

        /// <summary>
        /// m_CanTap gates presses on the extruder; m_CanPour stays true while a press that hit the
        /// extruder is held.
        /// </summary>
        private bool m_CanTap = false;
        private bool m_CanPour = false;

        [SerializeField]
        private GameCakeCupcakeBatterExtrudeItem m_BatterExtrude;
        [SerializeField]
        private Collider mBatterExtrudeCollider;
        /// <summary>
        /// Pour progress for the current cup is counted in frames; m_MaxFrame is the animation
        /// length times 30.
        /// </summary>
        private int m_MaxFrame;
        private int m_Frame;
        private float m_Anilength;
        public Transform guideTrans;
        float mTime;
        Vector3[] mCameraPos;
        Vector3[] mCameraRotate;

        private int m_CurButterIndex;

        public static GameCupCakeOverControl Create()
		{
            return TallenorLoad.Instantiate<GameCupCakeOverControl>("cupcake_over");
		}

		protected override void Start()
		{
			base.Start();
			StartCoroutine(StartPlay());
		}

		IEnumerator StartPlay () {
            // Touch stays off through the camera move and UI setup, 1.6 s in all.
            TallenorMainController.Instance.TouchEnable = false;

            CCAction.Move(Camera.main.gameObject, new Vector3(-0.333f, 1.035f, -1.3f), 0.8f, LeanTweenType.linear);
            CCAction.RotateTo(Camera.main.gameObject, new Vector3(46f, -180f, 0), 0.8f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.8f);
            m_CupCakePourItemUIControl = TallenorLoad.Instantiate<GameCupCakeItemUIControl>("CupCakePourItem_UI", TallenorMainController.UICamera.transform, TallenorLoad.TransStayOption.Non);
            m_CupCakePourItemUIControl.init(this);
            yield return new WaitForSeconds(0.8f);
            TallenorMainController.Instance.TouchEnable = true;

        }

        public void EndSelectCupCake () {
            
            bool allPouring = true;
            // Every item is checked. If any lacks a cupcake the call changes nothing, so it can be
            // repeated until all are filled.
            for(int i = 0; i < m_CupCakePourItems.Length; i++)
            {
                if(!m_CupCakePourItems[i].isHaveCupCakePourItem())
                {
                    allPouring = false;
                }
            }
            if(allPouring)
            {
                
                initButter();
                m_CupCakePourItemUIControl.HideUI();
            }
        }

        
        
        [Inject]
        public DownEventSignal m_DownEventSignal { get; set; }

        [Inject]
        public UpEventSignal m_UpEventSignal { get; set; }

        private void OnDownEvent(FingerDownEvent pDownEvent)
        {
            if (m_CanTap)
            {
                bool isHitting = CCCollider.IsTouchCollider(Camera.main, mBatterExtrudeCollider);
                if (isHitting)
                {
                    m_CanPour = true;
                    GameGenericSceneBase.Guide.Hide();
                }
            }
        }

        private void OnUpEvent(FingerUpEvent pUpEvent)
        {
            // Sound on this object stops on any release, even while tapping is off.
            TallenorAudio.StopOnTarget(gameObject);

            if (m_CanTap)
            {
                // Releasing only pauses the pour. m_Frame is kept, so the next press that hits the
                // extruder resumes from the same point.
                m_CanPour = false;
            }
        }

        void initButter()
        {
            // One camera pose per cup. Pouring ends after four cups, so m_CupCakePourItems needs
            // at least four entries.
            mCameraPos = new Vector3[] {
                new Vector3(-0.298f, 0.909f, -1.457f),
                new Vector3(-0.222f, 0.896f, -1.392f),
                new Vector3(-0.298f, 0.9f, -1.316f),
                new Vector3(-0.370f, 0.9f, -1.388f)
            };
            mCameraRotate = new Vector3[] {
                 new Vector3(30,-180f,0),
                 new Vector3(30,-180f,0),
                 new Vector3(30,-180f,0),
                 new Vector3(30,-180f,0)
            };
            m_DownEventSignal.AddListener(OnDownEvent);
            m_UpEventSignal.AddListener(OnUpEvent);

            m_BatterExtrude.gameObject.SetActive(true);
            m_Frame = 0;
            m_CurButterIndex = 0;
            m_Anilength = m_BatterExtrude.getBatterAniLength();
            // With a 2 s animation, m_MaxFrame is 60, so a cup fills after 60 Update calls with
            // the press held.
            m_MaxFrame = (int)(m_Anilength * 30);
            m_CanTap = false;
            m_CanPour = false;
            mTime = 0;
            StartCoroutine(changeButter());
        }

        IEnumerator changeButter()
        {
            m_CanTap = false;
            CCAction.Move(Camera.main.gameObject, mCameraPos[m_CurButterIndex], 0.8f, LeanTweenType.linear);
            CCAction.RotateTo(Camera.main.gameObject, mCameraRotate[m_CurButterIndex], 0.8f, LeanTweenType.linear);
            // The extruder first moves to 0.08 above the cup and then lowers onto it.
            LeanTween.move(m_BatterExtrude.gameObject, m_CupCakePourItems[m_CurButterIndex].transform.position + new Vector3(0,0.080f,0), 0.4f);
            yield return new WaitForSeconds(0.4f);
            LeanTween.move(m_BatterExtrude.gameObject, m_CupCakePourItems[m_CurButterIndex].transform.position, 0.3f);
            yield return new WaitForSeconds(0.3f);
            mTime = 0;

            // From the second cup on, the extruder's cupcake_batter_extrude0 clip plays at double
            // speed and is awaited before tapping is allowed; its speed is then set back to 1.
            if (m_CurButterIndex != 0)
            {
                m_BatterExtrude.getBatterAni()["cupcake_batter_extrude0"].speed = 2.0f;
                yield return m_BatterExtrude.getBatterAni().WaitForPlay("cupcake_batter_extrude0", null);
                m_BatterExtrude.getBatterAni()["cupcake_batter_extrude0"].speed = 1.0f;
            }

            Game.GameGenericSceneBase.Guide.ShowHandClick(guideTrans.position.GetSceneToUIWorldPos());
            m_CanTap = true;
        }
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            // Also unhooks the finger handlers added in initButter.
            endButter();
        }

        void endButter()
        {
            m_DownEventSignal.RemoveListener(OnDownEvent);
            m_UpEventSignal.RemoveListener(OnUpEvent);
        }

        void Update()
        {
            if (m_CanPour)
            {
                // Progress is counted in Update calls, not elapsed time, so the pour matches the
                // animation's own speed only at 30 frames per second.
                m_Frame++;
                mTime = ((float)m_Frame / m_MaxFrame) * m_Anilength;
                m_BatterExtrude.playBatterAni(mTime);
                m_CupCakePourItems[m_CurButterIndex].GetComponentInChildren<GameButterPourItem>().playBatterAni(mTime);
                if (m_Frame >= m_MaxFrame)
                {
                    // Tapping stays off until the next cup is ready, and for good after the last.
                    m_CanPour = false;
                    m_CanTap = false;
                    m_CupCakePourItems[m_CurButterIndex].GetComponentInChildren<GameButterPourItem>().ShowCompleteEffect();

                    // The index moves on before the check, so it reaches 4 right after the fourth
                    // cup fills.
                    m_CurButterIndex++;
                    m_Frame = 0;
                    TallenorAudio.StopOnTarget(gameObject);
                    if (m_CurButterIndex >= 4)
                    {
                        StartCoroutine(Finished());
                    }
                    else
                    {
                        StartCoroutine(changeButter());
                    }
                }
            }
        }

        IEnumerator Finished()
        {
            yield return new WaitForSeconds(1f);
            m_FinishedSingal.Dispatch(CakeStep.FillTheCups);
            yield return new WaitForSeconds(1f);
            // Unhooks the finger handlers before the view and its UI are destroyed.
            endButter();
            Destroy(gameObject);
            Destroy(m_CupCakePourItemUIControl.gameObject);
        }

    }
}
