using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Hands the finger events of FingerGestures on to the game as DownEventSignal,
	/// DragGestureSignal and UpEventSignal, while the main controller's TouchEnable is on or
	/// ForceEnable is set.
	/// </summary>
	public class TallenorFingerControl : MonoBehaviour
	{
		/// <summary>
		/// Hands the events on even while the main controller's touches are off.
		/// </summary>
		public bool ForceEnable { get; set; }

		bool Enabled
		{
			get
			{
				return ForceEnable || (TallenorMainController.Instance != null && TallenorMainController.Instance.TouchEnable);
			}
		}

		void OnEnable()
		{
			FingerGestures.OnFingerDown += OnFingerDown;
			FingerGestures.OnDragGesture += OnDragGesture;
			FingerGestures.OnFingerUp += OnFingerUp;
		}

		void OnDisable()
		{
			FingerGestures.OnFingerDown -= OnFingerDown;
			FingerGestures.OnDragGesture -= OnDragGesture;
			FingerGestures.OnFingerUp -= OnFingerUp;
		}

		void OnFingerDown(FingerDownEvent e)
		{
			if (Enabled)
			{
				TallenorRoot.GetInstance<DownEventSignal>().Dispatch(e);
			}
		}

		void OnDragGesture(DragGesture gesture)
		{
			if (Enabled)
			{
				TallenorRoot.GetInstance<DragGestureSignal>().Dispatch(gesture);
			}
		}

		void OnFingerUp(FingerUpEvent e)
		{
			if (Enabled)
			{
				TallenorRoot.GetInstance<UpEventSignal>().Dispatch(e);
			}
		}
	}
}
