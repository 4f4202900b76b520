using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZenmeNia
{
	/// <summary>
	/// An item button in a scrolling strip. A drag along the strip scrolls it; a drag the other way
	/// (m_DefaultDragType) pulls the button out of the strip: the button follows the finger, and when
	/// the drag ends it glides back to its place. Subclasses hear OnStartDarg, OnCCDragMove,
	/// OnCCDragEnd and OnMoveBackFinish. While the button is out, the scene's touches are off.
	/// </summary>
	public class TallenorScrollDragButton : GameView, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Speed, in UI world units a second, at which the button glides back.
		/// </summary>
		const float MoveBackSpeed = 30f;

		/// <summary>
		/// The drag direction that pulls the item out; Both pulls it out whatever the direction.
		/// </summary>
		[SerializeField]
		protected DragMoveType m_DefaultDragType = DragMoveType.Vertical;
		/// <summary>
		/// The strip; the parent ScrollRect when not set.
		/// </summary>
		[SerializeField]
		protected ScrollRect m_ScrollRect;

		/// <summary>
		/// The direction of the running drag; None when no drag runs.
		/// </summary>
		protected DragMoveType CurMoveType { get; private set; } = DragMoveType.None;

		bool InDrag;
		bool InMoveBack;
		bool m_InScroll;
		Vector3 m_StartPos;
		Vector3 m_StartLocalPos;

		protected override void Awake()
		{
			base.Awake();
			if (m_ScrollRect == null)
			{
				m_ScrollRect = GetComponentInParent<ScrollRect>();
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (InDrag || InMoveBack || m_InScroll)
			{
				return;
			}
			Vector2 move = eventData.position - eventData.pressPosition;
			DragMoveType moveType = Mathf.Abs(move.x) > Mathf.Abs(move.y) ? DragMoveType.Horizontal : DragMoveType.Vertical;
			if (m_DefaultDragType == DragMoveType.Both)
			{
				moveType = DragMoveType.Both;
			}
			CurMoveType = moveType;
			if (moveType == m_DefaultDragType)
			{
				InDrag = true;
				m_StartPos = transform.position;
				m_StartLocalPos = transform.localPosition;
				TallenorMainController.Instance.TouchEnable = false;
				OnStartDarg();
			}
			else if (m_ScrollRect != null)
			{
				m_InScroll = true;
				m_ScrollRect.OnBeginDrag(eventData);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (InDrag)
			{
				OnCCDragMove(eventData);
			}
			else if (m_InScroll)
			{
				m_ScrollRect.OnDrag(eventData);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (InDrag)
			{
				OnCCDragEnd(eventData);
			}
			else if (m_InScroll)
			{
				m_InScroll = false;
				CurMoveType = DragMoveType.None;
				m_ScrollRect.OnEndDrag(eventData);
			}
		}

		/// <summary>
		/// The item is pulled out of the strip.
		/// </summary>
		protected virtual void OnStartDarg()
		{
		}

		/// <summary>
		/// The button follows the finger.
		/// </summary>
		protected virtual void OnCCDragMove(PointerEventData eventData)
		{
			if (!InDrag)
			{
				return;
			}
			transform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
		}

		/// <summary>
		/// Ends the drag and sends the button back; a second call (an early end, then the real one)
		/// does nothing. The event data may be null.
		/// </summary>
		protected virtual void OnCCDragEnd(PointerEventData eventData)
		{
			if (!InDrag)
			{
				return;
			}
			InDrag = false;
			StartCoroutine(MoveBack());
		}

		IEnumerator MoveBack()
		{
			InMoveBack = true;
			float time = Vector3.Distance(transform.position, m_StartPos) / MoveBackSpeed;
			if (time > 0f)
			{
				CCAction.MoveLocal(gameObject, m_StartLocalPos, time, LeanTweenType.linear);
				yield return new WaitForSeconds(time);
			}
			transform.localPosition = m_StartLocalPos;
			InMoveBack = false;
			CurMoveType = DragMoveType.None;
			TallenorMainController.Instance.TouchEnable = true;
			OnMoveBackFinish();
		}

		/// <summary>
		/// The button is back in its place.
		/// </summary>
		protected virtual void OnMoveBackFinish()
		{
		}

		/// <summary>
		/// Whether the button is still over the strip's frame (the list around the items): there
		/// the dragged item shows as its icon, and past it as the thing it puts on the food.
		/// </summary>
		protected bool IsOutFrame()
		{
			if (m_ScrollRect == null)
			{
				return false;
			}
			RectTransform frame = m_ScrollRect.viewport != null ? m_ScrollRect.viewport : (RectTransform)m_ScrollRect.transform;
			Vector3[] corners = new Vector3[4];
			frame.GetWorldCorners(corners);
			Vector3 pos = transform.position;
			return pos.x >= corners[0].x && pos.x <= corners[2].x && pos.y >= corners[0].y && pos.y <= corners[2].y;
		}
	}
}
