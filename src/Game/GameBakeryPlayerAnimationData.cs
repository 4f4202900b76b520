/*
 * Three role animation-data classes pick the next animation clip. Each one returns standby clips
 * from m_basicData for a random run of 4 to 6 calls. It then returns one pose from m_PoseData and
 * starts a new run.
 */
using UnityEngine;
using ZenmeNia;
using System.Collections.Generic;

namespace Game
{
	public class GameBakeryPlayerAnimationData : GameSceneRoleAnimatorDataBase
	{
		public override CCAnimationData GetNextAnimData ()
		{
			// m_RandomCount counts the standby clips left before the next pose. The integer
			// Random.Range(4,7) yields 4, 5 or 6. A draw of 5, for example, is followed by five
			// standby returns (5→4 … 1→0), and then a pose at zero.
			if(m_RandomCount <= 0)
			{
				m_RandomCount = Random.Range(4,7);
				return m_PoseData[GetRandomIndex()];
			}
			m_RandomCount --;
			return m_basicData[Random.Range(0, m_basicData.Count)];
		}
	}

	public class GameBakeryCustomGirlsAnimationData : GameSceneRoleAnimatorDataBase
	{
		protected override void Init ()
		{
			// With a single standby clip, the basic draw in GetNextAnimData always returns it.
			m_basicData = new List<CCAnimationData> ()
			{
				gameAnimatorData.CA_Bakery_GirlsStandby
			};
			m_PoseData = new List<CCAnimationData> ()
			{
				gameAnimatorData.CA_Bakery_GirlsPose01,
				gameAnimatorData.CA_Bakery_GirlsPose02,
				gameAnimatorData.CA_Bakery_GirlsPose03
			};
		}

		public override CCAnimationData GetNextAnimData ()
		{
			if(m_RandomCount <= 0)
			{
				m_RandomCount = Random.Range(4,7);
				return m_PoseData[GetRandomIndex()];
			}
			m_RandomCount --;
			return m_basicData[Random.Range(0, m_basicData.Count)];
		}
	}

	public class GameBakeryCustomBoyAnimationData : GameSceneRoleAnimatorDataBase
	{
		protected override void Init ()
		{
			m_basicData = new List<CCAnimationData> ()
			{
				gameAnimatorData.CA_Bakery_BoyStandby
			};
			m_PoseData = new List<CCAnimationData> ()
			{
				gameAnimatorData.CA_Bakery_BoyPose01,
				gameAnimatorData.CA_Bakery_BoyPose02,
				gameAnimatorData.CA_Bakery_BoyPose03
			};
		}

		public override CCAnimationData GetNextAnimData ()
		{
			if (m_RandomCount <= 0) {
				m_RandomCount = Random.Range (4, 7);
				return m_PoseData [GetRandomIndex ()];
			}
			m_RandomCount--;
			return m_basicData [Random.Range (0, m_basicData.Count)];
		}
	}
}
