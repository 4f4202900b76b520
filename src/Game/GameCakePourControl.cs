/*
 * Runs the pour step: the player drags a bowl to a target and each drop plays one pour clip on the
 * plant until the layer count is reached. Create instantiates the prefab for a cake shape and
 * calls Init, which sets the plant and moves its parent back. Play chooses the pour animation from
 * the layer count and starts an intro that moves the camera, slides the plant in and brings the
 * bowl up. Drag phases go through OnDrag to the start, move and end handlers. When the bowl
 * reaches the drag tag, PlayPour plays the next step clip and then either finishes and signals or
 * resets for another pour.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;

namespace Game
{
    public class GameCakePourControl : CCDragGameView
    {
        [SerializeField]
        private Animation m_PourAnimation_01;
        [SerializeField]
        private Animation m_PourAnimation_02;
        [SerializeField]
        private Animation m_PlantAnimation;
        [SerializeField]
        private Transform m_BowTrans;
        [SerializeField]
        private Transform m_DragTag;
        [SerializeField]
        private Transform m_CameraTrans;
        [SerializeField]
        private Transform m_CameraPlayTrans;
        [SerializeField]
        private Transform m_BowlInitTrans;
        [SerializeField]
        private MeshRenderer m_Render_01;
        [SerializeField]
        private MeshRenderer m_Render_02;
        [SerializeField]
        private MeshRenderer m_Render_03;
        [SerializeField]
        private SkinnedMeshRenderer m_Skinnedrender_01;
        [SerializeField]
        private SkinnedMeshRenderer m_Skinnedrender_02;

        private GameCakePlantControl m_PlantControl;
        private Vector3 m_HeavyPos = new Vector3(-0.934f, 0.03f, -0.683f);
        private int m_LayerCount = 2;
        private Collider m_BowlCollider;
        /// <summary>
        /// Set by Play to one of the two pour animations; every move, collider lookup and step clip
        /// after that uses it, so Play must run before any drag.
        /// </summary>
        private Animation m_PourAnimation;

        public static GameCakePourControl Create(CakeShapeType type, GameCakePlantControl plant)
        {
            // The prefab is chosen by the shape type and has no parent; Init runs before
            // returning, so the plant is set before Play is called.
            var control = TallenorLoad.Instantiate<GameCakePourControl>(type.GetPourPrefabsName(), null, TallenorLoad.TransStayOption.Local);
            control.Init(plant);
            return control;
        }

        [Inject] public CakeStepFinishedSingal m_FinishedSingal { get; set; }

        protected override void Awake()
        {
            base.Awake();
            var machine = GameObject.FindObjectOfType<GameCakeStepControl>();
            // Three mesh renderers get flour texture 5 and two skinned renderers get the liquid
            // texture from the step controller; any renderer left unassigned is skipped.
            var material = machine.GetFlourTexture(5);
            if (m_Render_01 != null)
            {
                m_Render_01.material.SetTexture("_MainTex", material);
            }
            if (m_Render_02 != null)
            {
                m_Render_02.material.SetTexture("_MainTex", material);
            }
            if (m_Render_03 != null)
            {
                m_Render_03.material.SetTexture("_MainTex", material);
            }
            var liquit = machine.TextureControl.GetLiquidTexture();
            if (m_Skinnedrender_01 != null)
            {
                m_Skinnedrender_01.material.SetTexture("_MainTex", liquit);
            }
            if (m_Skinnedrender_02 != null)
            {
                m_Skinnedrender_02.material.SetTexture("_MainTex", liquit);
            }
        }

        public void Init(GameCakePlantControl plant)
        {
            m_PlantControl = plant;
            // The plant's parent starts at local Z 0.5, and CoroutinePlay later slides it to 0, so
            // it moves into place during the intro.
            m_PlantAnimation.transform.parent.SetLocal_Z(0.5f);
        }

        public void Play(int layerCount)
        {
            m_LayerCount = layerCount;
            // A layer count of 1 uses the first pour animation and any other value uses the
            // second; the count is also kept for the finish check in PlayPour.
            if(layerCount == 1)
            {
                m_PourAnimation = m_PourAnimation_01;
            }
            else
            {
                m_PourAnimation = m_PourAnimation_02;
            }

            StartCoroutine(CoroutinePlay());
        }

        /// <summary>
        /// True while an intro coroutine runs; OnDrag drops all gestures then, so the bowl can't be
        /// grabbed while it tweens.
        /// </summary>
        bool m_InInit = false;
        IEnumerator CoroutinePlay()
        {
            m_InInit = true;
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraTrans.position, m_CameraTrans.eulerAngles, 0.5f, LeanTweenType.linear);

            LeanTween.moveLocalZ(m_PlantAnimation.transform.parent.gameObject, 0, 0.5f);
            // Waits 0.7 s, a little longer than the 0.5 s plant slide, before the bowl appears.
            yield return new WaitForSeconds(0.7f);

            m_PourAnimation.transform.position = m_BowlInitTrans.position;
            m_PourAnimation.gameObject.SetActive(true);
            // Looked up only after the bowl is activated; OnDragStart's hit test and both finger
            // guides depend on this collider.
            m_BowlCollider = m_PourAnimation.GetComponentInChildren<Collider>();
            LeanTween.move(m_PourAnimation.gameObject, m_BowTrans.position, 0.5f);
            yield return new WaitForSeconds(0.5f);

            GameGenericSceneBase.Guide.ShowFinger(CCTool.GetSceneToUIWorldPos(m_BowlCollider.transform.position), CCTool.GetSceneToUIWorldPos(m_PlantAnimation.transform.position), false);
            m_InInit = false;
        }

        /// <summary>
        /// Shorter intro for later pours: PlayPour has already put back the bowl and camera, so
        /// only the plant slides in and the guide returns. It relies on the collider found in
        /// CoroutinePlay.
        /// </summary>
        IEnumerator InitPlay()
        {
            m_InInit = true;
            LeanTween.moveLocalZ(m_PlantAnimation.transform.parent.gameObject, 0, 0.5f);
            yield return new WaitForSeconds(0.7f);
            GameGenericSceneBase.Guide.ShowFinger(CCTool.GetSceneToUIWorldPos(m_BowlCollider.transform.position), CCTool.GetSceneToUIWorldPos(m_PlantAnimation.transform.position), false);
            m_InInit = false;
        }

        bool m_InPlay = false;
        /// <summary>
        /// Counts the pours started; it names the step clip and, together with m_LayerCount,
        /// decides when pouring ends.
        /// </summary>
        int m_PourIndex = 0;
        IEnumerator PlayPour()
        {
            m_PourIndex++;
            m_InPlay = true;

            // Pulls the bowl to its parent's local origin while the camera moves to the pouring
            // view.
            LeanTween.moveLocal(m_PourAnimation.gameObject, Vector3.zero, 0.5f);
            yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraPlayTrans, 0.5f, LeanTweenType.linear);
            m_PlantAnimation.Play();
            yield return new WaitForSeconds(2f/6f);
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Flour_Pour);

            // The index is padded to two digits, so pour 1 plays step_01 and pour 3 plays step_03.
            string aniName = string.Format("step_{0:D2}", m_PourIndex);
            var uvAni = m_PourAnimation.GetComponentInChildren<GameUVAnimation>();
            uvAni.StartShow();
            yield return m_PourAnimation.WaitForPlay(aniName);
            uvAni.EndShow();

            // One layer ends after pour 1 and two layers end after pour 3. For example,
            // m_LayerCount 2 with m_PourIndex 2 takes the else branch and sets up another pour.
            var finished = (m_PourIndex == 1 && m_LayerCount == 1) || (m_PourIndex == 3 && m_LayerCount == 2);
            if(finished)
            {
                TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete);
                m_FinishedSingal.Dispatch(CakeStep.Flour_Pour);
                // Waits 1 s after the finish signal before the object, and with it its coroutines,
                // is destroyed.
                yield return new WaitForSeconds(1f);
                Destroy(this.gameObject);
            }
            else
            {
                LeanTween.move(m_PourAnimation.gameObject, m_BowTrans.position, 0.5f);
                yield return CCAction.MoveGameobject(Camera.main.gameObject, m_CameraTrans, 0.5f, LeanTweenType.linear);

                LeanTween.moveLocalZ(m_PlantAnimation.transform.parent.gameObject, 0.5f, 0.5f);
                yield return new WaitForSeconds(0.7f);
                m_PlantAnimation.Play("init");
                // The plant's parent shrinks to 0.8 after the first pour and to 0.6 after later
                // ones.
                m_PlantAnimation.transform.parent.transform.localScale = Vector3.one * (m_PourIndex == 1 ? 0.8f : 0.6f);
                // InitPlay sets m_InInit before its first yield, so clearing m_InPlay just below
                // leaves no frame in which a drag gets through.
                StartCoroutine(InitPlay());
            }

            m_InPlay = false;
        }

        bool m_InDrag = false;
        Vector3 m_DragOffset = Vector3.zero;
        Vector3 m_HitPoint = Vector3.zero;
        protected override void OnDrag(DragGesture pDragGesture)
        {
            // Both guards return before the base handler, so no phase is seen at all during an
            // intro or a pour.
            if(m_InInit) return;
            if(m_InPlay) return;

            base.OnDrag(pDragGesture);
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    OnDragStart();
                    break;
                case ContinuousGesturePhase.Updated:
                    // An update with no movement is dropped, so a still pointer doesn't re-run
                    // MoveDragRoot.
                    if(pDragGesture.DeltaMove.sqrMagnitude == 0)
                    {
                        return;
                    }
                    OnDragMove();
                    break;
                case ContinuousGesturePhase.Ended:
                    OnDragEnd();
                    break;
            }
        }

        void MoveDragRoot()
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Walks along the mouse ray until its z equals the grab point's z, which keeps the
            // bowl on the plane z = m_HitPoint.z. For example, a ray origin at z 0 with direction
            // z 0.5 and a hit at z 2 gives a distance of 4.
            var depth = m_HitPoint.z - ray.origin.z;
            var distance = depth / ray.direction.z;
            var newpos = ray.GetPoint(distance) - m_DragOffset;
            var botPos = m_DragTag.position;

            bool bReset = false;

            // A pour fires once the bowl is both to the right of and below the drag tag; x is
            // clamped to the tag's x.
            if (newpos.x > botPos.x && newpos.y < botPos.y)
            {
                newpos.x = botPos.x;
                bReset = true;
            }
            else if (newpos.x > botPos.x && newpos.y < botPos.y)
            {
                newpos.y = botPos.y;
                bReset = true;
            }

            m_PourAnimation.transform.position = newpos;

            // Stops the bowl from sinking below its rest height.
            if (newpos.y < m_BowTrans.position.y)
            {
                m_PourAnimation.transform.Set_Y(m_BowTrans.position.y);
            }

            // Reaching the tag hides the guide, starts the pour and ends the drag; PlayPour sets
            // m_InPlay at once, which blocks later gestures.
            if(bReset)
            {
                GameGenericSceneBase.Guide.Hide();
                StartCoroutine(PlayPour());
                m_InDrag = false;
            }
        }

        void OnDragStart()
        {
            // Only the bowl's collider is tested; a miss leaves m_InDrag false, so the following
            // moves are ignored.
            var hit = CCCollider.GetColliderHit(Camera.main, this.m_BowlCollider, Input.mousePosition);
            if (hit.collider != null)
            {
                m_HitPoint = hit.point;
                // The offset from the bowl's position to the grab point keeps the grabbed spot
                // under the pointer in MoveDragRoot.
                m_DragOffset = m_HitPoint - m_PourAnimation.transform.position;
                this.m_InDrag = true;
                // Cancels running tweens on the bowl so a return tween doesn't fight the drag.
                LeanTween.cancel(m_PourAnimation.gameObject);
            }
        }

        void OnDragMove()
        {
            if (!this.m_InDrag)
            {
                return;
            }
            MoveDragRoot();
        }

        void OnDragEnd()
        {
            if (this.m_InDrag)
            {
                // A bowl released before the target tweens back to its rest spot in 0.3 s.
                LeanTween.move(m_PourAnimation.gameObject, m_BowTrans.position, 0.3f);
            }
            this.m_InDrag = false;
        }

        void ShowDragGuide()
        {
        }
    }
}
