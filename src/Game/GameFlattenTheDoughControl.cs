/*
 * Runs a two-phase dough step chosen by m_FlattenStatus. Start applies recipe materials and turns
 * the loop clip into a frame budget, then StartPlay moves the camera, plays the intro and attaches
 * OnDrag. In the flatten phase each drag update samples the next frame of the loop clip. When the
 * budget is used up, PlayEnd detaches input and plays the out clip. InitDoughCut then switches to
 * the cut phase, and ShowDoughtCut re-attaches input. In the cut phase the player drags a tool
 * onto dough pieces; each hit runs ShowCut, which moves the cut piece to the next shear slot, and
 * after m_DoughtCount cuts it dispatches the finished signal and destroys the view.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameFlattenTheDoughControl : GameView
    {
        #region property

        private const string AnimationClipName_In = "in";
        private const string AnimationClipName_Loop = "loop";
        private const string AnimationClipName_Out = "out";

        /// <summary>
        /// Number of pieces to cut: sizes CutedIndex and ends the cut loop, so m_DoughTrans and
        /// m_DoughShearTrans need at least this many entries.
        /// </summary>
        private const int m_DoughtCount = 4;
        private const string AnimationToolClipName_Up = "up";
        private const string AnimationToolClipName_Down = "down";

        #endregion
        
        #region property injection
        [Inject]
        public CakeStepFinishedSingal m_FinishedSingal{ get; set; }

        #endregion

        #region member property
        [SerializeField]
        private Transform m_CameraInitPos = null;
        [SerializeField]
        private Transform m_CameraPlanPos = null;
        [SerializeField]
        private Animation m_DoughnutAnimation = null;
        [SerializeField]
        private GameObject m_Bowl = null;

        /// <summary>
        /// Selects how OnDrag reacts: Init ignores drags, Flatten scrubs the loop clip, Cut drags
        /// the tool.
        /// </summary>
        private FlattenDoughStatus m_FlattenStatus;

        private GameGlobalData gameGlobalData;
        private GameRecipeItemData m_CurRecipeItemData;
        [SerializeField]
        private Renderer m_FlattenDoughRenderer=null;
        [SerializeField]
        private Renderer m_DoughRenderer=null;
        [SerializeField]
        private Renderer[] m_SubDoughRenderer=null;


        private CakeGuide m_Guide;
        [SerializeField]
        private Transform m_GuideTrans = null;
        [SerializeField]
        private Transform m_EdgeLeft = null;
        [SerializeField]
        private Transform m_EdgeRight = null;

        [SerializeField]
        private Collider m_DragCollider = null;

        /// <summary>
        /// True from a press that hits the tool collider until release or until a piece is hit.
        /// </summary>
        private bool m_CutInDrag;

        private Vector3 m_DragOffset;
        private Vector3 m_HitPoint;
        private float m_DragStartY;
        /// <summary>
        /// Rest position of the tool, taken once after the tools slide in; released drags tween
        /// back to it.
        /// </summary>
        private Vector3 m_DragStart;
        [SerializeField]
        private Transform m_LimitTran = null;

        /// <summary>
        /// Counts drag update events, not elapsed time, so flattening speed follows how long the
        /// player keeps dragging.
        /// </summary>
        private int m_FlattenFrame;
        private int m_FlattenMaxFrame;
        private float m_FlattenAnilength;
        private AnimationClip m_FlattenClip;
        [SerializeField]
        private ParticleSystem m_DoughCompleteParticle=null;

        [SerializeField]
        private Transform[] m_DoughTrans = null;
        [SerializeField]
        private Transform[] m_DoughShearTrans=null;

        /// <summary>
        /// Marks cut pieces by index; the guide finger points at the first piece still false.
        /// </summary>
        private bool[] CutedIndex = new bool[m_DoughtCount];

        [SerializeField]
        private GameObject m_DoughCurParentObj=null;
        [SerializeField]
        private GameObject m_PlateObj=null;
        [SerializeField]
        private GameObject m_PlanTools=null;

        /// <summary>
        /// Number of cuts done, also the index of the shear slot the next cut piece goes to.
        /// </summary>
        private int m_CurCutIndex;
        [SerializeField]
        private GameObject m_DoughtToolParent = null;
        private Animation m_DoughtToolAni;
        /// <summary>
        /// True while ShowCut runs; blocks picking the tool up again.
        /// </summary>
        private bool m_ToolCut;

        [SerializeField]
        private ParticleSystem m_CompleteParticle=null;
        #endregion
        
        #region Public
        /// <summary>
        /// Instantiates the prefab under the given parent, keeping local transform values.
        /// </summary>
        public static GameFlattenTheDoughControl Create(Transform parent)
        {
            return TallenorLoad.Instantiate<GameFlattenTheDoughControl> ("flatten_the_dough", parent, TallenorLoad.TransStayOption.Local);
        }

        protected override void RemoveListeners ()
        {
            base.RemoveListeners ();
            m_dragGestureSignal.RemoveListener(OnDrag);
        }

        protected override void Start ()
        {
            base.Start ();
            
            m_FlattenStatus = FlattenDoughStatus.Init;

            InitColor();
            
            m_FlattenClip = m_DoughnutAnimation.GetClip(AnimationClipName_Loop);
            m_FlattenAnilength = m_FlattenClip.length;
            // Frame budget at 30 per second, e.g. a 2 s loop clip gives 60 drag updates to finish
            // flattening.
            m_FlattenMaxFrame = (int)(m_FlattenAnilength * 30);

            StartCoroutine(StartPlay());
        }

        #endregion

        #region Override

        /// <summary>
        /// Gives every renderer its own material copy loaded from Resources; a colour type without
        /// a case keeps the prefab materials. Brown uses one material throughout, while Rainbow and
        /// Funfetti put variant 001 on the flattened dough and 002 on the rest.
        /// </summary>
        private void InitColor()
        {
            gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
            m_CurRecipeItemData= gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            switch (m_CurRecipeItemData.m_CakeColorType)
            {
                case CakeColorType.Brown:
                    m_FlattenDoughRenderer.material= Instantiate(Resources.Load<Material>("chocolate_mat/dough_chocolate"));
                    m_DoughRenderer.material = Instantiate(Resources.Load<Material>("chocolate_mat/dough_chocolate"));
                    for (int i = 0; i < m_SubDoughRenderer.Length; i++)
                    {
                        m_SubDoughRenderer[i].material = Instantiate(Resources.Load<Material>("chocolate_mat/dough_chocolate"));
                    }
                    break;
                case CakeColorType.Rainbow:
                    m_FlattenDoughRenderer.material = Instantiate(Resources.Load<Material>("rainbow_mat/dough_rainbow_001"));
                    m_DoughRenderer.material = Instantiate(Resources.Load<Material>("rainbow_mat/dough_rainbow_002"));
                    for (int i = 0; i < m_SubDoughRenderer.Length; i++)
                    {
                        m_SubDoughRenderer[i].material = Instantiate(Resources.Load<Material>("rainbow_mat/dough_rainbow_002"));
                    }
                    break;
                case CakeColorType.Funfetti:
                    m_FlattenDoughRenderer.material = Instantiate(Resources.Load<Material>("funfetti_mat/dough_funfetti_001"));
                    m_DoughRenderer.material = Instantiate(Resources.Load<Material>("funfetti_mat/dough_funfetti_002"));
                    for (int i = 0; i < m_SubDoughRenderer.Length; i++)
                    {
                        m_SubDoughRenderer[i].material = Instantiate(Resources.Load<Material>("funfetti_mat/dough_funfetti_002"));
                    }
                    break;
            }
        }

        private IEnumerator StartPlay()
        {
            yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraInitPos.position, m_CameraInitPos.eulerAngles, 0.8f, LeanTweenType.linear);

            // Needs a GameCakeStepControl in the scene.
            FindObjectOfType<GameCakeStepControl>().DestoryPlane();
            m_Bowl.SetActive(true);

            m_DoughnutAnimation.Play(AnimationClipName_In);
            TallenorAudio.PlaySound(Game.TallenorAudioID.Knead_Dough_001,false);
            // Waits the intro clip's full length before drags count.
            yield return new WaitForSeconds(m_DoughnutAnimation.GetClip(AnimationClipName_In).length);

            m_FlattenStatus = FlattenDoughStatus.Flatten;
            // Listener attached only after the intro, so earlier drags are not seen.
            m_dragGestureSignal.AddListener(OnDrag);

            m_Guide = CakeGuide.Create();
            m_Guide.ShowShakeDragGuide(
                CCTool.GetSceneToUIWorldPos(m_GuideTrans.position)
                , CCTool.GetSceneToUIWorldPos(m_EdgeRight.position)
                , CCTool.GetSceneToUIWorldPos(m_EdgeLeft.position)
            );
        }

        [Inject]
        public DragGestureSignal m_dragGestureSignal{ get; set; }
        
        private void OnDrag(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    if (m_FlattenStatus == FlattenDoughStatus.Flatten)
                    {
                        // Looping sound for flattening, stopped on release or when flattening
                        // completes.
                        TallenorAudio.PlaySound(Game.TallenorAudioID.Knead_Dough_002, true);
                    }

                    // The tool cannot be taken again while a cut is still being played.
                    if(m_FlattenStatus== FlattenDoughStatus.Cut && !m_ToolCut)
                    {
                        RaycastHit hit = CCCollider.GetColliderHit(Camera.main, m_DragCollider, Input.mousePosition);
                        if (hit.collider != null)
                        {
                            m_CutInDrag = true;
                            // With the tool's collider off, the Physics.Raycast in the Updated
                            // branch passes through the tool and can reach the dough pieces.
                            m_DragCollider.GetComponent<Collider>().enabled = false;

                            m_HitPoint = hit.point;
                            // Stored but not read anywhere else in this class.
                            m_DragStartY = pDragGesture.Position.y;
                            m_DragOffset = hit.point - m_DoughtToolParent.transform.position;
                        }
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    if (m_FlattenStatus == FlattenDoughStatus.Flatten)
                    {
                        PlayFlatten();
                    }
                    else if(m_FlattenStatus == FlattenDoughStatus.Cut)
                    {
                        if(m_CutInDrag)
                        {
                            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                            // Drag plane sits 0.1 beyond the hit depth; e.g. origin z -2,
                            // direction z 1, hit z 0 gives distance 2.1.
                            float distanceToPlane = (m_HitPoint.z + 0.1f - ray.origin.z) / ray.direction.z;
                            var pos = ray.GetPoint(distanceToPlane) - m_DragOffset;
                            RaycastHit rayhit;
                            // The first collider within 100 units decides whether the tool is over
                            // a piece.
                            Physics.Raycast(ray, out rayhit, 100);
                            Debug.DrawLine(ray.origin, rayhit.point, Color.green);
                            if (rayhit.collider != null)
                            {
                                var snacosCollider = rayhit.collider.gameObject.GetComponent<GameSnacksCollider>();
                                if (snacosCollider!=null)
                                {
                                    // Disabling the piece's collider stops the same piece from
                                    // being cut twice; the drag ends and the tool collider is
                                    // restored.
                                    snacosCollider.GetComponent<Collider>().enabled = false;
                                    StartCoroutine(ShowCut(snacosCollider.m_Index));
                                    m_CutInDrag = false;
                                    m_DragCollider.GetComponent<Collider>().enabled = true;
                                }
                                else
                                {
                                    // Not over a piece: the tool follows the pointer but never
                                    // below m_LimitTran's height.
                                    m_DoughtToolParent.transform.position = pos;
                                    if(pos.y < m_LimitTran.position.y)
                                    {
                                        CCTransformExtensions.Set_Y(m_DoughtToolParent.transform, m_LimitTran.position.y);
                                    }
                                }
                            }
                            else
                            {
                                m_DoughtToolParent.transform.position = pos;
                                if(pos.y < m_LimitTran.position.y)
                                {
                                    CCTransformExtensions.Set_Y(m_DoughtToolParent.transform, m_LimitTran.position.y);
                                }
                            }
                        }
                    }
                    break;
                case ContinuousGesturePhase.Finished:
                    if (m_FlattenStatus == FlattenDoughStatus.Flatten)
                    {
                        TallenorAudio.StopSound();
                    }
                    // Released mid-drag: the tool tweens back to its rest point and can be picked
                    // up again.
                    if (m_CutInDrag)
                    {
                        LeanTween.move(m_DoughtToolParent, m_DragStart, 0.3f);
                        m_DragCollider.GetComponent<Collider>().enabled=true;
                    }
                    
                    m_CutInDrag = false;
                    break;
            }
        }

        private void PlayFlatten()
        {
            // Maps the counter to clip time, e.g. frame 30 of 60 on a 2 s clip samples at 1.0 s.
            float times = (float)m_FlattenFrame / m_FlattenMaxFrame;
            float playTime = times * m_FlattenAnilength;
            m_FlattenClip.SampleAnimation(m_DoughnutAnimation.gameObject, playTime);
            m_FlattenFrame++;
            // On the last frame the sound and guide are removed and the end sequence starts once.
            if (m_FlattenFrame >= m_FlattenMaxFrame)
            {
                TallenorAudio.StopSound();
                Destroy(m_Guide.gameObject);
                StartCoroutine(PlayEnd());
                return;
            }
        }

        private IEnumerator PlayEnd()
        {
            // Detached first because the status stays Flatten until InitDoughCut, and further
            // updates would call PlayFlatten and start PlayEnd again.
            m_dragGestureSignal.RemoveListener(OnDrag);

            m_DoughCompleteParticle.Play();
            TallenorAudio.PlaySound(Game.TallenorAudioID.Knead_Dough_003,false);
            yield return m_DoughnutAnimation.WaitForPlay(AnimationClipName_Out);

            yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraPlanPos.position, m_CameraPlanPos.eulerAngles, 0.8f, LeanTweenType.linear);
            InitDoughCut();
        }

        private void InitDoughCut()
        {
            m_FlattenStatus = FlattenDoughStatus.Cut;
            m_DoughCurParentObj.SetActive(true);

            // The flatten model is no longer needed once the cut pieces under m_DoughCurParentObj
            // are shown.
            Destroy(m_DoughnutAnimation.gameObject);

            m_DoughtToolAni = m_DoughtToolParent.GetComponentInChildren<Animation>();

            StartCoroutine(ShowDoughtCut());
        }

        private IEnumerator ShowDoughtCut()
        {
            // Slides the tool rack in; the tool's rest point is captured only after the 0.8 s
            // slide ends.
            LeanTween.moveLocalX(m_PlanTools, 0, 0.8f);
            yield return new WaitForSeconds(0.8f);
            m_DragStart = m_DoughtToolParent.transform.position;
            m_dragGestureSignal.AddListener(OnDrag);

            var startPos = CCTool.GetSceneToUIWorldPos(m_DragCollider.transform.position);
            // Defaults to piece 0, then points the finger at the first uncut piece.
            var endPos = CCTool.GetSceneToUIWorldPos(m_DoughTrans[0].transform.position);
            for (int i = 0; i < CutedIndex.Length; i++)
            {
                if(!CutedIndex[i])
                {
                    endPos = CCTool.GetSceneToUIWorldPos(m_DoughTrans[i].transform.position);
                    break;
                }
            }
            GameGenericSceneBase.Guide.ShowFinger(startPos, endPos, true);
        }

        /// <summary>
        /// Cut sequence: move the tool over the piece, lift it 0.1 locally, drop it back to 0 with
        /// easeInCubic, then hide the piece and carry the cut shape to the next shear slot.
        /// </summary>
        private IEnumerator ShowCut(int index)
        {
            m_ToolCut = true;
            GameGenericSceneBase.Guide.HideFinger();
            LeanTween.move(m_DoughtToolParent, m_DoughTrans[index].transform.position, 0.5f);
            yield return new WaitForSeconds(0.5f);

            LeanTween.moveLocalY(m_DoughtToolParent, 0.1f, 0.3f);
            yield return new WaitForSeconds(0.3f);

            LeanTween.moveLocalY(m_DoughtToolParent, 0, 0.2f).setEase(LeanTweenType.easeInCubic);

            yield return new WaitForSeconds(0.2f);

            TallenorAudio.PlaySound(Game.TallenorAudioID.Cake_CupPut,false);
            m_DoughTrans[index].gameObject.SetActive(false);
            CutedIndex[index] = true;
            var pathStart = m_DoughtToolParent.transform.position;
            var pathEnd = m_DoughShearTrans[m_CurCutIndex].transform.position;
            // Control points for the carry path: path1 is halfway along x and 0.14 above the
            // start, so the tool arcs over; e.g. start x 0, end x 0.4 gives x 0.2. path2 sits 0.01
            // above the slot.
            Vector3 path1 = new Vector3(pathStart.x+(pathEnd.x-pathStart.x)/2, pathStart.y +0.14f, pathStart.z);
            Vector3 path2 = new Vector3(pathEnd.x, pathEnd.y + 0.01f, pathEnd.z);
            Vector3[] paths = new Vector3[] { pathStart,path1, path2, pathEnd};

            LeanTween.move(m_DoughtToolParent, paths, 0.5f);
            yield return new WaitForSeconds(0.5f);
            // The cut shape appears in its slot once the tool arrives, then the tool plays its up
            // clip.
            m_DoughShearTrans[m_CurCutIndex].gameObject.SetActive(true);
            yield return m_DoughtToolAni.WaitForPlay(AnimationToolClipName_Up);
            m_CurCutIndex++;
            // After the last cut input is detached, the camera slides and the completion effects
            // play before the finished signal is sent.
            if (m_CurCutIndex >= m_DoughtCount)
            {
                m_dragGestureSignal.RemoveListener(OnDrag);
                LeanTween.moveLocalX(TallenorMainController.MainCamera.gameObject, -0.67f, 0.5f);
                yield return new WaitForSeconds(0.5f);

                m_CompleteParticle.Play();
                TallenorAudio.PlaySound(Game.TallenorAudioID.Cake_Item_Complete,false);
                yield return new WaitForSeconds(1.0f);

                m_FinishedSingal.Dispatch(CakeStep.FlattenTheDough);
                yield return new WaitForSeconds(0.8f);
                Destroy(gameObject);
            }
            else
            {
                
                // Otherwise the plate turns another 90 degrees about Y before the next cut.
                LeanTween.rotateY(m_PlateObj, m_PlateObj.transform.eulerAngles.y-90, 0.5f);
                yield return new WaitForSeconds(0.5f);

                // The tool is placed back at the shear slot and plays its down clip before the
                // finger guide is shown again.
                m_DoughtToolParent.transform.position = m_DoughShearTrans[m_CurCutIndex].transform.position;
                yield return m_DoughtToolAni.WaitForPlay(AnimationToolClipName_Down);

                var startPos = CCTool.GetSceneToUIWorldPos(m_DragCollider.transform.position);
                var endPos = CCTool.GetSceneToUIWorldPos(m_DoughTrans[0].transform.position);
                for (int i = 0; i < CutedIndex.Length; i++)
                {
                    if (!CutedIndex[i])
                    {
                        endPos = CCTool.GetSceneToUIWorldPos(m_DoughTrans[i].transform.position);
                        break;
                    }
                }
                GameGenericSceneBase.Guide.ShowFinger(startPos, endPos, true);
            }
            // Only reached on the non-final path, where it lets OnDrag pick up the tool again.
            m_ToolCut = false;
        }

        #endregion

    }
}
