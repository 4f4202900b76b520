using UnityEngine;
using UnityEngine.EventSystems;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A ribbon button ties its ribbon round the cake layer it is dropped on, replacing that
	/// layer's ribbon; item 0 takes the layer's ribbon off. Dropped off the cake it does nothing.
	/// </summary>
	public class GameCakeRibbonButton : GameCakeItemButton
	{
		private GameCakeDecorationControl m_CakeControl;

		public static GameCakeRibbonButton CreateButton(Transform parent, CakeItemData _data)
		{
			GameCakeRibbonButton button = TallenorLoad.Instantiate<GameCakeRibbonButton>(_data.path, parent, TallenorLoad.TransStayOption.Non);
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
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{
			if (m_DefaultDragType == CurMoveType && m_CakeControl.RibbonControl != null)
			{
				int layer = m_CakeControl.RibbonControl.GetTouchLayer(Vector3.zero);
				if (layer != -1)
				{
					m_CakeControl.RibbonControl.AddRibbon(layer, m_ItemData.index);
				}
			}
			base.OnCCDragEnd(eventData);
		}
	}
}
