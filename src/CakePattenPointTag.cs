using UnityEngine;

/// <summary>
/// Marker for the tip of the pattern tool prefab, used to position the tool.
/// </summary>
public class CakePattenPointTag : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
