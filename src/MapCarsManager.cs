/*
 * Fills two road lanes with looping cars once at start, 7 on the upper lane and 6 on the lower.
 * The lanes drive in opposite directions, and each lane uses one random speed from 250 to 349.
 */
using UnityEngine;

public class MapCarsManager : MonoBehaviour {

	public GameObject[] allCarPrefabs;
	public Transform carUpParent;
	public Transform carDownParent;

	private float timeCount = 0;

	// Use this for initialization
	void Start () {
		// A random sign sets which way the upper lane drives; each car's x scale flips with that
		// sign, and its speed is set to the opposite sign.
		int pDir = Random.value > 0.5f ? 1 : -1;
		Vector3 startPos = new Vector3 (Random.Range (-4400, -4300), 0, 0);
		float pSpeed = Random.Range (250, 350);

		for ( int i = 0; i < 7; ++i) {
			GameObject pInstantCar = Object.Instantiate (allCarPrefabs[Random.Range(0, allCarPrefabs.Length)]);
			pInstantCar.transform.SetParent (carUpParent);
			// Each car is placed 1000 to 1380 units right of the one before, starting from x -4400
			// to -4301. Seven cars can pass 4500, where MapCarControl wraps them.
			pInstantCar.transform.localPosition = startPos + Vector3.right * Random.Range (1000f, 1380f);
			pInstantCar.transform.localScale = new Vector3 (pDir, 1, 1) * 0.7f;
			startPos = pInstantCar.transform.localPosition;
			MapCarControl carControl = pInstantCar.GetComponent<MapCarControl> ();
			carControl.SetCarSpeed (-pDir * pSpeed, true);
		}

		startPos = new Vector3 (Random.Range (-4400, -4300), 0, 0);
		pSpeed = Random.Range (250, 350);
		for ( int i = 0; i < 6; ++i) {
			GameObject pInstantCar = Object.Instantiate (allCarPrefabs[Random.Range(0, allCarPrefabs.Length)]);
			pInstantCar.transform.SetParent (carDownParent);
			pInstantCar.transform.localPosition = startPos + Vector3.right * Random.Range (1000f, 1600f);
			pInstantCar.transform.localScale = new Vector3 (-pDir, 1, 1) * 0.7f;
			startPos = pInstantCar.transform.localPosition;
			MapCarControl carControl = pInstantCar.GetComponent<MapCarControl> ();
			// The lower lane passes false, so its cars get sorting order 7 and the upper lane's 6.
			carControl.SetCarSpeed (pDir * pSpeed, false);
		}
	}
}
