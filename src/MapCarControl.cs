/*
 * Drives one map car to the right at moveSpeed local units per second (a negative speed drives it
 * left) and spins both wheels. x wraps from past 4500 to -4500 and back, so the car loops across
 * the map.
 */
using UnityEngine;

public class MapCarControl : MonoBehaviour {

	public Transform firstWheelTrans;
	public Transform secondWheelTrans;
	private float moveSpeed = 1f;
	private float rotateSpeed = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition += Vector3.right * moveSpeed * Time.deltaTime;
		firstWheelTrans.Rotate (Vector3.forward * Time.deltaTime * rotateSpeed ,Space.World);
		secondWheelTrans.Rotate (Vector3.forward * Time.deltaTime * rotateSpeed ,Space.World);
		if (transform.localPosition.x > 4500) {
			Vector3 pPos = transform.localPosition;
			pPos.x = -4500;
			transform.localPosition = pPos;
		} else if (transform.localPosition.x < -4500) {
			Vector3 pPos = transform.localPosition;
			pPos.x = 4500;
			transform.localPosition = pPos;
		}
	}

	public void SetCarSpeed(float pSpeed, bool pIsUp){
		moveSpeed = pSpeed;
		// Wheel spin is -10 times the speed, so the wheels turn with the direction of travel. The
		// upper lane draws at order 6 and the lower lane at 7.
		rotateSpeed = -moveSpeed * 10;
		GetComponent<Canvas> ().sortingOrder = pIsUp ? 6 : 7;
	}
}
