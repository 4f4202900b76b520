using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A role's idle animations in a scene: basic clips played most of the time, and poses now
	/// and then. Subclasses fill the two pools in Init and pick the next clip.
	/// </summary>
	public class GameSceneRoleAnimatorDataBase : ISceneAnimationData
	{
		protected GameAnimatorData gameAnimatorData;
		protected List<CCAnimationData> m_basicData = new List<CCAnimationData>();
		protected List<CCAnimationData> m_PoseData = new List<CCAnimationData>();
		protected int m_RandomCount;

		public GameSceneRoleAnimatorDataBase()
		{
			gameAnimatorData = TallenorRoot.GetInstance<GameAnimatorData>();
			Init();
		}

		protected virtual void Init()
		{
			m_basicData = new List<CCAnimationData>() { gameAnimatorData.CA_Common_PlayerStandby };
			m_PoseData = new List<CCAnimationData>() { gameAnimatorData.CA_Bakery_PlayerHappy, gameAnimatorData.CA_Bakery_PlayerClap };
		}

		protected int GetRandomIndex()
		{
			return Random.Range(0, m_PoseData.Count);
		}

		public virtual CCAnimationData GetNextAnimData()
		{
			return m_basicData[Random.Range(0, m_basicData.Count)];
		}
	}
}
