/*
 * Runs the mango peeling step with one mango collider and five clips held on a single Animation
 * component. After a camera move and a drop-in tween, a guide enables dragging. Finger down shows
 * the tool and finger up hides it. Each drag update checks whether the tool's cut point is over
 * the mango and, if so, drives the clip for the current facing. Each finished clip turns the mango
 * to its next facing, and once all five are done this view is replaced by the mango cutting step.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using System.Collections.Generic;

namespace Game
{
    public class GameCakeMangoControl : CCDragGameView
    {

        [SerializeField]
        GameCakeKiwiTool m_Tool;

        [SerializeField]
        GameObject m_Rotate;
        [SerializeField]
        Collider m_Collider;


        /// <summary>
        /// 引导的位置
        /// </summary>
        [SerializeField]
        Transform m_GuideTrans;

        /// <summary>
        /// Five clip wrappers keyed 1 to 5, one per facing, so m_RotateIndex is also the key of the
        /// clip being peeled.
        /// </summary>
        Dictionary<int, GameCakeMangoAnimation> m_AniDict;

        int m_RotateIndex;

        bool m_InRotate;

        [Inject]
        public DownEventSignal m_DownSingal { get; set; }

        [Inject]
        public UpEventSignal m_UpSingal { get; set; }


        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }


        CakeGuide m_Guide;
        /// <summary>
        /// Stays false until the guide is shown after the drop-in tween, so earlier input is
        /// ignored.
        /// </summary>
        bool m_CanDrag = false;

        public static GameCakeMangoControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeMangoControl>("cake_mango_peel");
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            m_DownSingal.AddListener(OnDownEvent);
            m_UpSingal.AddListener(OnUpEvent);

        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            m_DownSingal.RemoveListener(OnDownEvent);
            m_UpSingal.RemoveListener(OnUpEvent);
        }

        protected override void Awake()
        {
            base.Awake();
            // Raised start height; the tween in Start lowers it to 0.
            m_Rotate.transform.SetLocal_Y(0.225f);
            m_Rotate.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            // The mango is shown and its clips built only after the 1 s camera move. It then drops
            // over 0.5 s before InitGuide enables dragging.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.65f, 1.014f, -1.348f), new Vector3(11.48f, 180f, 0f), 1.0f, LeanTweenType.linear, () =>
            {
                m_Rotate.gameObject.SetActive(true);
                InitAnimation();

                LeanTween.moveLocalY(m_Rotate, 0f, 0.5f).setEase(LeanTweenType.easeInQuad).setOnComplete(InitGuide);
            }));
        }

        void InitGuide()
        {
            m_Guide = CakeGuide.Create(null);
            m_Guide.ShowDragGuide(m_GuideTrans.position.GetSceneToUIWorldPos(), GuideArrowType.Down);
            m_CanDrag = true;
        }

        void InitAnimation()
        {
            // Uses the first Animation found under m_Rotate, and each of the five names built
            // below must exist on it as a clip.
            Animation ani = m_Rotate.GetComponentInChildren<Animation>();

            m_AniDict = new Dictionary<int, GameCakeMangoAnimation>();

            for (int i = 1; i < 6; i++)
            {
                // D2 pads to two digits, so i = 1 gives cut_01 and i = 5 gives cut_05.
                string name = string.Format("cut_{0:D2}", i);
                var clip = ani.GetClip(name);
                GameCakeMangoAnimation miniani = new GameCakeMangoAnimation();
                miniani.Init(ani, clip);
                miniani.onFinished = OnAnimationFinisehd;
                m_AniDict.Add(i, miniani);
            }

            m_RotateIndex = 1;
            m_InRotate = false;
        }

        protected void OnDownEvent(FingerDownEvent down)
        {
            if (m_CanDrag == false) { return; }
            m_Tool.UpdatePosition();
            m_Tool.gameObject.SetActive(true);

        }

        protected void OnUpEvent(FingerUpEvent up)
        {
            if (m_CanDrag == false) { return; }

            m_Tool.gameObject.SetActive(false);
            StopSound();
        }



        protected override void OnDrag(DragGesture pDragGesture)
        {
            if (m_CanDrag == false) { return; }

            if (m_Tool.gameObject.activeSelf == false) { return; }
            m_Tool.UpdatePosition();

            // The tool still follows the finger during a turn, but no clip is driven.
            if (m_InRotate) { return; }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    break;
                case ContinuousGesturePhase.Updated:
                    // A stationary finger only stops the sound; m_LastAnimation is kept for the
                    // next movement.
                    if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                    {
                        StopSound();
                        return;
                    }
                    Vector3 cutScreenPos = m_Tool.GetCutPos().GetSceneToScreenPos();
                    GameCakeMangoAnimation animation = GetTouchAniamtion(cutScreenPos);

                    if (animation != null)
                    {
                        PlaySound();
                        m_Guide.AddGuideFrame();

                        animation.PlayAnimation();
                        // Entering the clip records the start time and screen height. Later
                        // updates on it pass each new time and height to CheckSpeed.
                        if (animation != m_LastAnimation)
                        {
                            animation.SetDragStartPostion(Time.time, cutScreenPos.y);
                        }
                        else
                        {
                            animation.CheckSpeed(Time.time, cutScreenPos.y);
                        }
                    }
                    else
                    {
                        StopSound();

                        // Moving off the mango gives the last touched clip, if unfinished, one
                        // more CheckSpeed sample at the exit point.
                        if (m_LastAnimation != null && m_LastAnimation.IsFinished == false)
                        {
                            m_LastAnimation.CheckSpeed(Time.time, cutScreenPos.y);
                        }
                    }
                    m_LastAnimation = animation;
                    break;
                case ContinuousGesturePhase.Ended:
                    StopSound();
                    break;
                default:
                    break;
            }

        }

        GameCakeMangoAnimation m_LastAnimation;

        float m_lastPos;

        /// <summary>
        /// m_InPlaySound makes repeated calls start the looping sound only once. StopSound clears
        /// it, so the next PlaySound starts the sound again.
        /// </summary>
        void PlaySound()
        {
            if (!m_InPlaySound)
            {
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Fruit_Peel_Normal, true);
                m_InPlaySound = true;
            }
        }

        void StopSound()
        {
            if (m_InPlaySound)
            {
                m_InPlaySound = false;
                TallenorAudio.StopOnTarget(gameObject);
            }
        }

        GameCakeMangoAnimation GetTouchAniamtion(Vector3 screenpos)
        {
            // Any hit on the mango collider maps to the current facing's clip, whatever part of
            // the mango is under the cut point.
            bool intouch = CCCollider.IsTouchCollider(Camera.main, m_Collider, screenpos);

            if (intouch)
            {
                return m_AniDict[m_RotateIndex];
            }

            return null;
        }

        bool m_InPlaySound;

        IEnumerator RotateWiki()
        {
            StopSound();
            m_InRotate = true;
            // StartCoroutine runs up to the first yield at once, so the facing has already
            // advanced when OnAnimationFinisehd returns.
            m_RotateIndex++;
            // Facing 1 keeps the starting rotation. Facings 2 to 5 turn to fixed Y angles over 0.3
            // s, matching the wait below.
            switch (m_RotateIndex)
            {
                case 2:
                    CCAction.RotateToY(m_Rotate, 60f, 0.3f, LeanTweenType.linear);
                    break;
                case 3:
                    CCAction.RotateToY(m_Rotate, 110f, 0.3f, LeanTweenType.linear);
                    break;
                case 4:
                    CCAction.RotateToY(m_Rotate, 166f, 0.3f, LeanTweenType.linear);
                    break;
                case 5:
                    CCAction.RotateToY(m_Rotate, -130f, 0.3f, LeanTweenType.linear);
                    break;
                default:
                    break;

            }
            yield return new WaitForSeconds(0.3f);
            m_InRotate = false;
        }

        void OnAnimationFinisehd()
        {
            bool finished = true;
            foreach (var item in m_AniDict)
            {
                if (!item.Value.IsFinished)
                {
                    finished = false;
                    break;
                }
            }

            if (finished)
            {
                PlayEnd();
            }
            else
            {
                // Any finished clip that is not the last advances the facing, so clips are
                // completed one facing at a time, in key order.
                StartCoroutine(RotateWiki());
            }
        }

        void PlayEnd()
        {
            Destroy(m_Guide.gameObject);
            // Destroy takes effect at the end of the frame, so the cutting step is still created.
            Destroy(gameObject);
            GameCakeMangoCutControl.Create();
        }


    }
}
