using UnityEngine;
using UnityEngine.EventSystems;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A pattern button is the piping tool: dragged over the cake it pipes its pattern in its
	/// colour (item group * 100 + colour); item 0 is the eraser, which takes the pattern off.
	/// A pattern is counted once, the first time it touches the cake.
	/// </summary>
	public class GameCakePattenButton : GameCakeItemButton
	{
		private GameCakeDecorationControl m_CakeControl;
		private CakePattenControl m_PattenControl;

		public static GameCakePattenButton CreateButton(Transform parent, CakeItemData _data)
		{
			GameCakePattenButton button = TallenorLoad.Instantiate<GameCakePattenButton>(_data.path, parent, TallenorLoad.TransStayOption.Non);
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
			m_PattenControl = m_CakeControl.m_RecipeObject.GetComponentInChildren<CakePattenControl>();
			bool erase = m_ItemData.index == 0;
			m_PattenControl.SetEraseEnable(erase);
			if (!erase)
			{
				m_PattenControl.SetPattenIndex(m_ItemData.index);
			}
			m_ResultChanged = false;
		}

		protected override void OnCCDragMove(PointerEventData eventData)
		{
			base.OnCCDragMove(eventData);
			if (CurMoveType != m_DefaultDragType || m_PattenControl == null) return;
			m_Icon.enabled = IsOutFrame();
			if (m_PattenControl.Paint(eventData.position) && !m_ResultChanged)
			{
				m_ResultChanged = true;
				if (m_ItemData.index != 0 && !bakeryCommonData.m_CakePattenCategory.Contains(m_ItemData.index))
				{
					SetUseItemCount();
				}
			}
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{
			if (m_PattenControl != null)
			{
				m_PattenControl.PaintEnd();
				m_PattenControl = null;
			}
			m_Icon.enabled = true;
			base.OnCCDragEnd(eventData);
		}
	}
}
