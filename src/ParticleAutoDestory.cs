/*
 * Each frame, destroys the GameObject once its ParticleSystem is no longer alive.
 */
using UnityEngine;

public class ParticleAutoDestory : MonoBehaviour {

	void Update () {
		if (gameObject.GetComponent<ParticleSystem> () == null)
						return;
		if (!gameObject.GetComponent<ParticleSystem> ().IsAlive ()) {
			Destroy (gameObject);
				} 
	}
}
