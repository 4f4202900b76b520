/*
 * Runs the push step, where leftward drags across the board sweep the banana slices off it into
 * the bowl. Init blocks input while the camera, board, bowl and knife animate into place, then
 * starts UpdateChecke and the guide. Leftward drag updates start one Move sweep, and m_CanDrag
 * blocks new sweeps until the current one is over. UpdateChecke finishes the step once every slice
 * has dropped below m_FinishTrans.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameCakeBananaPush:GameView
    {
        public System.Action onFinished = () => { };
        [SerializeField]
        private GameObject m_PushObj;
        [SerializeField]
        private GameObject m_Board;
        [SerializeField]
        private GameObject m_TouchBoard;
        [SerializeField]
        private Transform m_Left;
        [SerializeField]
        private Transform m_Right;
        [SerializeField]
        private GameObject m_Knife;
        [SerializeField]
        private Transform m_FinishTrans;
        [SerializeField]
        private GameCakeCutBowlControl m_Bowl;
        [SerializeField]
        private Transform m_CameraPush;
        [SerializeField]
        private Transform m_PushInit;
        [SerializeField]
        private Transform m_PushReady;
        [SerializeField]
        private Transform m_PushGuideTrans;
        private Collider m_BoardCollider;
        private CakeGuide m_Guide;
        /// <summary>
        /// Slices found among the children; it is refreshed at several points because it holds
        /// ShatterTool pieces.
        /// </summary>
        private List<ShatterTool> m_ShtterList;
        /// <summary>
        /// True from the start of Init until the knife's intro tween ends; OnDrag ignores all input
        /// in that time.
        /// </summary>
        private bool m_InInited;
        /// <summary>
        /// False while a sweep tween runs.
        /// </summary>
        private bool m_CanDrag = true;
        [SerializeField]
        private GameObject m_ChoppingBoard;
        private float move_length;
        /// <summary>
        /// Screen x of the last accepted drag position, used to tell leftward moves from rightward
        /// ones.
        /// </summary>
        private float move_x;
        /// <summary>
        /// True only when the current drag began on the board's collider.
        /// </summary>
        private bool m_InDrag = false;
        private bool inPlaySound = false;

        public void Init() {
            m_InInited = true;
            m_BoardCollider = m_TouchBoard.GetComponent<Collider>();
            m_ShtterList = new List<ShatterTool>(GetComponentsInChildren<ShatterTool>());
            foreach (var item in m_ShtterList)
            {
                // Keeps the slices from sliding sideways or tipping while the board tilts.
                item.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
            }
            m_Bowl.Play();
            StartCoroutine(CCAction.MoveGameobject(Camera.main.gameObject, m_CameraPush, 0.5f));
            // The tilt and the move run together over 0.5 seconds, then a 0.3-second slide along
            // x, then the knife enters; each stage starts in the previous tween's completion
            // callback.
            CCAction.RotateTo(m_Board, new Vector3(0, 0, -23.479f), 0.5f);
            LeanTween.moveLocal(m_Board, new Vector3(0.031f, 0.280f, 0.016f), 0.5f).setOnComplete(()=> {
                LeanTween.moveLocalX(m_Board, 0.113f, 0.3f).setOnComplete(() => {
                    m_PushObj.SetActive(true);
                    m_Knife.transform.position = m_PushReady.position;
                    m_Knife.gameObject.SetActive(true);
                    LeanTween.move(m_Knife.gameObject, m_PushInit.position, 0.5f).setOnComplete(()=> {
                        m_InInited = false;
                        StartCoroutine(UpdateChecke());
                        InitGuide();
                    });
                    m_ShtterList = new List<ShatterTool>(GetComponentsInChildren<ShatterTool>());
                    foreach (var item in m_ShtterList)
                    {
                        // Releases the freezes once the board is in place, so a sweep can push the
                        // slices off.
                        item.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    }
                });
            });
        }

        public void reset() {
            // Slides the chopping board out of view.
            LeanTween.moveLocalX(m_ChoppingBoard, -0.5f, 0.5f);
        }

        private void InitGuide() {
            m_Guide = CakeGuide.Create();
            // Places the guide on the push start point and points it from the right marker to the
            // left one, matching the sweep direction.
            m_Guide.ShowDragGuide(CCTool.GetSceneToUIWorldPos(m_PushGuideTrans.position), CCTool.GetSceneToUIWorldPos(m_Right.position), CCTool.GetSceneToUIWorldPos(m_Left.position));
            m_Guide.SetLoopEnable(true);
        }

        /// <summary>
        /// Polls once per frame. The slice list is taken once when polling begins, and each slice
        /// counts as done when its renderer bounds center is at or below m_FinishTrans. If the list
        /// is empty, the step finishes on the first check.
        /// </summary>
        private IEnumerator UpdateChecke() {
            m_ShtterList = new List<ShatterTool>(GetComponentsInChildren<ShatterTool>());
            while (true)
            {
                bool allFinished = true;
                foreach (var item in m_ShtterList)
                {
                    if (item.GetComponent<MeshRenderer>().bounds.center.y > m_FinishTrans.position.y) {
                        allFinished = false;
                        break;
                    }
                }
                if (allFinished) {
                    m_Knife.gameObject.SetActive(false);
                    Destroy(m_Guide.gameObject);
                    onFinished();
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        public void OnDrag(DragGesture pDragGesture) {
            if (m_InInited) {
                return;
            }
            // A release during a sweep still resets the guide and the sound.
            if (!m_CanDrag && pDragGesture.Phase != ContinuousGesturePhase.Ended) {
                return;
            }
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // A drag that starts off the board is ignored until released.
                    m_InDrag = CCCollider.GetHitEnable(m_BoardCollider, Input.mousePosition);
                    if (!m_InDrag) {
                        break;
                    }
                    move_x = pDragGesture.Position.x;
                    m_Guide.SetDragPress(true);
                    m_Guide.SetLoopEnable(false);
                    break;
                case ContinuousGesturePhase.Updated:
                    if (!m_InDrag) {
                        break;
                    }
                    m_Guide.AddGuideFrame();
					// Drags that stand still or move to the right are ignored and silence the
					// friction sound; each leftward move starts a sweep and becomes the new
					// reference x.
					if(pDragGesture.DeltaMove.sqrMagnitude == 0 || pDragGesture.Position.x > move_x)
					{
						StopSound();
						break;
					}else{
                        PlaySound();
                    }
					Move();
						move_x = pDragGesture.Position.x;
                    break;
                case ContinuousGesturePhase.Ended:
                    StopSound();
                    m_Guide.SetDragPress(false);
                    m_Guide.SetLoopEnable(true);
                    // A sweep still running returns the knife when it ends.
                    if (m_CanDrag) {
                        m_Knife.transform.position = m_PushInit.position;
                    }
                    break;
            }
        }

        private void PlaySound(){
            if(inPlaySound) {
                return;
            }
            inPlaySound=true;
        }

        private void StopSound(){
            // Stops the audio tied to this object and clears the playing flag.
            TallenorAudio.StopOnTarget(gameObject);
            inPlaySound=false;
        }


        private void Move() {
            // Set before the raycast so that further updates are ignored while the sweep runs.
            m_CanDrag = false;
            TallenorAudio.PlaySound(TallenorAudioID.Friction_001, false);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Plane plane = new Plane(m_TouchBoard.transform.forward, m_TouchBoard.transform.position);
            float distance;
            if (plane.Raycast(ray, out distance)) {
                Vector3 hitPoint = ray.GetPoint(distance);
                // Clamps the hit to the span between the right and left markers, and fixPoint is
                // the point at that x on the line between them.
                float x = Mathf.Clamp(hitPoint.x, m_Right.position.x, m_Left.position.x);
                Vector3 dir = m_Right.position - m_Left.position;
                Vector3 fixPoint = m_Left.position + (x - m_Left.position.x) / dir.x * dir;
                fixPoint.y += 0.013f;
                m_PushObj.transform.position = m_PushInit.position;
                // The knife and the pusher both tween over one second to the left marker, pushing
                // whatever lies in their path; on completion the knife returns to start and
                // dragging is allowed again.
                LeanTween.move(m_Knife, m_Left.position, 1);
                LeanTween.move(m_PushObj, m_Left.position, 1).setOnComplete(() => {
                    m_Knife.transform.position = m_PushInit.position;
                    m_CanDrag = true;
                });
            }
        }

        private void Move(float length) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Plane plane = new Plane(m_TouchBoard.transform.forward, m_TouchBoard.transform.position);
            float distance;
            if (plane.Raycast(ray, out distance)) {
                Vector3 hitPoint = ray.GetPoint(distance);
                float x = Mathf.Clamp(hitPoint.x, m_Right.position.x, m_Left.position.x);
                Vector3 dir = m_Right.position - m_Left.position;
                Vector3 fixPoint = m_Left.position + (x - m_Left.position.x) / dir.x * dir;
                fixPoint.y += 0.013f;
                m_Knife.transform.position = fixPoint;
                if (length < 0) {
                    m_PushObj.transform.position = fixPoint;
                }
                else {
                    m_PushObj.transform.position = m_PushInit.position;
                    LeanTween.move(m_PushObj, fixPoint, 0.8f);
                }
            }
        }

    }
}
