/*
 * Gives a decoration a convex mesh collider and a frozen rigidbody, and while it is dragged moves
 * a separate pointer object onto the cake surface under the cursor. If the raycast misses the
 * cake, the object instead floats just beside the cursor. OnDrag calls move on each drag event.
 * OnDragEnd destroys the pointer object and returns its item count when the last move missed.
 * SetMoveTarget has to be called before dragging, because move positions that object.
 */
using UnityEngine;
using Game;

public class CakeDecorationCollider : MonoBehaviour {

	private MeshCollider m_MeshCollider;		// 物件MeshCollider
	private Rigidbody m_Rigidbody;
	private GameObject m_MoveObject;			// 指標物件
	private GameCakeDecorationControl m_CakeDecorationControl;
	public int m_Index;			// 裝飾的編號
	private bool m_Enableput = true;
	private bool Added = true;

	private GameCakeDecorationControl m_CakeControl;		

	public void SetMoveTarget(GameObject moveObject){
		m_MoveObject = moveObject;
	}

	// Use this for initialization
	void Start () {
		m_MeshCollider = gameObject.AddComponent<MeshCollider> ();
		// Convex is needed because this mesh collider sits on a non-kinematic rigidbody and can
		// later be switched to a trigger.
		m_MeshCollider.convex = true;
		m_Rigidbody = gameObject.AddComponent<Rigidbody>();
		m_Rigidbody.useGravity = false;
		m_Rigidbody.isKinematic = false;
		// FreezeAll stops physics from moving or turning the body while it stays non-kinematic, so
		// it can still collide without drifting.
		m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		m_CakeDecorationControl = FindObjectOfType<GameCakeDecorationControl> ();
	}

	/// <summary>
	/// True gives a solid collider on a dynamic body; false gives a kinematic trigger. The collider
	/// and rigidbody are created in Start, so this must not run before Start.
	/// </summary>
	public void SetEnable(bool enable){
		m_MeshCollider.isTrigger = !enable;
		m_Rigidbody.isKinematic = !enable;
	}

	public bool EnablePut{
		get{ return m_Enableput;}
	}

	public bool IsAdd{
		get{return Added;}
	}

	public void OnDrag(){
		move();
	}

	public void OnDragEnd(){
		// Added is false only after a move whose raycast missed the cake, so a drop off the cake
		// returns the item count and removes the pointer object.
		if ( Added == false && m_MoveObject != null){
			m_CakeDecorationControl.ResetItemCount (m_Index);
			Destroy(m_MoveObject);
		}
	}

	public void move(){
		// The control is looked up on the first move and cached for later calls.
		if ( m_CakeControl == null){
			m_CakeControl= FindObjectOfType<GameCakeDecorationControl>();
		}

		RaycastHit hitinfo = m_CakeControl.Cake3DContorl.GetRaycastHit ();
		if (hitinfo.collider == null ) {
			SetDisablState ();

			return;
		}

		m_MoveObject.transform.position = hitinfo.point;
		Vector3 normal = hitinfo.normal;
		// Up points from the hit point toward the hit object's origin, with y forced to 3 so it
		// leans upward. OrthoNormalize then makes it perpendicular to the normal before
		// LookRotation faces the normal.
		Vector3 up = hitinfo.transform.position - hitinfo.point;
		up.y = 3f;
		Vector3.OrthoNormalize (ref normal, ref up);
		m_MoveObject.transform.rotation = Quaternion.LookRotation (normal, up);
		m_MoveObject.transform.Rotate (new Vector3(-90f,0f,0f));


		// On a cake piece the object is parented to that piece so it moves with it; otherwise it
		// is parented to whatever collider was hit.
		if (m_CakeControl.Cake3DContorl.IsTouchPiece ()) {
			m_MoveObject.transform.parent = m_CakeControl.CakePiect.transform;
		} else {
			m_MoveObject.transform.parent = hitinfo.collider.gameObject.transform;
		}

		Added = true;
		
	}


	void SetDisablState(){
		// The screen point is shifted 30 pixels left and 40 up, and z 1.6 places it 1.6 units in
		// front of the main camera.
		Vector3 source_pos = Input.mousePosition + new Vector3 (-30f, 40f, 0f);
		source_pos.z =1.6f;
		m_MoveObject.transform.position =  Camera.main.ScreenToWorldPoint (source_pos);
		Added = false;
	}


	/// <summary>
	/// Returns null when the touch hits nothing, or when the hit object has no
	/// CakeDecorationCollider.
	/// </summary>
	public static CakeDecorationCollider GetTouchDecoration(){
		RaycastHit hit = CCCollider.GetTouchHit ();
		if (hit.collider == null) {
			return null ;
		}

		return hit.collider.gameObject.GetComponent<CakeDecorationCollider> ();
	}
		

}
