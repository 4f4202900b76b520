/*
 * Runs a melt step for either butter or chocolate; Create picks the prefab by CakeStep, and the
 * same step value is passed to the bubbles and to the finished signal. Setup runs in order: the
 * camera moves to the stove switch, the player taps it, the flame starts, the pan slides in, the
 * camera moves closer, the stirring tool drops in, and the progress bar and rotate guide appear.
 * While a drag is held, the stirrer follows the pointer within a 0.06-unit radius of where it
 * started, and melt items under it melt and are removed. The items in m_FirstCakeMelts are also
 * melted automatically during drags. Each removal advances the progress bar and the melt clip.
 * When no items remain, the player is guided to turn off the stove, the pour plays, the step is
 * dispatched and the object is destroyed. m_InInit blocks drags until setup has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    public class GameCakeButterMelt : CCDragGameView
    {
        #region COMPONENT

        [SerializeField]
        private GameObject m_AniRoot;
        [SerializeField]
        private Transform m_CameraInit;
        [SerializeField]
        private Transform m_CameraPour;
        [SerializeField]
        private Transform m_CameraSwitch;
        [SerializeField]
        private GameCakeMeltPanControl m_Pan;
        [SerializeField]
        private ParticleSystem m_Particle;
        [SerializeField]
        private Animation m_MoveAnimation;
        [SerializeField]
        private GameObject m_Bowl;
        [SerializeField]
        private ParticleSystem m_ParticleSteam;
        [SerializeField]
        private GameObject m_DragTool;

        [SerializeField]
        private float m_DragStartY;
        [SerializeField]
        private float m_DragEndY;

        #endregion COMPONENT

        #region FIELD

        float m_WaitTime = 5;

        [HideInInspector]
        public CakeStep m_Step;

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        /// <summary>
        /// The items still to be melted; an item leaves this list exactly once, through RemoveItem.
        /// </summary>
        private List<GameCakeMeltItem> m_List;
        private bool m_InInit;
        private GameSwitchControl m_StoveSwitch;
        private GameBakerySceneControl m_BakerySceneControl;
        private CakeGuide m_Guide;
        private Vector3 m_center;
        private CakeStirrerProcess m_Processbar;
        /// <summary>
        /// The total item count taken at Start, used as the progress denominator: with 12 items and
        /// 3 removed, the bar is set to 0.25.
        /// </summary>
        private int m_ProcessCount;

        [SerializeField]
        private GameCakeMeltItem[] m_FirstCakeMelts;
        /// <summary>
        /// True only between a drag's Started and Ended phases; AutoMelts starts a pass only while
        /// it is set.
        /// </summary>
        private bool m_AutoMelt;

        [SerializeField]
        private ParticleSystem m_CompletaParticle;

        [SerializeField]
        private GameObject m_Saucepan;

        #endregion FIELD

        /// <summary>
        /// Returns null for any step other than Butter_Melt or Chocolate_Melt.
        /// </summary>
        public static GameCakeButterMelt Create(CakeStep step)
        {
            if (step == CakeStep.Butter_Melt)
            {
                GameCakeButterMelt control = TallenorLoad.Instantiate<GameCakeButterMelt>("butter_melt", null, TallenorLoad.TransStayOption.Local);
                control.SetStep(step);
                return control;
            }
            else if (step == CakeStep.Chocolate_Melt)
            {
                GameCakeButterMelt control = TallenorLoad.Instantiate<GameCakeButterMelt>("chocolate_melt", null, TallenorLoad.TransStayOption.Local);
                control.SetStep(step);
                return control;
            }

            return null;
        }

        #region LOAD

        protected override void Awake()
        {
            base.Awake();

            m_Bowl.SetActive(false);
            // The guide is created in Awake, so it already exists when the setup coroutines show
            // it.
            m_Guide = CakeGuide.Create();
        }

        public void SetStep(CakeStep step)
        {
            m_Step = step;
        }

        protected override void Start()
        {
            base.Start();

            m_BakerySceneControl = FindObjectOfType<GameBakerySceneControl>();
            m_StoveSwitch = m_BakerySceneControl.m_StoveSwitch.GetComponent<GameSwitchControl>();
            m_List = new List<GameCakeMeltItem>(GetComponentsInChildren<GameCakeMeltItem>());
            m_ProcessCount = m_List.Count;
            // The stirrer's starting world position becomes the centre of the circle that OnDrag
            // clamps it to.
            m_center = m_MoveAnimation.transform.position;

            Play();
        }

        public void Play()
        {
            m_InInit = true;

            // The pan is hidden and moved back to local Z 0.4 so that CoroutinePlay can slide it
            // in to 0.
            m_Pan.gameObject.SetActive(false);
            m_Pan.transform.SetLocal_Z(0.4f);

            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraSwitch, 1.5f, LeanTweenType.linear, () =>
            {
                Vector3 pos = CCTool.GetSceneToUIWorldPos(m_StoveSwitch.transform.position);
                // Setup waits for a tap on the stove switch; the tap turns the flame on and starts
                // the rest of the sequence.
                GameGenericSceneBase.Guide.ShowTouch(pos, () =>
                {
                    GameGenericSceneBase.Guide.Hide();
                    m_StoveSwitch.SetState(true);
                    m_Particle.Play();
                    StartCoroutine(CoroutinePlay());
                });
            }));
        }

        /// <summary>
        /// Timeline after the tap: wait 1 s, slide the pan in over 0.5 s, start the steam and
        /// looped melt sound, move the camera over 0.4 s, lower the tool from local Z 0.2 to 0.023
        /// over 0.4 s, create the progress bar, and wait 0.3 s. Only then are the guide, bowl and
        /// auto-melt loop enabled and m_InInit cleared.
        /// </summary>
        private IEnumerator CoroutinePlay()
        {
            yield return new WaitForSeconds(1.0f);

            m_Pan.gameObject.SetActive(true);

            TallenorAudio.PlaySound(TallenorAudioID.Cake_Stove_MoveIn, false);

            LeanTween.moveLocalZ(m_Pan.gameObject, 0.0f, 0.5f);

            yield return new WaitForSeconds(0.5f);

            m_ParticleSteam.Play();

            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Stove_Melt, true);

            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraInit, 0.4f, LeanTweenType.linear);

            m_DragTool.transform.SetLocal_Z(0.2f);
            m_DragTool.SetActive(true);
            LeanTween.moveLocalZ(m_DragTool, 0.023f, 0.4f);

            yield return new WaitForSeconds(0.4f);

            m_Processbar = CakeStirrerProcess.Create();

            yield return new WaitForSeconds(0.3f);

            m_Guide.ShowRotateGuide(CCTool.GetSceneToUIWorldPos(m_Pan.transform.position));

            m_Bowl.SetActive(true);

            StartCoroutine(AutoMelts());

            m_InInit = false;
        }

        /// <summary>
        /// Checks each frame while the array is non-empty. During a drag it plays every listed item
        /// that is not yet playing, spacing them 0.3 s apart, and creates a bubble and calls
        /// RemoveItem for each one.
        /// </summary>
        IEnumerator AutoMelts()
        {
            while (m_FirstCakeMelts.Length > 0)
            {
                if (m_AutoMelt)
                {
                    // m_AutoMelt is checked only before a pass, so a pass that has started runs to
                    // its end even if the drag is released partway through.
                    for (int i = 0; i < m_FirstCakeMelts.Length; i++)
                    {
                        if (m_FirstCakeMelts[i].InPlay() == false)
                        {
                            m_FirstCakeMelts[i].Play();
                            GameCakeMeltBubble.Create(m_Step, m_FirstCakeMelts[i].transform);
                            RemoveItem(m_FirstCakeMelts[i]);
                            yield return new WaitForSeconds(0.3f);
                        }
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }

        #endregion LOAD

        #region ACTION

        protected override void OnDrag(DragGesture pDragGesture)
        {
            if (m_InInit)
            {
                return;
            }

            base.OnDrag(pDragGesture);

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    m_Guide.SetLoopEnable(false);
                    m_Guide.SetDragPress(true);
                    m_WaitTime = 0.5f;
                    m_AutoMelt = true;
                    break;

                case ContinuousGesturePhase.Updated:
                    m_AutoMelt = true;
                    m_Guide.AddGuideFrame();
                    Ray cameraray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // Projects the pointer onto the horizontal plane at m_AniRoot's height by
                    // solving origin.y + t * direction.y = plane y.
                    float depth = (m_AniRoot.transform.position.y - cameraray.origin.y) / cameraray.direction.y;
                    Vector3 touchpos = cameraray.GetPoint(depth);
                    touchpos.y = m_center.y;

                    float magnitude = (touchpos - m_center).magnitude;
                    // Clamps the point to the circle: an offset of 0.12 is scaled by 0.06 / 0.12 =
                    // 0.5, which puts the stirrer on the rim at 0.06.
                    if (magnitude > 0.06f)
                    {
                        touchpos = m_center + 0.06f / magnitude * (touchpos - m_center);
                    }
                    // The stirrer keeps its current height; only its x and z follow the pointer.
                    touchpos.y = m_MoveAnimation.transform.position.y;
                    m_MoveAnimation.transform.position = touchpos;

                    // At most one item can melt on each drag update.
                    GameCakeMeltItem item = GetNearItem();
                    if (item != null && item.InPlay() == false)
                    {
                        item.Play();
                        GameCakeMeltBubble.Create(m_Step, item.transform);
                        RemoveItem(item);
                    }
                    break;

                case ContinuousGesturePhase.Ended:
                    m_Guide.SetLoopEnable(true);
                    m_Guide.SetDragPress(false);
                    m_WaitTime = 5;
                    m_AutoMelt = false;
                    break;

                default:
                    break;
            }
        }

        private void RemoveItem(GameCakeMeltItem removeitem)
        {
            // Only the first removal of an item counts; repeated calls are ignored, so progress is
            // never counted twice.
            if (m_List.Contains(removeitem))
            {
                m_List.Remove(removeitem);

                foreach (var item in m_List)
                {
                    // ClearTouch is called on every remaining item after each removal.
                    item.ClearTouch();
                }

                m_Processbar.SetIncrementPercent((float)(m_ProcessCount - m_List.Count) / m_ProcessCount);

                int count = m_List.Count;

                PlayBoxAnimation(count);

                if (count == 0)
                {
                    StartCoroutine(GuideTurnOffFire());
                }
            }
        }

        private void PlayBoxAnimation(int count)
        {
            // The clip name counts items removed on a base of 12: 11 items left gives "melt_01"
            // and 0 left gives "melt_12". Only the final clip is started through WaitForPlay.
            string aniname = string.Format("melt_{0:D2}", 12 - count);

            if (count == 0)
            {
                StartCoroutine(m_MoveAnimation.WaitForPlay(aniname));
            }
            else
            {
                m_MoveAnimation.Play(aniname);
            }
        }

        /// <summary>
        /// Ending sequence: stop the guide, wait 2 s, hide the bar and the stirrer's skinned mesh,
        /// play the particle and sound, wait 1.5 s, stop the flame, unsubscribe, and remove the
        /// guide. The camera then returns to the switch and waits for the player to tap it off.
        /// </summary>
        private IEnumerator GuideTurnOffFire()
        {
            m_Guide.Stop();

            yield return new WaitForSeconds(2.0f);

            m_Processbar.Hide();

            m_MoveAnimation.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.SetActive(false);
            m_CompletaParticle.Play();

            TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete, false);

            yield return new WaitForSeconds(1.5f);

            m_Particle.Stop();
            RemoveListeners();
            Destroy(m_Guide.gameObject);

            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraSwitch, 0.5f, LeanTweenType.linear, () =>
            {
                Vector3 pos = CCTool.GetSceneToUIWorldPos(m_StoveSwitch.transform.position);
                GameGenericSceneBase.Guide.ShowTouch(pos, () =>
                {
                    // The stirring tool rises back to local Z 0.2, and only after that is its
                    // animation object hidden.
                    LeanTween.moveLocalZ(m_DragTool, 0.2f, 0.5f).setOnComplete(() =>
                    {
                        m_MoveAnimation.gameObject.SetActive(false);
                    });

                    m_ParticleSteam.Stop();
                    m_StoveSwitch.SetState(false);
                    GameGenericSceneBase.Guide.Hide();

                    TallenorAudio.StopOnTarget(gameObject);

                    StartCoroutine(PlayPour());
                });
            }));
        }

        private IEnumerator PlayPour()
        {
            yield return new WaitForSeconds(1.0f);

            // The camera move and the texture swap start together, and the pour itself begins
            // after 0.5 s.
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraPour, 0.5f, LeanTweenType.linear));

            StartCoroutine(ChangeTexture());

            yield return new WaitForSeconds(0.5f);

            yield return m_Pan.PlayPour();

            yield return new WaitForSeconds(0.5f);

            m_Saucepan.SetActive(false);

            m_FinishedSingal.Dispatch(m_Step);

            yield return new WaitForSeconds(1.0f);

            Destroy(gameObject);
        }

        private IEnumerator ChangeTexture()
        {
            yield return new WaitForSeconds(0.5f);
            // After 0.5 s the animated contents are hidden and the pan's own display is shown.
            m_AniRoot.SetActive(false);
            m_Pan.ShowPan();
        }

        /// <summary>
        /// Takes the first item in list order that is not playing and reports its touch as enabled,
        /// and calls AddTouch on it. The item is returned only if GetTouchCountEnable is then true,
        /// otherwise null, so an item can need more than one touched update before it melts.
        /// </summary>
        private GameCakeMeltItem GetNearItem()
        {
            GameCakeMeltItem result = null;

            foreach (GameCakeMeltItem item in m_List)
            {
                if (item.InPlay())
                {
                    continue;
                }

                if (item.GetTouchEnable())
                {
                    result = item;
                    break;
                }
            }

            if (result != null)
            {
                result.AddTouch();

                if (result.GetTouchCountEnable() == false)
                {
                    result = null;
                }
            }

            return result;
        }

        private void PlayFadeOut()
        {
            List<GameCakeMeltItem> items = new List<GameCakeMeltItem>(GetComponentsInChildren<GameCakeMeltItem>());

            foreach (var item in items)
            {
                item.FadeOut();
            }
        }

        #endregion ACTION
    }
}
