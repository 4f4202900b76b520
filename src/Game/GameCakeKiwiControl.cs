/*
 * Runs the kiwi peeling step. First the camera glides into place, then the kiwi drops in, then a
 * drag guide appears; input counts only after that. Finger down shows the peeling tool and finger
 * up hides it. While the tool is shown, each drag update projects the tool's cut point to the
 * screen, finds the peel segment under it and drives that segment's animation. Segments are
 * accepted in pairs, one pair per facing of the kiwi, and finishing both in a pair turns the kiwi
 * to its next facing. When every segment is finished, this view is torn down and the kiwi cutting
 * step is created.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using System.Collections.Generic;

namespace Game
{
    public class GameCakeKiwiControl : CCDragGameView
    {

        [SerializeField]
        GameCakeKiwiTool m_Tool;

        [SerializeField]
        GameObject m_Rotate;
        [SerializeField]
        GameObject m_PeelRoot;

        /// <summary>
        /// 引导的位置
        /// </summary>
        [SerializeField]
        Transform m_GuideTrans;

        /// <summary>
        /// Peel segment animations keyed by their own index, filled once in InitAnimation. Indexes
        /// must be unique, since Add throws on a repeat, and every collider index must have an
        /// entry here.
        /// </summary>
        Dictionary<int, GameCakeKiwiAnimation> m_KiwiAniDict;

        /// <summary>
        /// Current facing, from 1 to 4. Facing n owns segment indexes 2n-1 and 2n, so facing 3 owns
        /// segments 5 and 6.
        /// </summary>
        int m_RotateIndex;

        /// <summary>
        /// True during the 0.3 s turn run by RotateWiki; drag updates do no peeling meanwhile.
        /// </summary>
        bool m_InRotate;

        [Inject]
        public DownEventSignal m_DownSingal { get; set; }

        [Inject]
        public UpEventSignal m_UpSingal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }


        CakeGuide m_Guide;
        /// <summary>
        /// Stays false until the drop-in tween completes and the guide is shown, so earlier touches
        /// and drags are ignored.
        /// </summary>
        bool m_CanDrag = false;

        public static GameCakeKiwiControl Create()
        {
            return TallenorLoad.Instantiate<GameCakeKiwiControl>("cake_kiwi_peel");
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
            m_Rotate.gameObject.SetActive(false);
            // Raised start height; the tween in Start brings it down to 0.
            m_Rotate.transform.SetLocal_Y(0.225f);

        }

        protected override void Start()
        {
            base.Start();

            // The kiwi is shown and its animations collected only after the 1 s camera move. It
            // then drops over 0.5 s, and InitGuide runs when that tween completes.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-1.65f, 1.02f, -1.348f), new Vector3(11.48f, 180f, 0f), 1.0f, LeanTweenType.linear, () =>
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
            m_KiwiAniDict = new Dictionary<int, GameCakeKiwiAnimation>();

            GameCakeKiwiAnimation[] animations = GetComponentsInChildren<GameCakeKiwiAnimation>();
            foreach (GameCakeKiwiAnimation animation in animations)
            {
                m_KiwiAniDict.Add(animation.index, animation);

                // Every segment reports here when it finishes, and the shared callback decides
                // whether to turn or end.
                animation.onFinished = OnAnimationFinisehd;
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
            // A new touch starts afresh, even on the segment touched last.
            m_LastAnimation = null;
        }



        protected override void OnDrag(DragGesture pDragGesture)
        {
            if (m_CanDrag == false) { return; }

            // Drags count only while a finger is down, because OnDownEvent shows the tool and
            // OnUpEvent hides it.
            if (m_Tool.gameObject.activeSelf == false) { return; }
            m_Tool.UpdatePosition();

            // The tool still follows the finger during a turn, but no segment is touched.
            if (m_InRotate) { return; }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Updated:
                    // A stationary finger stops the sound but keeps m_LastAnimation, so moving on
                    // within the same segment continues with CheckSpeed rather than restarting.
                    if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                    {
                        StopSound();
                        return;
                    }
                    Vector3 cutScreenPos = m_Tool.GetCutPos().GetSceneToScreenPos();
                    GameCakeKiwiAnimation animation = GetTouchAniamtion(cutScreenPos);

                    if (animation != null)
                    {
                        if (!m_InPlaySound)
                        {
                            m_InPlaySound = true;
                            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Fruit_Peel_Normal, true);
                        }
                        m_Guide.AddGuideFrame();

                        animation.PlayAnimation();
                        // Entering a segment records the current time and screen height as its
                        // drag start. Staying on it passes each new time and height to CheckSpeed
                        // instead.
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

                        // After leaving the accepted segments, the segment touched last, if still
                        // unfinished, gets one more CheckSpeed sample at the point where the tool
                        // left it.
                        if (m_LastAnimation != null && m_LastAnimation.IsFinished == false)
                        {
                            m_LastAnimation.CheckSpeed(Time.time, cutScreenPos.y);
                        }
                    }
                    // Null when nothing valid was hit, so coming back to a segment later counts as
                    // a new entry.
                    m_LastAnimation = animation;
                    break;
                case ContinuousGesturePhase.Ended:
                    StopSound();
                    break;
                default:
                    break;
            }

        }

        GameCakeKiwiAnimation m_LastAnimation;

        float m_lastPos;

        void StopSound()
        {
            if (m_InPlaySound)
            {
                TallenorAudio.StopOnTarget(gameObject);
                m_InPlaySound = false;
            }
        }

        GameCakeKiwiAnimation GetTouchAniamtion(Vector3 screenpos)
        {
            GameCakeKiwiAnimation kiwiani = null;
            GameCakeKiwiCollider kiwicollider = CCCollider.GetComponent<GameCakeKiwiCollider>(Camera.main, screenpos);

            if (kiwicollider != null)
            {
                // Throws if no animation carries the collider's index.
                kiwiani = m_KiwiAniDict[kiwicollider.index];
                if (kiwiani.IsFinished)
                {
                    return null;
                }
                // Only the current facing's pair passes. With m_RotateIndex 2, start is 3, so only
                // segments 3 and 4 are returned.
                int start = m_RotateIndex * 2 - 1;
                if (kiwiani.index != start && kiwiani.index != start + 1)
                {
                    return null;
                }

            }

            return kiwiani;
        }

        bool m_InPlaySound;

        IEnumerator RotateWiki()
        {
            StopSound();
            m_InRotate = true;
            // StartCoroutine runs this body up to the first yield at once, so the index and
            // m_InRotate change before OnAnimationFinisehd returns.
            m_RotateIndex++;
            // Facing 1 keeps the starting rotation. Facings 2 to 4 turn to fixed Y angles over 0.3
            // s, matching the wait below.
            switch (m_RotateIndex)
            {
                case 2:
                    CCAction.RotateToY(m_Rotate, 124f, 0.3f, LeanTweenType.linear);
                    break;
                case 3:
                    CCAction.RotateToY(m_Rotate, -142, 0.3f, LeanTweenType.linear);
                    break;
                case 4:
                    CCAction.RotateToY(m_Rotate, -46, 0.3f, LeanTweenType.linear);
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
            foreach (var item in m_KiwiAniDict)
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
                // Turns only when both segments of the current pair are done; the m_RotateIndex !=
                // 4 test stops turning past the last facing.
                int start = m_RotateIndex * 2 - 1;
                if (m_KiwiAniDict[start].IsFinished
                    && m_KiwiAniDict[start + 1].IsFinished
                 && m_RotateIndex != 4)
                {
                    StartCoroutine(RotateWiki());
                }
            }
        }

        void PlayEnd()
        {
            TallenorAudio.StopOnTarget(gameObject);

            // Destroy takes effect at the end of the frame, so the lines after it still run.
            Destroy(m_Guide.gameObject);
            m_PeelRoot.gameObject.SetActive(false);
            Destroy(gameObject);
            GameCakeKiwiCutControl.Create();

            m_Rotate.gameObject.SetActive(false);
        }


    }
}
