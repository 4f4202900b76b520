/*
 * Drives the oven step. ShowInGuide and ShowOutGuide set which drag direction counts and show a
 * drag hint. OnDrag waits for that drag to pass 40 units vertically, then disarms itself, plays a
 * sound and the matching animation, and calls onInFinished or onOutFinished when the animation
 * ends. PlayBaking starts either the cookie or cake baking items, depending on the current recipe.
 * MoveAway and the particle methods handle what happens after baking. Start creates the guide, so
 * it must run before either Show method.
 */
using UnityEngine;
using System.Collections;
namespace Game{
public class GameCakeBakingControl:CCDragGameView
{
	/// <summary>
	/// None makes OnDrag ignore all input; In expects an upward drag and Out a downward one.
	/// </summary>
	enum DragType
	{
		None=0,
		In=1,
		Out=2
	}
	[SerializeField]Transform m_GuidePos_Out;

	[SerializeField]ParticleSystem m_Particle;
	DragType m_Type;
	public System.Action onInFinished=()=>{};
	public System.Action onOutFinished=()=>{};
	CakeGuide m_Guide;
	Animation m_Animation;

	public Animation Move{get{return m_Animation;}}

	[Inject]
	public GameGlobalData gameGlobalData{ get; set;}

	protected override void Start ()
	{
		base.Start ();
		m_Animation=GetComponent<Animation>();
		m_Guide=CakeGuide.Create(null);
	}
	public void PlayBaking()
	{
		var recipe=gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
		switch(recipe.m_RecipeType)
		{
			// Cookie recipes bake GameCookieBakingItem children; every other recipe type plays
			// GameCakeBakingItem children.
			case RecipeType.RecipeType_Cookie:
			{
				var items=GetComponentsInChildren<GameCookieBakingItem>();
				foreach(var item in items)
				{
					item.PlayBaking();
				}
				break;
			}
			default:
			{
				var items=GetComponentsInChildren<GameCakeBakingItem>();
				foreach(var item in items)
				{
					item.Play();
				}
				break;
			}
		}
		
	}
	public void ShowInGuide()
	{
		m_Type=DragType.In;
		// Both the in and out hints are anchored at m_GuidePos_Out and differ only in arrow
		// direction.
		var pos=CCTool.GetSceneToUIWorldPos(m_GuidePos_Out.position);
		m_Guide.ShowDragGuide(pos,GuideArrowType.Up);
	}
	public void ShowOutGuide()
	{
		m_Type=DragType.Out;
		var pos=CCTool.GetSceneToUIWorldPos(m_GuidePos_Out.position);
		m_Guide.ShowDragGuide(pos,GuideArrowType.Down);
	}
	protected override void OnDrag (DragGesture pDragGesture)
	{
		if(m_Type==DragType.None)
		{
			return;
		}
		switch (pDragGesture.Phase)
		{
			case ContinuousGesturePhase.Started:
			{
				break;
			}
			case ContinuousGesturePhase.Updated:
			{
				if(m_Type==DragType.In)
				{
					// TotalMove is cumulative over the gesture, so a drag totalling (0, 45)
					// triggers, while several short drags that never pass 40 within one gesture do
					// not.
					if(pDragGesture.TotalMove.y>40)
					{
						// Disarming before the animation starts keeps the remaining Updated frames
						// of the same drag from starting it again.
						m_Type=DragType.None;
						m_Guide.Stop();
						ZenmeNia.TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Plant_Push,false);
						StartCoroutine(PlayAnimation("oven_in",DragType.In));

					}
				}
				else if(m_Type==DragType.Out)
				{
					if(pDragGesture.TotalMove.y<-40)
					{
						m_Type=DragType.None;
						m_Guide.Stop();
						ZenmeNia.TallenorAudio.PlaySound(TallenorAudioID.Cake_Oven_Plant_Push,false);
						StartCoroutine(PlayAnimation("out",DragType.Out));
					}
				}
				break;
			}
			case ContinuousGesturePhase.Ended:
			{

				break;
			}
		}
	}
	IEnumerator PlayAnimation(string name,DragType type)
	{
		// The callback fires only after the named clip has finished.
		yield return m_Animation.WaitForPlay(name);
		if(type==DragType.In)
		{
			onInFinished();
		}
		else  if(type==DragType.Out)
		{
			onOutFinished();
		}
		
	}
	public IEnumerator MoveAway()
	{
		if(m_Particle!=null)
		{
			m_Particle.Stop();
		}
		// Shifts the object by (-0.56, 0.34, 0) locally; the 0.7 s tween completes within the 1.0
		// s wait.
		var end=transform.localPosition+new Vector3(-560/1000F,340/1000F,0);
		LeanTween.moveLocal(gameObject,end,0.7F);
		yield return new WaitForSeconds(1.0F);

	}
	public void ShowParticle()
	{
		if(m_Particle!=null)
		{
			m_Particle.Play();
		}
	}
	[SerializeField]ParticleSystem m_CompleteParticle;
	public void ShowCompleteParticle()
	{
		m_CompleteParticle.Play();
	}
}
}
