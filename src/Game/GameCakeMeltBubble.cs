/*
 * Spawns one or two bubble prefabs under a parent, using the butter prefab for Butter_Melt and the
 * chocolate prefab otherwise. Each bubble offsets itself randomly near the parent's origin, then
 * replays its animation in random bursts for as long as it exists.
 */
using UnityEngine;
using System.Collections;

namespace Game {

public class GameCakeMeltBubble:MonoBehaviour
{
	Animation m_Animation;
	public static void Create(CakeStep step,Transform parent)
	{
		// The integer Random.Range excludes its maximum, so this gives 1 or 2.
		var times=UnityEngine.Random.Range(1,3);
		for (int i = 0; i < times; i++) 
		{
			switch(step)
			{
				case CakeStep.Butter_Melt:
				{
					ZenmeNia.TallenorLoad.Instantiate<GameCakeMeltBubble>("butter_bubble",parent,ZenmeNia.TallenorLoad.TransStayOption.Non);
					break;
				}
				default:
				{
					ZenmeNia.TallenorLoad.Instantiate<GameCakeMeltBubble>("chocolate_bubble",parent,ZenmeNia.TallenorLoad.TransStayOption.Non);
					break;
				}
			}
			
			
			
		}
	}
	void Start()
	{
		m_Animation=GetComponent<Animation>();

		// The offset stays within ±0.008 on x and y and sits at z 0.
		var v=new Vector3(
			CCRandom.Range(-8/1000.0F,8/1000.0F),
			CCRandom.Range(-8/1000.0F,8/1000.0F),
			0);
		this.transform.localPosition=v;

		StartCoroutine (Play ());
	}
	IEnumerator Play()
	{
		// The first burst begins at least one second after spawning.
		yield return new WaitForSeconds(1.0F);
		while(true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0F,2F));
			// Each burst plays the clip 1 to 3 times in a row, then waits up to 2 s before the
			// next.
			var looptimes=UnityEngine.Random.Range(1,4);
			for (int i = 0; i < looptimes; i++) {
				yield return m_Animation.WaitForPlay();
			}
		}
	}

}

}
