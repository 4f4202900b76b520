/*
 * A drag button that spawns a cup prefab named from its index, so index 5 gives
 * "CupCake_PourItem_005". While the drag lasts, the cup follows the pointer on a fixed world
 * plane. On release, the cup goes into the cupcake slot under the pointer or is destroyed. A good
 * drop ends selection through the UI control; in every case the icon returns and the guide is
 * shown again. SetControl must run before a drag ends, because the end handler calls the control.
 */
using UnityEngine;
using ZenmeNia;
using UnityEngine.EventSystems;

namespace Game{
public class GameCupCakePourItemButton : TallenorScrollDragButton {
		[SerializeField]
		private GameObject m_Icon;
		[SerializeField]
		private int m_Index;


		private GameCupCakeItemUIControl m_UIControl;

		private GameObject m_CupCakePourItem;

		public void SetControl(GameCupCakeItemUIControl control){
			m_UIControl = control;
		}

		private float m_HitPointZ=-1.6f;
		private float m_LimitZ = 0.63f;


	protected override void OnStartDarg ()
	{
		base.OnStartDarg ();
		m_Icon.gameObject.SetActive (false);
			GameGenericSceneBase.Guide.HideFinger ();
		m_CupCakePourItem = TallenorLoad.Instantiate (string.Format ("CupCake_PourItem_{0:D3}", m_Index), null, TallenorLoad.TransStayOption.Non);

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Solves origin.z + t·direction.z = -1.6 so the cup sits on the plane z = -1.6; for origin
		// z -10 and direction z 0.5, t is 16.8.
		float t = (m_HitPointZ - ray.origin.z) / ray.direction.z;
		m_CupCakePourItem.transform.position = ray.GetPoint(t);         
		// Despite its name, m_LimitZ bounds height: a point at y 0.2 is raised to y 0.63.
		if (m_CupCakePourItem.transform.position.y < m_LimitZ) {
			m_CupCakePourItem.transform.position = new Vector3 (m_CupCakePourItem.transform.position.x, m_LimitZ, m_CupCakePourItem.transform.position.z);
		}
		m_CupCakePourItem.gameObject.SetActive (true);
			
	}

	protected override void OnCCDragMove (PointerEventData eventData)
	{
		base.OnCCDragMove (eventData);
		// No cup exists when the drag never started, so moves are ignored.
		if (m_CupCakePourItem == null) {
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		float t = (m_HitPointZ - ray.origin.z) / ray.direction.z;
		m_CupCakePourItem.transform.position = ray.GetPoint(t); 
		if (m_CupCakePourItem.transform.position.y < m_LimitZ) {
			m_CupCakePourItem.transform.position = new Vector3 (m_CupCakePourItem.transform.position.x, m_LimitZ, m_CupCakePourItem.transform.position.z);
		}

			
	}

	protected override void OnCCDragEnd (PointerEventData eventData)
	{
		base.OnCCDragEnd (eventData);
		if (m_CupCakePourItem == null) {
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		float t = (m_HitPointZ - ray.origin.z) / ray.direction.z;
		m_CupCakePourItem.transform.position = ray.GetPoint(t);         
		if (m_CupCakePourItem.transform.position.y < m_LimitZ) {
			m_CupCakePourItem.transform.position = new Vector3 (m_CupCakePourItem.transform.position.x, m_LimitZ, m_CupCakePourItem.transform.position.z);
		}

		RaycastHit tRayHit;
		// A cup dropped anywhere but on a cup slot is destroyed.
		Physics.Raycast(ray,out tRayHit,100);
		if (tRayHit.collider != null) {
			GameCupCakePourItem tCupCakePourItem = tRayHit.collider.gameObject.GetComponent<GameCupCakePourItem> ();
			if (tCupCakePourItem != null) {
				TallenorAudio.PlaySound(TallenorAudioID.Cake_CupPut, false);
				tCupCakePourItem.setCupCakePourItem (m_CupCakePourItem,m_Index);
				// Placing the cup counts as finishing the selection step.
				m_UIControl.EndSelectCupCake ();
			} else {
				Destroy (m_CupCakePourItem.gameObject);
			}
		} else {
			Destroy (m_CupCakePourItem.gameObject);
		}
		m_Icon.gameObject.SetActive (true);
		// Cleared so later drag events ignore the cup, which now belongs to a slot or is
		// destroyed.
		m_CupCakePourItem = null;
		m_UIControl.showGuide ();
	}


	}
}
