/*
 * Lets the player turn a crank by dragging. PlayInit subscribes to the drag signal and shows a
 * rotate guide. Each drag step aims m_RotateTrans away from the pointer's point on the crank's z
 * plane. When the move from the previous point to the new one turns one way, the guide advances a
 * frame and onRotate fires; this stops once PlayEnd sets m_Finished.
 */
using UnityEngine;
using TabTale;
using ZenmeNia;

namespace Game {
	public class GameJuiceManaualControl : GameView {

		private enum RotateType {
			Null,
			Clockwise,
			Anticlockwise
		}

		[SerializeField]
		private Transform m_RotateTrans;

		private Vector3 m_TowardPos;
		private Vector3 m_LastPos;

        private CakeGuide m_Guide;

        private bool m_Finished;


		/// <summary>
		/// Starts as an empty delegate so it can be called without a null check.
		/// </summary>
		public System.Action onRotate = ()=>{};

		[Inject] 
		public DragGestureSignal m_dragGestureSignal {get;set;}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			m_dragGestureSignal.RemoveListener(OnDrag);
		}

		private static System.Action fcw;

		public void PlayInit() {
			m_dragGestureSignal.AddListener (OnDrag);

			m_Guide = CakeGuide.Create();
			m_Guide.ShowRotateGuide (CCTool.GetSceneToUIWorldPos(m_RotateTrans.transform.position));
		}

		public void PlayEnd() {
			m_Finished = true;
			m_Guide.Stop ();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			Destroy (m_Guide.gameObject);
		}

		protected virtual void OnDrag(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
			// Setting the aim point at drag start makes the first update compare against it.
			case ContinuousGesturePhase.Started:
				Rotate();
				m_Guide.SetDragPress (true);
				m_Guide.SetLoopEnable (false);
				break;
				
			case ContinuousGesturePhase.Updated:
				if (pDragGesture.DeltaMove.sqrMagnitude > 0f) {
					// The previous aim point is saved before Rotate overwrites it, so the turn
					// direction can be measured.
					m_LastPos = m_TowardPos;
					Rotate();

                    // After finishing, the crank still follows the pointer but no progress is
                    // counted.
                    if (m_Finished) break;

					if (GetRotateType(m_LastPos, m_TowardPos) == RotateType.Clockwise) {
                        m_Guide.AddGuideFrame();
						onRotate();
					}
				}
				break;
				
			case ContinuousGesturePhase.Ended:
				m_Guide.SetDragPress (false);
				m_Guide.SetLoopEnable (true);
				break;
			}
		}
			
		private void Rotate(){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			float t = (m_RotateTrans.position.z - ray.origin.z) / ray.direction.z;
			m_TowardPos = ray.GetPoint(t); 
			// Forward points from the pointer toward the pivot, so the crank faces away from the
			// touch.
			m_RotateTrans.rotation = Quaternion.LookRotation (m_RotateTrans.position - m_TowardPos, m_RotateTrans.up);		
		}
			
		private RotateType GetRotateType(Vector3 last, Vector3 cur){
			var a = last - m_RotateTrans.position;
			var b = cur - m_RotateTrans.position;

			// For a = (1,0,0) and b = (0,1,0) the cross product is (0,0,1), giving Clockwise; a
			// zero z, meaning no turn, counts as Anticlockwise.
			var sign = Vector3.Cross (a, b);

			if (sign.z > 0) {
				return RotateType.Clockwise;
			}

			return RotateType.Anticlockwise;
		}
	}
}
