/*
 * Lets the player drag a 3D decoration from a UI button onto the cake. If the item is not
 * purchased, drag start hands off to the state control's Work and ends the drag at once. Otherwise
 * it creates a decoration model, picked by the current recipe's frosting type and the item index,
 * and gives it a collider. Each drag move shows either the icon or the model, depending on whether
 * the pointer is out of the frame. It snaps the model to the cake raycast hit, or floats it near
 * the cursor when nothing is hit. The Added flag carries the placement result from the last move
 * into drag end, which keeps and counts a placed model and destroys an unplaced one.
 */
using UnityEngine;
using ZenmeNia;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
	public class GameCakeDecoration3DButton : GameCakeItemButton
	{
		/// <summary>
		/// Looked up in Awake with FindObjectOfType; drag moves and drag end use it without a null
		/// check.
		/// </summary>
		GameCakeDecorationControl m_CakeControl;
		public static GameCakeDecoration3DButton CreateButton(Transform parent, CakeItemData _data)
		{
			var button = TallenorLoad.Instantiate<GameCakeDecoration3DButton>("cake_category/cakedecoration_button_decoration3d", parent);
			button.InitInfo(_data);
			return button;
		}
		protected override void Awake ()
		{
			base.Awake();
			m_CakeControl = FindObjectOfType<GameCakeDecorationControl>();
		}
		GameObject m_MoveObject;
		bool Added;
		CakeDecorationCollider m_Collider;
		protected override void OnStartDarg ()
		{
			// When the item is not purchased, Work runs the unlock or purchase flow. The
			// OnCCDragEnd(null) call then finds m_MoveObject null, so it destroys nothing.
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
			GameRecipeItemData recipeItem = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
			m_MoveObject = TallenorLoad.Instantiate(bakeryCommonData.GetDecorationName(recipeItem.m_CakeFrostingType, m_ItemData.index));
			m_MoveObject.transform.localScale = Vector3.one * 0.6f;
			Added = false;
			var meshRenderer = m_MoveObject.GetComponentInChildren<MeshRenderer>();
			// The collider goes on the first MeshRenderer found under the model and is tagged with
			// the item index.
			m_Collider = meshRenderer.gameObject.AddComponent<CakeDecorationCollider>();
			m_Collider.m_Index = m_ItemData.index;
			m_Collider.SetMoveTarget(m_MoveObject);
		}
		protected override void OnCCDragMove (PointerEventData eventData)
		{
			base.OnCCDragMove (eventData);
			// Only the default drag type moves the model; other drag types stop after the base
			// handling.
			if (CurMoveType != m_DefaultDragType) {
				return;
			}


			if (IsOutFrame ()) {
				m_Icon.enabled = true;
				if (m_MoveObject != null) {
					m_MoveObject.SetActive(false);
				}
			} else {
				m_Icon.enabled = false;
				if (m_MoveObject != null) {
					m_MoveObject.SetActive(true);
				}
			}

			if(m_MoveObject == null)
				return;
	
			var hit = m_CakeControl.Cake3DContorl.GetRaycastHit();
			// With no cake hit, the model floats beside the cursor and is marked not placed, so
			// releasing here destroys it.
			if(hit.collider == null)
			{
				SetDisablState();
				Added = false;
				return;
			}
			m_MoveObject.transform.position = hit.point;
			Vector3 normal = hit.normal;
			// The up hint points from the hit point toward the hit object's origin, with y forced
			// to 3. OrthoNormalize makes it perpendicular to the surface normal, so LookRotation
			// faces the model along the normal.
			Vector3 tangent = hit.transform.position - hit.point;
			tangent.y = 3;
			Vector3.OrthoNormalize(ref normal, ref tangent);
			
			m_MoveObject.transform.rotation = Quaternion.LookRotation(normal,tangent);
			m_MoveObject.transform.Rotate(new Vector3(-90,0,0));
			// Parenting to the cake piece or the hit object keeps the placed model attached to
			// what it sits on.
			if(m_CakeControl.Cake3DContorl.IsTouchPiece())
			{
				m_MoveObject.transform.parent = m_CakeControl.CakePiect.transform;
			}else
			{
				m_MoveObject.transform.parent = hit.collider.gameObject.transform;
			}
			Added = true;
		}
		protected override void OnCCDragEnd (PointerEventData eventData)
		{
			base.OnCCDragEnd (eventData);
			// A model that was never placed on the cake is discarded.
			if(!Added && m_MoveObject != null)
			{
				Object.Destroy(m_MoveObject);
			}
			
			if(Added)
			{
				// A placed model stays in the scene, the cake's count goes up, and the item use
				// count is updated.
				TallenorAudio.PlaySound(TallenorAudioID.Cake_Decorate_Ribbon);
				m_CakeControl.Cake3DContorl.AddCount();
				m_Collider.SetEnable(false);
				SetUseItemCount();
				Added = false;
			}
			// Releasing the reference means the next drag cannot move or destroy this placed
			// model.
			m_MoveObject = null;
		}
		void SetDisablState()
		{
			// The model sits 30 pixels left of and 40 pixels above the pointer, at 1.6 units in
			// front of the main camera, turned 90 degrees about X and unparented.
			Vector3 lastPos = Input.mousePosition + new Vector3(-30,40, 0);
			lastPos.z = 1.6f;
			m_MoveObject.transform.position = Camera.main.ScreenToWorldPoint(lastPos);
			m_MoveObject.transform.localEulerAngles = Vector3.left * 90;
			m_MoveObject.transform.parent = null;
			Added = false;
		}
		void SetDisablStateRepeat()
		{
			Vector3 lastPos = Input.mousePosition + new Vector3(-30, 40, 0);
			lastPos.z = 1.6f;
			m_MoveObject.transform.position = Camera.main.ScreenToWorldPoint(lastPos);
			m_MoveObject.transform.localEulerAngles = Vector3.left * 90;
			m_MoveObject.transform.parent = null;
			Added = false;
		}
	}
}
