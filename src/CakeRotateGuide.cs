/*
 * Repeats a hand-guide hint for as long as the coroutine runs, which stops when the GameObject is
 * deactivated or destroyed. Each pass waits time_01 and then asks the child CCGuideManager to show
 * a finger from startPos to endPos. It then waits time_02 and time_03 before the next pass.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CakeRotateGuide : MonoBehaviour {

	private Image m_Image;
	private CCGuideManager m_HandGuide;

	[SerializeField] Transform startPos;
	[SerializeField] Transform endPos ;
	[SerializeField] float time_01;
	[SerializeField] float time_02;
	[SerializeField] float time_03;	

	// Use this for initialization
	void Start () {
		m_HandGuide = GetComponentInChildren<CCGuideManager> ();
		StartCoroutine (rotate ());
	}


	IEnumerator rotate(){
		m_Image =  GetComponent<Image>();
		while (true) {
			// A hint starts every time_01 + time_02 + time_03 seconds, the first one after
			// time_01; with 1, 2 and 1 the interval is 4 seconds.
			yield return new WaitForSeconds (time_01);
			m_HandGuide.ShowFinger (startPos.position,endPos.position,false);
			yield return new WaitForSeconds (time_02);
			yield return new WaitForSeconds (time_03);
		}
	}



}
