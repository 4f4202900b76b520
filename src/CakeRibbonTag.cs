/*
 * Reads its shape index, ribbon index and layer back from the instance name at Start, and lets the
 * ribbon's collider be switched on or off.
 */
using UnityEngine;

public class CakeRibbonTag : MonoBehaviour {

	public int shapeindex;
	public int index;
	public int layer;
	private Collider m_Collider;

	// Use this for initialization
	void Start () {
		// "ribbon_001_005_002(Clone)" is cut at '(' and split on '_', giving 1, 5 and 2. A name
		// without '(' makes IndexOf return -1, and Substring then throws.
		string baseName =  name.Substring (0, name.IndexOf('('));
		string[] contents = baseName.Split ('_');
		shapeindex = int.Parse (contents[1]);
		index = int.Parse (contents [2]);
		layer = int.Parse (contents [3]);
		m_Collider = GetComponent<Collider> ();
	}

	public void SetColliderEnable(bool enable){
		m_Collider.enabled = enable;
	}
}
