using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A role's animations, played on its Animator by clip name. A clip lasts as long as the clip
	/// of that name in the animator controller. A list plays clip after clip; with auto switch on,
	/// the role's animation data picks the next clip whenever one ends.
	/// </summary>
	public class TallenorRoleAnimation : MonoBehaviour
	{
		const float CrossFadeTime = 0.2f;

		public Animator animator;

		ISceneAnimationData m_AnimationData;
		bool m_AutoSwitch;
		bool m_CrossEnable;
		readonly Queue<CCAnimationData> m_Queue = new Queue<CCAnimationData>();
		float m_CurrentEnd;

		public CCAnimationData Current { get; private set; }

		public void SetAnimationData(ISceneAnimationData animationData)
		{
			m_AnimationData = animationData;
		}

		public void SetAnimatorController(string controllerPath)
		{
			animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(controllerPath);
		}

		public void SetAutoSwithEnable(bool enable)
		{
			m_AutoSwitch = enable;
		}

		public void SetCrossEnable(bool enable)
		{
			m_CrossEnable = enable;
		}

		/// <summary>
		/// Plays the next clip of the role's animation data.
		/// </summary>
		public void SwitchAnimation()
		{
			if (m_AnimationData != null)
			{
				PlayClip(m_AnimationData.GetNextAnimData());
			}
		}

		public void Play(CCAnimationData animationData)
		{
			m_Queue.Clear();
			PlayClip(animationData);
		}

		public void PlayList(List<CCAnimationData> animationDatas)
		{
			m_Queue.Clear();
			foreach (CCAnimationData data in animationDatas)
			{
				m_Queue.Enqueue(data);
			}
			PlayClip(m_Queue.Dequeue());
		}

		/// <summary>
		/// Plays the clip; the routine ends when the clip has played through.
		/// </summary>
		public IEnumerator StartPlay(CCAnimationData animationData)
		{
			Play(animationData);
			while (Current == animationData && Time.time < m_CurrentEnd)
			{
				yield return null;
			}
		}

		void PlayClip(CCAnimationData animationData)
		{
			Current = animationData;
			m_CurrentEnd = Time.time + ClipLength(animationData.AnimationName);
			if (m_CrossEnable)
			{
				animator.CrossFade(animationData.AnimationName, CrossFadeTime);
			}
			else
			{
				animator.Play(animationData.AnimationName);
			}
			if (!string.IsNullOrEmpty(animationData.Audio))
			{
				TallenorAudio.PlayOnTarget(gameObject, animationData.Audio, false);
			}
		}

		float ClipLength(string clipName)
		{
			RuntimeAnimatorController controller = animator.runtimeAnimatorController;
			if (controller != null)
			{
				foreach (AnimationClip clip in controller.animationClips)
				{
					if (clip != null && clip.name == clipName)
					{
						return clip.length;
					}
				}
			}
			return 0f;
		}

		void Update()
		{
			if (Current == null || Time.time < m_CurrentEnd)
			{
				return;
			}
			if (m_Queue.Count > 0)
			{
				PlayClip(m_Queue.Dequeue());
			}
			else if (m_AutoSwitch)
			{
				SwitchAnimation();
			}
		}
	}
}
