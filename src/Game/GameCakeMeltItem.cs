/*
 * Represents a meltable piece the player taps. It reports whether the pointer hits its collider
 * and keeps a touch counter that callers raise and reset. Play starts the melt animation once and
 * fades the meshes in, and FadeOut sinks the piece while fading it to transparent.
 */
using UnityEngine;
namespace Game{
public class GameCakeMeltItem:MonoBehaviour
{
	Animation m_Aniamton;
	Collider m_Collider;
	bool m_InPlay;
	int m_TouchCount;
	int m_MaxCount=5;
	public bool InPlay()
	{
		return m_InPlay;
	}
	void Awake()
	{
		m_Aniamton=GetComponent<Animation>();
		m_Collider=GetComponentInChildren<Collider>();
	}
	public bool GetTouchEnable()
	{
		return CCCollider.GetHitEnable(m_Collider,Input.mousePosition);
	}
	public void AddTouch()
	{
		m_TouchCount++;
	}
	public void ClearTouch()
	{
		m_TouchCount=0;
	}
	public bool GetTouchCountEnable()
	{
		// True only after more than five touches, so the sixth AddTouch after a ClearTouch is the
		// first to pass.
		return m_TouchCount>m_MaxCount;
	}
	public void Play()
	{
		// m_InPlay is set only here and never cleared, so Play runs once per instance.
		if(m_InPlay){return;}
		m_InPlay=true;
		// Plays "start" at half speed; "loop" is queued to follow once it finishes.
		m_Aniamton["start"].speed=0.5F;
		m_Aniamton.Play("start");
		m_Aniamton.PlayQueued("loop");
		MeshRenderer[] meshrenders=GetComponentsInChildren<MeshRenderer>();
		LeanTween.value(gameObject,(float percent)=>{
			foreach(var _meshrender in meshrenders)
			{
				// Both tweens write every child renderer's material alpha each step, from 0 to 1
				// over 1 s here.
				_meshrender.material.SetMaterialAlpha(percent);
			}
		},0,1,1);
	}

	public void FadeOut()
	{
		// Lowers the piece to local y -0.004 while the matching 0.3 s fade runs.
		LeanTween.moveLocalY(gameObject,-4/1000F,0.3F);
		MeshRenderer[] meshrenders=GetComponentsInChildren<MeshRenderer>();
		LeanTween.value(gameObject,(float percent)=>{
			foreach(var _meshrender in meshrenders)
			{
				_meshrender.material.SetMaterialAlpha(percent);
			}
		},1,0,0.3F);
	}

}
}
