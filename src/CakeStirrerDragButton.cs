/*
 * Turns a drag on a UI icon into moving a separate scene object under the pointer, then locks it
 * into place once it reaches a target area. On drag start the icon hides and the object appears.
 * Move projects the pointer onto a fixed-depth plane and places the object there. Releasing the
 * drag early restores the icon and hides the object. Once the object enters the target window,
 * m_Finished stops all further drag handling, onFinished gets the type, and the object tweens to
 * its end position. SetMoveGameobject must be called before the first drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game;

public class CakeStirrerDragButton:CCDragButton
{
	[SerializeField]CakeMakeType m_Type;
	public System.Action<CakeMakeType> onFinished=(CakeMakeType t)=>{};
	Image m_Icon;
	GameObject m_MoveObj;
	Vector3 m_EndPos;
	bool m_Finished;
	Vector3 m_EndPos_Manual=new Vector3(0,0.236F,0.03F);
	Vector3 m_EndPos_Electric=new Vector3(-0.0434F,0.2562214F,0.05558168F);
	public void SetMoveGameobject(GameObject obj)
	{
		m_MoveObj=obj;
	}
	protected override void Start ()
	{
		base.Start ();
		m_Icon=GetComponent<Image>();
		// Chooses the resting position once, from the serialized type; any non-Manual type gets
		// the electric position.
		if(m_Type==CakeMakeType.Manual)
		{
			m_EndPos=m_EndPos_Manual;
		}
		else
		{
			m_EndPos=m_EndPos_Electric;
		}
	}
	protected override void OnCCDragStart (PointerEventData eventData)
	{
		base.OnCCDragStart (eventData);
		m_Icon.enabled=false;
		Move();
		m_MoveObj.SetActive(true);
	}
	protected override void OnCCDragMove (PointerEventData eventData)
	{
		base.OnCCDragMove (eventData);
		if(m_Finished){return;}
		Move();
	}
	protected override void OnCCDragEnd (PointerEventData eventData)
	{
		base.OnCCDragEnd (eventData);
		if(m_Finished){return;}
		m_Icon.enabled=true;
		m_MoveObj.SetActive(false);
	}
	void Move()
	{
		var ray=Camera.main.ScreenPointToRay(Input.mousePosition);
		// Distance along the pointer ray to the plane at world z = -0.689; for example, origin z =
		// 0.311 with direction z = -1 gives d = 1.0.
		var d=(-0.689F-ray.origin.z)/(ray.direction.z);
		var pos=ray.GetPoint(d)+new Vector3(0,0.06F,0);
		if(m_Type==CakeMakeType.Manual){
			pos+=new Vector3(-0.04F,0,0);
		}
		m_MoveObj.transform.position=pos;
		var local=m_MoveObj.transform.localPosition;
		// Keeps the object from dropping below local y 0.32, so the target test below sees y
		// between 0.32 and 0.4.
		if(local.y<0.32F)
		{
			local.y=0.32F;

		}
		m_MoveObj.transform.localPosition=local;
		// Reaching this window happens at most once per drag, because m_Finished makes later move
		// and end events return early.
		if(local.x>-0.14F && local.x<0.06F && local.y<0.4F)
		{
			BackAnimation=false;
			m_Finished=true;
			StopDrag();
			onFinished(m_Type);
			LeanTween.moveLocal(m_MoveObj.gameObject,m_EndPos,0.3F).setOnComplete(()=>{});
		}
	}
}
