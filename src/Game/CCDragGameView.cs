/*
 * Connects an injected DragGestureSignal to a virtual OnDrag when GameView adds listeners and
 * disconnects it on removal; subclasses override OnDrag to react.
 */
using DarkTonic.MasterAudio;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game
{
	public class CCDragGameView : GameView
	{
		[Inject] public DragGestureSignal m_dragGestureSignal { get; set; }

		protected override void AddListeners()
		{
			base.AddListeners();
			m_dragGestureSignal.AddListener(OnDrag);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			m_dragGestureSignal.RemoveListener(OnDrag);
		}

		protected virtual void OnDrag(DragGesture pDragGesture)
		{

		}
	}
}
