/*
 * Places the button's topper on the cake once per drag in the default drag mode. During the drag,
 * the first move on which the cake control reports IsTouchTop places it and ends the drag at once.
 * If no such move comes, releasing the drag places it. m_Applied is cleared when a drag starts and
 * set by Apply, and it stops a second placement in the same drag. When UnlockInsteadOfDrag returns
 * true, no drag starts and nothing is placed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A topper button puts its topper on the cake when dragged onto the cake top or when the drag
	/// is released. Item 0 takes the topper off.
	/// </summary>
	public class GameCakeTopperButton : GameCakeItemButton
	{
		private GameCakeDecorationControl m_CakeControl;

		private Vector3 mOffset = new Vector3(-50f, 50f, 0f);

		public static GameCakeTopperButton CreateButton(Transform parent, CakeItemData _data)
		{
			GameCakeTopperButton button = TallenorLoad.Instantiate<GameCakeTopperButton>(_data.path, parent, TallenorLoad.TransStayOption.Non);
			button.InitInfo(_data);
			return button;
		}

		protected override void Awake()
		{
			base.Awake();
			m_CakeControl = GameObject.FindObjectOfType<GameCakeDecorationControl>();
		}

		protected override void OnStartDarg()
		{
			if (UnlockInsteadOfDrag())
			{
				return;
			}
			base.OnStartDarg();
			// Cleared only after the base start, so every new drag may place the topper once
			// again.
			m_Applied = false;
		}

		bool m_Applied;

		protected override void OnCCDragMove(PointerEventData eventData)
		{
			base.OnCCDragMove(eventData);
			// After a placement, the rest of this drag's moves only run the base move.
			if (CurMoveType != m_DefaultDragType || m_Applied) return;
			if (m_CakeControl.IsTouchTop(mOffset))
			{
				Apply();
				// Ends the drag through the base method directly, so this class's own release step
				// is skipped for this drag.
				base.OnCCDragEnd(eventData);
			}
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{
			// A release after a touch already placed the topper does not place it a second time.
			if (m_DefaultDragType == CurMoveType && !m_Applied)
			{
				Apply();
			}
			base.OnCCDragEnd(eventData);
		}

		void Apply()
		{
			// Set before the sound and placement.
			m_Applied = true;
			TallenorAudio.PlaySound(TallenorAudioID.Cake_Decorate_Top);
			m_CakeControl.SetTopper(m_ItemData.index);
		}
	}
}
