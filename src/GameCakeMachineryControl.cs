/*
 * Runs the electric mixer. Show plays the intro and then a tap hint. The first tap switches the
 * mixer on, tells m_Control, and starts Play, which adds particles, a spinning animation, a rotate
 * hint and GuideLoop. Drags move the parent transform, limited to 0.055 from where it started, and
 * set speed from how far it has moved. ShowEndGuide stops the hints, returns the parent to its
 * start and shows the tap hint again. That tap switches the mixer off, destroys the shared click
 * guide, tells m_Control, and destroys the mixer after its end animation. SetControl must be
 * called before the first tap.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using Game;
public class GameCakeMachineryControl:GameView
{
	[SerializeField]Animation m_Animation;
	Transform m_MoveTrans;
	[SerializeField]Transform m_GuideTrans;
	[SerializeField]GameCakeSwitchControl m_SwitchControl;

	public float move_scale=0.6F/1000;
	[SerializeField]ParticleSystem m_Particle;
	public float speed;
	Vector3 startPos;
	GameCakeStirrerControl m_Control;
	CCGuideManager m_ClickGuide;
	/// <summary>
	/// While true, OnDrag ignores all input, so the mixer cannot be moved before it is switched on.
	/// </summary>
	bool m_InInitGuide=true;
	bool m_InEndGuide;
	CakeGuide m_Guide;
	bool m_InGuide;
	int m_GuideFrame;
	protected override void Start ()
	{
		base.Start ();
		m_MoveTrans=transform.parent;
		startPos=m_MoveTrans.localPosition;
	}
	public void SetControl(GameCakeStirrerControl control)
	{
		m_Control=control;
	}
	public void ShowEndGuide()
	{
		StopGuide();
		LeanTween.moveLocal(m_MoveTrans.gameObject,startPos,0.3F).setOnComplete(()=>{
			m_InEndGuide=true;
			ShowGuide();
		});
	}
	public void ShowGuide()
	{
		// Takes the shared guide and hooks its click handler only once, on first use.
		if(m_ClickGuide==null){
			m_ClickGuide=GameGenericSceneBase.Guide;
			m_ClickGuide.OnGuideClick=OnGuideClick;
		}
		m_ClickGuide.ShowTouch(CCTool.GetSceneToUIWorldPos(m_GuideTrans.position),true);
	}
	void OnGuideClick()
	{
		// Either phase's tap goes through the switch animation first; the phase flag is cleared
		// only in that animation's callback.
		if(m_InInitGuide){
			m_ClickGuide.Hide();
			ZenmeNia.TallenorAudio.PlaySound(TallenorAudioID.Cake_FlourMix_TurnOn,false);
			m_SwitchControl.PlayOn(()=>{
				m_InInitGuide=false;
				m_Control.OnMachineryStartClick();
				Play();});
		}
		if(m_InEndGuide)
		{
			m_ClickGuide.Hide();
			ZenmeNia.TallenorAudio.PlaySound(TallenorAudioID.Cake_FlourMix_TurnOff,false);
			m_SwitchControl.PlayOff(()=>{
				m_InEndGuide=false;
				Destroy(m_ClickGuide.gameObject);
				PlayEnd();});
		}
	}
	void PlayEnd()
	{
		m_Particle.Stop();
		StartCoroutine(m_Animation.WaitForPlay("end",()=>{
			Destroy(gameObject);
		}));
		m_Control.OnMachineryEndClick();
	}
	public void OnDrag(DragGesture pDragGesture)
	{
		if(m_InInitGuide){return;}
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			onDrag=true;
			if(m_InGuide)
			{
				m_Guide.SetDragPress(true);
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			// A frame with no movement sets speed back to 0.
			if(pDragGesture.DeltaMove.sqrMagnitude==0)
			{
				speed=0;
			}
			else
			{
				Move(pDragGesture.DeltaMove);
				if(m_InGuide){
					m_GuideFrame++;
					// The rotate hint hides after 20 moving frames while it is shown; GuideLoop
					// can bring it back.
					if(m_GuideFrame==20){
						m_Guide.Stop();
						m_InGuide=false;
					}
				}
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			speed=0;
			onDrag=false;
			if(m_InGuide)
			{
				m_Guide.SetDragPress(false);
			}
			break;
		}
		}
	}
	void Move(Vector2 deltaMove)
	{
		// For example, a delta of (100, 50) times 0.0006 gives (0.06, 0.03), which moves the
		// transform by (-0.06, 0, -0.03) in its local x and z.
		var v=deltaMove*move_scale;
		m_MoveTrans.AddLocal(new Vector3(-v.x,0,-v.y));
		var p=m_MoveTrans.localPosition-startPos;
		// Scales an overshoot back onto the 0.055 circle; an offset of 0.11 becomes half of
		// itself.
		if(p.magnitude>55/1000.0F)
		{
			var t=startPos+55/1000.0F/p.magnitude*p;
			m_MoveTrans.localPosition=t;
		}
		// p was measured before that clamp, so any offset past 0.03, clamped or not, gives the
		// faster speed.
		if(p.magnitude>30/1000.0F)
		{
			speed=0.01F;
		}
		else
		{
			speed=0.004F;
		}
	}
	public void Show()
	{
		gameObject.SetActive(true);
		m_Animation.gameObject.SetActive(true);
		StartCoroutine(m_Animation.WaitForPlay("show",()=>{
			StartCoroutine(showStartGuide());}));
	}
	IEnumerator showStartGuide()
	{
		yield return new WaitForSeconds(0.1F);
		ShowGuide();
		// Set after the hint appears so the tap handler treats the next click as the switch-on.
		m_InInitGuide=true;
	}
	public void Play()
	{
		m_Particle.Play();
		m_Animation.Play("rotate");
		m_Animation.PlayQueued("rotate_loop");
		m_Guide=CakeGuide.Create(null);
		m_Guide.SetRotateUnClock();
		m_Guide.ShowRotateGuide();
		m_InGuide=true;
		m_GuideFrame=0;
		StartCoroutine(GuideLoop());
	}
	bool m_InWait;
	float m_StartTime;
	IEnumerator GuideLoop()
	{
		while(true)
		{
			// While a hint is showing or a drag is in progress, the idle timer keeps resetting.
			if(m_InGuide || onDrag)
			{
				m_InWait=false;
			}
			else
			{
				if(!m_InWait)
				{
					m_StartTime=Time.time;
					m_InWait=true;
				}
				// After more than 3 s without dragging or a hint, the rotate hint comes back and
				// the 20-frame count starts over.
				if(Time.time-m_StartTime>3)
				{
					m_Guide.ShowRotateGuide();
					m_GuideFrame=0;
					m_InGuide=true;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}
	bool onDrag;
	public void StopGuide()
	{
		// Stops GuideLoop and every other coroutine running on this component.
		StopAllCoroutines();
		m_Guide.Stop();
	}
}
