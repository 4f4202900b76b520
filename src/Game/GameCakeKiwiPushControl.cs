/*
 * Runs a step where the player pushes cut kiwi pieces off a board with a knife. Init freezes the
 * pieces, tweens the camera and board into place, brings in the pusher and knife, and then
 * unfreezes the pieces. Once the knife arrives it starts the completion check and a looping drag
 * guide. Each leftward drag update calls Move, which sweeps the knife and pusher to m_Left and
 * blocks further strokes until the sweep ends. The step finishes when every piece's centre is at
 * or below m_FinishTrans.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using ZenmeNia;

namespace Game
{
	public class GameCakeKiwiPushControl : GameView
	{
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
		private Transform m_PushInit;
		[SerializeField]
		private Transform m_PushReady;

		[SerializeField]
		private Transform m_PushGuideTrans;

		[SerializeField]
		private GameCakeCutBowlControl m_Bowl;

		private Collider m_BoardCollider;

		private CakeGuide m_Guide;

		public System.Action onFinished = ()=>{};

		private List<ShatterTool> m_ShtterList;
		/// <summary>
		/// Cleared while a push stroke is running and set again when it ends; OnDrag drops
		/// everything but the release until then.
		/// </summary>
		private bool m_CanDrag = true;
		[SerializeField]
		private GameObject m_ChoppingBoard;

		/// <summary>
		/// Set true throughout Init's tweens so that OnDrag ignores input until the knife has
		/// reached its start position.
		/// </summary>
		private bool m_InInited = false;

		public void Init()
		{
			this.m_InInited = true;
			this.m_BoardCollider = this.m_TouchBoard.GetComponent<Collider> ();
			Camera camera = Camera.main;
			this.m_ShtterList = new List<ShatterTool> (GetComponentsInChildren<ShatterTool> ());
			foreach (ShatterTool tool in this.m_ShtterList) {
				// Freezing keeps the pieces still while the board is tilted and moved. They are
				// released once the board is in place.
				tool.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			}

			this.m_Bowl.Play ();
			CCAction.Move (camera.gameObject, new Vector3 (-1.577f, 1.16f, -1.261f), 0.5f);
			CCAction.RotateTo (camera.gameObject, new Vector3 (43.56f, 180f, 0f), 0.5f);
			CCAction.RotateTo (this.m_Board, new Vector3 (0f, 0f, -23.479f), 0.5f);
			LeanTween.moveLocal(this.m_Board, new Vector3(0f, 0.135f, 0.016f), 0.5f).setOnComplete(()=>{
				LeanTween.moveLocalX(camera.gameObject, -1.509f, 0.3f);
				LeanTween.moveLocalX(this.m_Board, 0.073f, 0.3f).setOnComplete(()=>{
					this.m_PushObj.SetActive(true);

					this.m_Knife.transform.position = this.m_PushReady.position;
					this.m_Knife.gameObject.SetActive(true);
					// The completion check and the guide start only after the knife arrives, and
					// this also clears m_InInited.
					LeanTween.move(this.m_Knife.gameObject, this.m_PushInit.position, 0.5f).setOnComplete(()=>{
						this.m_InInited = false;
						StartCoroutine(this.UpdateChecke());
						this.InitGuide();
					});

					this.m_ShtterList = new List<ShatterTool> (GetComponentsInChildren<ShatterTool> ());
					foreach (ShatterTool tool in this.m_ShtterList) {
						tool.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
					}
				});
			});
		}

		public void reset(){
			// Slides the chopping board to local x -0.5 over 0.5 seconds.
			LeanTween.moveLocalX (m_ChoppingBoard, -0.5f, 0.5f);
		}

		private void InitGuide()
		{
			this.m_Guide = CakeGuide.Create ();
			// The guide starts at the guide transform and points from m_Right to m_Left, all
			// converted to UI positions. It loops until a drag presses on the board.
			this.m_Guide.ShowDragGuide (CCTool.GetSceneToUIWorldPos (this.m_PushGuideTrans.position),
				CCTool.GetSceneToUIWorldPos (this.m_Right.position),
				CCTool.GetSceneToUIWorldPos (this.m_Left.position));
			this.m_Guide.SetLoopEnable (true);
		}

		private IEnumerator UpdateChecke()
		{
			this.m_ShtterList = new List<ShatterTool> (GetComponentsInChildren<ShatterTool> ());

			while (true) {
				bool allFinished = true;
				foreach (ShatterTool tool in this.m_ShtterList) {
					// A piece counts as done when its renderer's bounds centre is no higher than
					// m_FinishTrans. The first piece still above it cuts the scan short, and the
					// check repeats at the end of the next frame.
					if (tool.GetComponent<MeshRenderer> ().bounds.center.y > this.m_FinishTrans.position.y) {
						allFinished = false;
						break;
					}
				}

				if (allFinished) {
					this.m_Knife.gameObject.SetActive(false);
					Destroy(this.m_Guide.gameObject);
					this.onFinished ();
					yield break;
				}

				yield return new WaitForEndOfFrame();
			}
		}

		private bool m_InDrag = false;
		public void OnDrag(DragGesture pDragGesture){
			if (m_InInited)
				return;
			
			// A release during a push stroke still resets the guide and the sound.
			if (!this.m_CanDrag && pDragGesture.Phase != ContinuousGesturePhase.Ended)
				return;
			
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				// A drag counts only if it starts over the board collider. The hit test uses the
				// mouse position, not the gesture's position.
				this.m_InDrag = CCCollider.GetHitEnable(this.m_BoardCollider, Input.mousePosition);
				if (this.m_InDrag) {
					this.move_x = pDragGesture.Position.x;
					this.m_Guide.SetDragPress (true);
					this.m_Guide.SetLoopEnable (false);
					this.PlaySound ();
				}


				break;

			case ContinuousGesturePhase.Updated:
				if(!this.m_InDrag)
					break;
				this.m_Guide.AddGuideFrame ();
				if (pDragGesture.DeltaMove.sqrMagnitude == 0f) {
					StopSound ();
					return;
				}
				// Only leftward motion pushes. If the last recorded x is 400, an update at 380
				// pushes and records 380, while an update at 410 stops the sound and leaves 400 as
				// the reference.
				if (pDragGesture.Position.x > this.move_x) {
					StopSound ();
					return;
				} 		
				
				PlaySound ();
				float length = (pDragGesture.Position - pDragGesture.StartPosition).magnitude;
				Debug.LogError ("length is : " + length);
				// Move clears m_CanDrag, so later updates are dropped until its sweep completes.
				this.Move ();
				this.move_x = pDragGesture.Position.x;
				break;

			case ContinuousGesturePhase.Ended:
				this.StopSound ();
				this.m_Guide.SetDragPress (false);
				this.m_Guide.SetLoopEnable (true);
				// Releasing returns the knife to its start, even if the drag never hit the board; a
				// push stroke still running returns it when it ends.
				if (this.m_CanDrag)
					m_Knife.transform.position = m_PushInit.position;
				if(!this.m_InDrag)
					break;
				break;
			}
		}

		float move_length;
		float move_x;
		private bool inPlaySound = false;

		/// <summary>
		/// Only sets the flag. The friction sound itself is started in Move.
		/// </summary>
		private void PlaySound()
		{
			if (this.inPlaySound)
				return;
			this.inPlaySound = true;
		}

		private void StopSound()
		{
			ZenmeNia.TallenorAudio.StopOnTarget (this.gameObject);
			this.inPlaySound = false;
		}

		void Move()
		{
			this.m_CanDrag = false;
			ZenmeNia.TallenorAudio.PlaySound (TallenorAudioID.Friction_001, false);

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Plane plane =  new Plane(m_TouchBoard.transform.forward, m_TouchBoard.transform.position);
			float distance;
			// The sweep runs only when the pointer ray meets the board's plane. The pusher is
			// first reset to m_PushInit; then both it and the knife tween to m_Left over 1 second.
			// When the sweep completes, the knife returns to start and dragging is allowed again.
			if(plane.Raycast(ray, out distance))
			{
				Vector3 pos = ray.GetPoint(distance);
				float x  = Mathf.Clamp(pos.x, m_Right.position.x, m_Left.position.x);

				Vector3 offset = m_Right.position - m_Left.position;
				Vector3 fixPoint = m_Left.position + (x - m_Left.position.x) / offset.x * offset;
				fixPoint.y += 0.013f;

				this.m_PushObj.transform.position = m_PushInit.position;
				LeanTween.move (m_Knife, m_Left.position, 1f);
				LeanTween.move (m_PushObj, m_Left.position, 1f).setOnComplete(()=>{
					m_Knife.transform.position = m_PushInit.position;
					this.m_CanDrag = true;
				});
			}
		}

		void Move(float length)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Plane plane =  new Plane(m_TouchBoard.transform.forward, m_TouchBoard.transform.position);
			float distance;
			if(plane.Raycast(ray, out distance))
			{
				Vector3 pos = ray.GetPoint(distance);
				// The clamp uses m_Right.x as the lower bound and m_Left.x as the upper bound.
				float x  = Mathf.Clamp(pos.x, m_Right.position.x, m_Left.position.x);

				Vector3 offset = m_Right.position - m_Left.position;
				// Maps x to the same fraction along the segment from m_Left to m_Right. With
				// m_Left.x 0, m_Right.x -0.2 and x -0.05, the point is a quarter of the way from
				// m_Left, then raised 0.013.
				Vector3 fixPoint = m_Left.position + (x - m_Left.position.x) / offset.x * offset;
				fixPoint.y += 0.013f;

				m_Knife.transform.position = fixPoint;
				// A negative length places the pusher directly. Otherwise it tweens from
				// m_PushInit to the point over 0.8 seconds.
				if (length < 0f) {
					m_PushObj.transform.position = fixPoint;
				} else {
					this.m_PushObj.transform.position = m_PushInit.position;
					LeanTween.move (m_PushObj, fixPoint, 0.8f);
				}
			}
		}
	}
}
