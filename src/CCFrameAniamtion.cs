/*
 * Plays one clip of the attached Animation by hand rather than letting it run. Init picks the clip
 * and turns its length into a frame count. Each PlayByFrame call samples the clip at the current
 * frame's time and then advances the counter. Start calls Init only when it has not already run.
 */
using UnityEngine;

public class CCFrameAniamtion : MonoBehaviour
{
	public System.Action onFinished = ()=>{};
	private Animation m_Animation;
	private AnimationClip m_Clip;

	private int m_Frame = 0;
	private int m_MaxFrame = 0;
	private float m_Anilength = 0;

	public Animation Animation
	{
		get{ return this.m_Animation; }
	}

	void Start()
	{
		if (this.m_Animation == null)
			this.Init ();
	}

	public void Init(string animation_name = null, float speed = 1f)
	{
		this.m_Animation = GetComponent <Animation> ();
		if (this.m_Animation == null) {
			Debug.LogError (this.name + " doesn't containt [CCFrameAniamtion]");
			return;
		}
		var clipCount = this.m_Animation.GetClipCount ();
		if (string.IsNullOrEmpty (animation_name))
			this.m_Clip = this.m_Animation.clip; 
		else
			this.m_Clip = this.m_Animation.GetClip (animation_name);
		this.m_Frame = 0;
		this.m_Anilength = this.m_Clip.length;
		// The frame count is the clip length × 30 × speed. For example, a 2-second clip gives 60
		// frames at speed 1 and 120 at speed 2, so a higher speed makes each call advance the clip
		// less.
		this.m_MaxFrame = (int)( this.m_Anilength * 30f * speed);
	}

	public void PlayByFrame()
	{
		// Wraps the counter after the finish call. With m_MaxFrame 60, the counter reaches 61 and
		// the next call restarts it at 1.
		if (this.m_Frame > this.m_MaxFrame)
			this.m_Frame = this.m_Frame % this.m_MaxFrame;
		float time = (float)this.m_Frame / this.m_MaxFrame * this.m_Anilength;
		this.m_Clip.SampleAnimation (this.m_Animation.gameObject, time);
		this.m_Frame++;
		// Because of the wrap above, onFinished fires once on each pass, on the call that sampled
		// the last frame.
		if (this.m_Frame > this.m_MaxFrame) {
			this.onFinished ();
		}
	}

	public float GetPercent()
	{
		if (this.m_MaxFrame == 0)
			return 0f;
		return (float)this.m_Frame / this.m_MaxFrame;
	}

	public float GetTime()
	{
		return (float)this.m_Frame / this.m_MaxFrame * this.m_Anilength;
	}
}
