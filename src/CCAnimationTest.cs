/*
 * Pressing P plays the clip named m_AniName on the attached Animation with the chosen wrap mode;
 * nothing happens without an Animation component.
 */
using UnityEngine;

public class CCAnimationTest : MonoBehaviour 
{
	[SerializeField]
	private string m_AniName;
	private Animation m_Animation;

	[SerializeField]
	private WrapMode warpmode = WrapMode.Once;
	void Start () 
	{
		m_Animation = GetComponent<Animation> ();
	}
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.P) && m_Animation != null) 
		{
			m_Animation.wrapMode = warpmode;

			m_Animation.Play (m_AniName);
		}
	}
}
