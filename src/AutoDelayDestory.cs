/*
 * Destroys its own GameObject after delayTime seconds, using a LeanTween scale to the unchanged
 * current scale as the timer.
 */
using UnityEngine;

public class AutoDelayDestory : MonoBehaviour 
{
	[SerializeField]
	private float delayTime = 1.0f;

	void Start () 
	{
		LeanTween.scale (gameObject,transform.localScale,delayTime).setOnComplete (ForDestory);
	}

	private void ForDestory()
	{
		GameObject.Destroy (gameObject);
	}
	private void OnDestroy()
	{
		// Stops any tween still running on this object, including the timer if it is destroyed
		// early.
		LeanTween.cancel (gameObject);
	}
}
