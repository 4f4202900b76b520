/*
 * Lets the player paint frosting onto the cake by dragging a button. If the item is not purchased,
 * drag start hands off to Work and ends the drag. Otherwise it picks the frosting texture and a
 * random brush, then poses the icon like a hand. On each move, the screen point under m_DrawTran
 * is raycast against CakeColorControl colliders. A hit sends the color signal with the item index,
 * layer number and texture coordinate. A miss sends the end signal and stops the stroke sound.
 * Drag end restores the icon and stops painting and audio.
 */
using UnityEngine;
using ZenmeNia;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class GameCakeFrostingButton : GameCakeItemButton
	{
		[Inject]
		public CakeColorSingal m_ColorSignal {set;get;}
		[Inject]
		public CakeColorEndSingal m_ColorEndSignal {set;get;}
		/// <summary>
		/// The icon's resting position, captured in Awake and restored on drag end.
		/// </summary>
		Vector3 m_IconPos;
		GameCakeDecorationControl m_CakeControl;
		bool isUse;
		public static GameCakeFrostingButton CreateButton(Transform parent, CakeItemData _data)
		{
			var button = TallenorLoad.Instantiate<GameCakeFrostingButton>("cake_category/cakedecoration_button_frosting", parent);
			button.InitInfo(_data);
			return button;
		}
		protected override void Awake ()
		{
			base.Awake();
			m_CakeControl = FindObjectOfType<GameCakeDecorationControl>();	
			m_IconPos = m_Icon.transform.localPosition;
		}

		/// <summary>
		/// The icon copies this pose while dragging; m_DrawTran below is the tip whose screen point
		/// is painted.
		/// </summary>
		[SerializeField]
		Transform m_HandTran;
		[SerializeField]
		Transform m_DrawTran;
		
		protected override void OnStartDarg ()
		{
			if(m_StateControl != null)
			{
				if(!m_StateControl.IsPurchased)
				{
					m_StateControl.Work();
					OnCCDragEnd(null);
					return;
				}
			}
			
			base.OnStartDarg();
			m_CakeControl.SetFrostingTexture (m_ItemData.index);
			m_CakeControl.RandomFrostingBrush();
			m_Icon.transform.localPosition = m_HandTran.localPosition;
			m_Icon.transform.localEulerAngles = m_HandTran.localEulerAngles;
			// Resets the stroke flags so the first hit of this drag starts the sound.
			m_InDraw = false;
			m_ResultChanged = false;
		}

		protected override void OnCCDragMove (PointerEventData eventData)
		{
			base.OnCCDragMove (eventData);
			if (CurMoveType != m_DefaultDragType) {
				return;
			}

			var screenPos = CCTool.GetUIToScreenPos(m_DrawTran.position);
			var rayList = CCCollider.GetHitList<CakeColorControl>(screenPos);
			// No collider under the tip ends the current stroke, but the drag continues.
			if(rayList.Count == 0)
			{
				m_ColorEndSignal.Dispatch();
				if(m_InDraw)
				{
					TallenorAudio.StopOnTarget(gameObject);
					m_InDraw = false;
				}
				return;
			}
			// Only the first hit in the list is painted.
			var hit = rayList[0];
			var colorControl = rayList[0].collider.GetComponent<CakeColorControl>();
			m_ColorSignal.Dispatch(m_ItemData.index, colorControl.LayerNumber, hit.textureCoord);	
			m_ResultChanged = true;
			if(!m_InDraw)
			{
				m_InDraw = true;
				TallenorAudio.PlayOnTarget(gameObject, TallenorAudioID.Cake_Frosting, true);
				// The use count is charged once per stroke, on its first hit, unless the index is
				// in m_CakeFrostingCategory.
				if(!bakeryCommonData.m_CakeFrostingCategory.Contains(m_ItemData.index))
				{
					SetUseItemCount();
				}	
			}
		}
		protected override void OnCCDragEnd (PointerEventData eventData)
		{
			base.OnCCDragEnd (eventData);
			m_ColorEndSignal.Dispatch();
			m_Icon.transform.localPosition = m_IconPos;
			m_Icon.transform.localEulerAngles = Vector3.zero;
			TallenorAudio.StopOnTarget(gameObject);
		}
	}
}
