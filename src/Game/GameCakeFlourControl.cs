/*
 * Runs the flour step in two parts: shaking flour through a sieve by dragging it, then turning the
 * flour in the bowl while it is mixed. Play moves the camera, creates a progress bar, slides the
 * drag root into place and subscribes to drag gestures. Each drag update that leaves the sieve
 * inside a narrow x band advances one frame, which scrubs the flour and sieve clips and the
 * progress bar. After 151 such frames, PlayEnd removes the sieve and dispatches Flour_Shake.
 * Mixing is driven from outside, through PlayRotate and StopRotate or through PlayMixInit,
 * AddRotate, SetInDrag and SetFollowTransform, and Update applies the rotation speed. GuideLoop
 * re-shows the drag hint while shaking.
 */
using System.Collections;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameCakeFlourControl : GameView
    {
        /// <summary>
        /// Shake length in counted frames. PlayShake maps m_Frame/150 onto both clips and the
        /// progress bar, so 150 gives percent 1.0.
        /// </summary>
        const int m_MaxFrame = 150;

        [SerializeField]
        private Animation m_Animation_Flour;

        [SerializeField]
        private Animation m_Animation_Sieve;

        [SerializeField]
        private MeshRenderer m_RotateRender;

        [SerializeField]
        private Transform m_DragRoot;

        [SerializeField]
        private Collider m_DragCollider;

        [SerializeField]
        private ParticleSystem m_Particle;

        [SerializeField]
        private GameObject m_ShakeRoot;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_WhiteTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_BrownTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_PinkTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_RainbowTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_FunfettiTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_ChocolateChipTextureList;

        /// <summary>
        /// The active texture set. Awake picks it from the recipe colour, and SetColor can replace
        /// it. SetTexture indexes it from 0, and the stirrer asks for indices up to 4, so each list
        /// needs at least five entries.
        /// </summary>
        private System.Collections.Generic.List<Texture> m_RotateTextureList;

        private AnimationClip m_FlourClip;

        private AnimationClip m_SieveClip;

        private Vector3 m_SieveStartPos;

        private CakeStirrerProcess m_Processbar;

        private CakeGuide m_Guide;

        [SerializeField]
        private Transform m_LeftTrans;

        [SerializeField]
        private Transform m_RightTrans;

        [SerializeField]
        private Transform m_GuideTrans;

        /// <summary>
        /// Shake progress. Only PlayShake advances it, and nothing resets it, so one instance
        /// shakes once.
        /// </summary>
        private int m_Frame;

        private float m_Anilength;

        private bool m_OnDrag;

        private Vector3 m_Offset;

        private int m_CurMixFrame;

        private AnimationClip m_MixClip;

        /// <summary>
        /// Set by PlayMixInit once its intro clip has been scrubbed through. AddRotate raises its
        /// speed cap from 400 to 700 once this is true.
        /// </summary>
        [HideInInspector]
        public bool MixInitFinished;

        /// <summary>
        /// Rotation speed in degrees per second. Update multiplies it by Time.deltaTime before
        /// rotating.
        /// </summary>
        private float m_RoateSpeed;

        public bool InManually;

        /// <summary>
        /// Shared by the sieve drag, which sets it in OnDragStart and clears it in OnDragEnd, and
        /// by manual mixing, which sets it through SetInDrag. Update rotates only while it is true.
        /// </summary>
        private bool m_InDrag;

        private Transform m_FollowTransform;

        /// <summary>
        /// Together with m_StartTime, this is GuideLoop's idle timer. It marks that the 3-second
        /// wait before re-showing the hint has started.
        /// </summary>
        private bool m_InWait;

        private float m_StartTime;

        private bool m_InGuide;

        private int m_GuideFrame;

        private Coroutine m_GuideCoroutine;

        private Vector3 m_HitPoint;

        private bool m_InPlayParticle;

        /// <summary>
        /// Counts consecutive zero-movement drag updates while the flour particles are playing.
        /// Start, move and end all reset it.
        /// </summary>
        private int m_StopCount;

        private float m_LastPosition;

        /// <summary>
        /// Starts true so that drags are ignored until InitSiece has finished placing the camera
        /// and the sieve.
        /// </summary>
        private bool m_InInit = true;

        /// <summary>
        /// -1 means "not yet initialised". PlayMixInit reads the clip once, then reuses the stored
        /// length and frame count.
        /// </summary>
        private float m_MixInitLength = -1f;

        private int m_MixInitFrame = -1;



        [Inject]
        public DragGestureSignal m_dragGestureSignal { get; set; }

        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        public static GameCakeFlourControl Create(Transform parent)
        {
            return TallenorLoad.Instantiate<GameCakeFlourControl>("cake_flour", parent, TallenorLoad.TransStayOption.Non);
        }


        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            m_dragGestureSignal.RemoveListener(OnDrag);
        }

        [Inject] public GameGlobalData gameGlobalData { get;set;} 
        protected override void Awake()
        {
            base.Awake();
            // Lifts the drag root 0.2 on local z, so that InitSiece can slide it back to 0 as the
            // sieve comes into view.
            m_DragRoot.SetLocal_Z(0.2f);
            GameRecipeItemData data = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            CakeColorType colorType = data.m_CakeColorType;
            switch (colorType)
            {
                case CakeColorType.Brown:
                    m_RotateTextureList = m_BrownTextureList;
                    break;
                case CakeColorType.Pink:
                    m_RotateTextureList = m_PinkTextureList;
                    break;
                case CakeColorType.Rainbow:
                    m_RotateTextureList = m_RainbowTextureList;
                    break;
                case CakeColorType.Funfetti:
                    m_RotateTextureList = m_FunfettiTextureList;
                    break;
                case CakeColorType.ChocoLatChips:
                    m_RotateTextureList = m_ChocolateChipTextureList;
                    break;
                default:
                    m_RotateTextureList = m_WhiteTextureList;
                    break;
            }        
        }

        /// <summary>
        /// Replaces the texture set chosen in Awake. It affects only later SetTexture calls, not
        /// the texture already on the material.
        /// </summary>
        public void SetColor(CakeColorType color)
        {
            switch (color)
            {
                case CakeColorType.Brown:
                    m_RotateTextureList = m_BrownTextureList;
                    break;
                case CakeColorType.Pink:
                    m_RotateTextureList = m_PinkTextureList;
                    break;
                case CakeColorType.Rainbow:
                    m_RotateTextureList = m_RainbowTextureList;
                    break;
                case CakeColorType.Funfetti:
                    m_RotateTextureList = m_FunfettiTextureList;
                    break;
                case CakeColorType.ChocoLatChips:
                    m_RotateTextureList = m_ChocolateChipTextureList;
                    break;
                default:
                    m_RotateTextureList = m_WhiteTextureList;
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// The default clip's length is the time scale for sampling both the flour and sieve clips.
        /// The listener is added while m_InInit is still true, so early drags are dropped.
        /// </summary>
        public void Play()
        {
            m_ShakeRoot.SetActive(true);
            m_Anilength = m_Animation_Flour.clip.length;
            m_FlourClip = m_Animation_Flour.GetClip("flour_add");
            m_SieveClip = m_Animation_Sieve.GetClip("shake");

            StartCoroutine(InitSiece());
            m_dragGestureSignal.AddListener(OnDrag);
        }

        IEnumerator InitSiece()
        {
            m_InInit = true;
            // The camera move is awaited before the progress bar is created, so PlayShake's
            // m_Processbar is set before any drag can be handled.
            yield return CCAction.MoveGameobject(Camera.main.gameObject, new Vector3(-0.947f, 1.079f, -1.162f), new Vector3(30.305f, 180f, 0f), 0.5f);
            m_Processbar = CakeStirrerProcess.Create();
            CCAction.MoveLocalZ(m_DragRoot.gameObject, 0f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            // Drags are accepted only from here on, after the sieve has slid back to local z 0.
            m_InInit = false;
            AddRotateGuide();
        }

        void AddRotateGuide()
        {
            m_Guide = CakeGuide.Create(null);
            m_Guide.ShowShakeDragGuide(m_GuideTrans.position.GetSceneToUIWorldPos(), m_RightTrans.position.GetSceneToUIWorldPos(), m_LeftTrans.position.GetSceneToUIWorldPos());
            m_InGuide = true;
            m_GuideFrame = 0;
            m_GuideCoroutine = StartCoroutine(GuideLoop());
        }

        /// <summary>
        /// Trace with a clip length of 3 s: at m_Frame 75, percent is 0.5 and both clips are
        /// sampled at 1.5 s. At m_Frame 150, percent is 1.0 and m_Frame becomes 151, which is over
        /// 150, so PlayEnd starts.
        /// </summary>
        void PlayShake()
        {
            float percent = m_Frame/(float)m_MaxFrame;
            float ts = percent*m_Anilength;
            m_FlourClip.SampleAnimation(m_Animation_Flour.gameObject, ts);
            m_SieveClip.SampleAnimation(m_Animation_Sieve.gameObject, ts);
            m_Frame++;
            m_Processbar.SetPercent(percent);
            if (m_Frame > m_MaxFrame)
            {
                StartCoroutine(PlayEnd());
                return;
            }
        }

        private void OnDrag(DragGesture pDragGesture)
        {
            if (m_InInit)
            {
                return;
            }

            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    OnDragStart(pDragGesture);
                    break;

                case ContinuousGesturePhase.Updated:
                    // A held but still finger gives zero-delta updates. These neither move the
                    // sieve nor advance the shake.
                    if (pDragGesture.DeltaMove.sqrMagnitude == 0)
                    {
                        if (m_Particle.isPlaying)
                        {
                            m_StopCount++;
                            // On the 11th still update in a row, the sound and particles stop. The
                            // next real move restarts them in OnDragMove.
                            if (m_StopCount > 10)
                            {
                                TallenorAudio.StopOnTarget(gameObject);
                                m_Particle.Stop();
                            }
                        }
                        return;
                    }
                    OnDragMove(pDragGesture);
                    break;

                case ContinuousGesturePhase.Ended:
                    OnDragEnd(pDragGesture);
                    break;
            }
        }

        IEnumerator PlayEnd()
        {
            m_Particle.Stop();
            TallenorAudio.StopOnTarget(gameObject);
            // Unsubscribing first keeps further drags from calling PlayShake, and so from starting
            // PlayEnd again, while the removal animation plays.
            m_dragGestureSignal.RemoveListener(OnDrag);
            StopGuide();
            m_Processbar.Hide();
            // The sieve object is destroyed only after its "remove" clip has finished.
            yield return m_Animation_Sieve.WaitForPlay("remove", null);
            Destroy(m_Animation_Sieve.gameObject);

            // Expects a GameCakeStepControl in the scene. Without one, step is null and the finish
            // effect throws.
            GameCakeStepControl step = FindObjectOfType<GameCakeStepControl>();
            step.PlantControl.showFinishEffect();
            yield return new WaitForSeconds(1);
            m_FinishedSingal.Dispatch(CakeStep.Flour_Shake);
        }

        public void PlayRotate()
        {
            StartCoroutine(CoroutineRotate());
        }

        /// <summary>
        /// Swaps flour texture 0 for 1 halfway through the intro clip. It then starts the looping
        /// sound on this object and the loop clip, which run until StopRotate.
        /// </summary>
        IEnumerator CoroutineRotate()
        {
            TallenorAudio.PlaySound(TallenorAudioID.Cake_FlourMix_Ready);
            m_Animation_Flour.Play("flour_rotate");
            float length = m_Animation_Flour.GetClip("flour_rotate").length;
            SetTexture(0);
            yield return new WaitForSeconds(length/2);
            SetTexture(1);
            yield return new WaitForSeconds(length/2);
            TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_FlourMix_Loop, true);
            m_Animation_Flour.Play("flour_rotate_loop");
        }

        /// <summary>
        /// Stops the sound started in CoroutineRotate, plays "flour_end" and stops the drag guide.
        /// </summary>
        public void StopRotate()
        {
            TallenorAudio.StopOnTarget(gameObject);
            StartCoroutine(m_Animation_Flour.WaitForPlay("flour_end", null));
            StopGuide();
        }

        /// <summary>
        /// Changes sharedMaterial, so every renderer that uses this material shows the new texture.
        /// </summary>
        public void SetTexture(int index)
        {
            m_RotateRender.sharedMaterial.SetTexture("_MainTex", m_RotateTextureList[index]);
        }

        /// <summary>
        /// Called once per frame by the mixing code. Each call scrubs the "flour_norotate" clip one
        /// step and swaps to texture 1 at the halfway step.
        /// </summary>
        public void PlayMixInit()
        {
            if (m_MixInitLength == -1)
            {
                m_MixClip = m_Animation_Flour.GetClip("flour_norotate");
                m_MixInitLength = m_MixClip.length;
                // Thirty steps per clip second, tripled. A 2 s clip gives (int)(60) * 3 = 180
                // steps, so each call advances about 0.011 s, and the swap to texture 1 happens at
                // step 90.
                m_MixInitFrame = (int)(m_MixInitLength*30) * 3;
                SetTexture(0);
            }
            float ts = m_CurMixFrame/(float)m_MixInitFrame * m_MixInitLength;
            m_MixClip.SampleAnimation(m_Animation_Flour.gameObject, ts);

            if (m_CurMixFrame == m_MixInitFrame/2)
            {
                SetTexture(1);
            }

            m_CurMixFrame++;
            // Once the count is reached, MixInitFinished stays true and AddRotate's cap rises to
            // 700.
            if (m_CurMixFrame >= m_MixInitFrame)
            {
                MixInitFinished = true;
            }
        }

        /// <summary>
        /// A speed of 0 decays the current speed 16 toward zero. A positive input adds 25, and a
        /// negative input subtracts 25, capped at ±700, or ±400 before MixInitFinished.
        /// </summary>
        public void AddRotate(float speed)
        {
            float max = 700;
            if (!MixInitFinished)
            {
                max = 400;
            }

            if (speed == 0)
            {
                float absSpeed = Mathf.Abs(m_RoateSpeed);
                if (absSpeed < 16)
                {
                    m_RoateSpeed = 0;
                    return;
                }
                // Keeps the sign and reduces the magnitude by 16. -30 becomes -14, and a magnitude
                // under 16, such as 10, snaps to 0 in the branch above.
                m_RoateSpeed = (absSpeed - 16) * (m_RoateSpeed/absSpeed);
            }
            else if (speed > 0)
            {
                m_RoateSpeed += 25;
                // Using the value itself as the lower bound makes this an upper cap only: 710
                // becomes 700, and -200 stays -200. The branch below mirrors this with a floor of
                // -max.
                m_RoateSpeed = Mathf.Clamp(m_RoateSpeed, m_RoateSpeed, max);
            }
            else
            {
                m_RoateSpeed -= 25;
                m_RoateSpeed = Mathf.Clamp(m_RoateSpeed, -max, m_RoateSpeed);
            }
        }

        /// <summary>
        /// Rotates only in manual mode while a drag is in progress. Speed changes come from
        /// AddRotate.
        /// </summary>
        void Update()
        {
            if (!InManually)
            {
                return;
            }

            if (!m_InDrag)
            {
                return;
            }

            float angle = m_RoateSpeed * Time.deltaTime;
            RotateAngle(angle);
        }

        public void SetInDrag(bool value)
        {
            m_InDrag = value;
        }

        public float RotateSpeed
        {
            get
            {
                return m_RoateSpeed;
            }
        }

        /// <summary>
        /// Spins the flour renderer's parent about z and the follow transform about y by the same
        /// angle. SetFollowTransform must be called first, or this throws.
        /// </summary>
        public void RotateAngle(float angle)
        { 
            m_RotateRender.transform.parent.Rotate(new Vector3(0, 0, angle));
            m_FollowTransform.Rotate(new Vector3(0, angle, 0));
        }

        public void SetFollowTransform(Transform tran)
        { 
            m_FollowTransform = tran;
        }

        /// <summary>
        /// Re-shows the drag hint after 3 s with no guide shown and no drag of the sieve.
        /// </summary>
        IEnumerator GuideLoop()
        {
            // Runs until StopGuide stops it. The timer restarts whenever the guide is showing or
            // the sieve is being dragged.
            while (true)
            {
                if (m_InGuide || m_OnDrag)
                {
                    m_InWait = false;
                }
                else
                {
                    if (!m_InWait)
                    {
                        m_StartTime = Time.time;
                        m_InWait = true;
                    }
                    // Re-shows the hint after more than 3 s without a guide or a drag, and resets
                    // m_GuideFrame so that 20 drag moves hide it again.
                    if (Time.time - m_StartTime > 3.0f)
                    {
                        m_Guide.ShowShakeDragGuide(m_GuideTrans.position.GetSceneToUIWorldPos(), m_RightTrans.position.GetSceneToUIWorldPos(), m_LeftTrans.position.GetSceneToUIWorldPos());
                        m_GuideFrame = 0;
                        m_InGuide = true;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Stops the loop before the guide, so the loop cannot show the hint again afterwards.
        /// </summary>
        public void StopGuide()
        {
            if (m_GuideCoroutine != null)
            {
                StopCoroutine(m_GuideCoroutine);
            }
            if (m_Guide != null)
            {
                m_Guide.Stop();
            }
        }

        void MoveDragRoot(Vector2 input)
        {
            // Intersects the pointer ray with the plane z = m_HitPoint.z. Subtracting the grab
            // offset keeps the grabbed point under the finger.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float distance = (m_HitPoint.z - ray.origin.z) / ray.direction.z;
            m_DragRoot.position = ray.GetPoint(distance) - m_Offset;

            Vector3 pos = m_DragRoot.localPosition;
            // Limits the sieve's depth to ±0.02 around its parent.
            pos.z = Mathf.Clamp(pos.z, -0.02f, 0.02f);
            m_DragRoot.localPosition = pos;
            // Shaking counts only while local x is strictly between -0.1 and 0.1, so a drag held
            // at either edge adds no progress.
            if (InRange(pos.x, -0.1f, 0.1f))
            {
                PlayShake();
            }
        }

        private bool InRange(float value, float min, float max)
        {
            if (value > min && value < max)
            {
                return true;
            }
            return false;
        }

        private void OnDragStart(DragGesture pDragGesture)
        {
            // The drag starts only if the pointer hits m_DragCollider. Any other start is ignored,
            // and later moves then return early because m_InDrag is false.
            RaycastHit hit = CCCollider.GetColliderHit(Camera.main, m_DragCollider, Input.mousePosition);
            if (hit.collider != null)
            {
                m_HitPoint = hit.point;
                // Stores where the sieve was grabbed relative to its root, for MoveDragRoot.
                m_Offset =  m_HitPoint - m_DragRoot.position;
                m_InDrag = true;
                m_OnDrag = true;
                m_StopCount = 0;
                if (m_InGuide)
                {
                    m_Guide.SetDragPress(true);
                }
                // Cancels OnDragEnd's return tween, so that it does not pull the sieve away while
                // it is grabbed again.
                LeanTween.cancel(m_DragRoot.gameObject);
            }
        }

        private void OnDragMove(DragGesture pDragGesture)
        {
            if (!m_InDrag)
            {
                return;
            }
            m_StopCount = 0;
            if (!m_Particle.isPlaying)
            {
                TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Flour_Shake, true);
                m_Particle.Play();
            }
            MoveDragRoot(pDragGesture.Position);
            if (m_InGuide)
            {
                m_GuideFrame++;
                // After 20 moving updates the hint is hidden, and GuideLoop's idle timer takes
                // over.
                if (m_GuideFrame == 20)
                {
                    m_Guide.Stop();
                    m_InGuide = false;
                }
            }
        }

        private void OnDragEnd(DragGesture pDragGesture)
        {
            // Captured before the flag is cleared, so the guide press state is released only for a
            // drag that had actually started.
            bool wasInDrag = m_InDrag;
            if (m_InDrag)
            {
                m_InDrag = false;
                m_OnDrag = false;
                // Eases the sieve back to its rest position over 0.5 s.
                LeanTween.moveLocal(m_DragRoot.gameObject, Vector3.zero, 0.5f);
            }
            TallenorAudio.StopOnTarget(gameObject);
            m_Particle.Stop();
            m_StopCount = 0;
            if (wasInDrag && m_InGuide)
            {
                m_Guide.SetDragPress(false);
            }
        }
    }
}
