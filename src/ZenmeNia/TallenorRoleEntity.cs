/*
 * Gives a role object lazy access to its animation, dress and shadow components, adding each one
 * on first use if it is missing. It also finds bones and skinned renderers by name anywhere below
 * the role, hidden ones included.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A role in a scene, the player or a customer: its animations, its dress and its shadow, and
	/// its bones and renderers by name.
	/// </summary>
	public class TallenorRoleEntity : MonoBehaviour, ITallenorRoleBodyProvider
	{
		TallenorRoleAnimation m_Animation;
		TallenorRoleDress m_Dress;
		TallenorRoleShadow m_Shadow;

		public TallenorRoleAnimation Animation
		{
			get
			{
				if (m_Animation == null)
				{
					m_Animation = GetOrAdd<TallenorRoleAnimation>();
					// With no Animator assigned, the first one among the children, inactive ones
					// included, is taken; if there is none, one is added to the role itself.
					if (m_Animation.animator == null)
					{
						m_Animation.animator = GetComponentInChildren<Animator>(true) ?? gameObject.AddComponent<Animator>();
					}
				}
				return m_Animation;
			}
		}

		public TallenorRoleDress Dress
		{
			get { return m_Dress != null ? m_Dress : (m_Dress = GetOrAdd<TallenorRoleDress>()); }
		}

		public TallenorRoleShadow Shadow
		{
			get { return m_Shadow != null ? m_Shadow : (m_Shadow = GetOrAdd<TallenorRoleShadow>()); }
		}

		public bool IsRendererDirty { get; set; }

		T GetOrAdd<T>() where T : Component
		{
			T component = GetComponent<T>();
			return component != null ? component : gameObject.AddComponent<T>();
		}

		public Transform GetBone(string boneName)
		{
			return FindDeep(transform, boneName);
		}

		public SkinnedMeshRenderer GetRenderer(string rendererName)
		{
			foreach (SkinnedMeshRenderer renderer in GetComponentsInChildren<SkinnedMeshRenderer>(true))
			{
				if (renderer.name == rendererName)
				{
					return renderer;
				}
			}
			return null;
		}

		/// <summary>
		/// The search is depth-first in child order: a child's whole subtree is searched before its
		/// next sibling, so the first match in that order wins. The role's own transform is never
		/// matched.
		/// </summary>
		static Transform FindDeep(Transform parent, string childName)
		{
			foreach (Transform child in parent)
			{
				if (child.name == childName)
				{
					return child;
				}
				Transform found = FindDeep(child, childName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
