/*
 * Looks up a bone Transform or a SkinnedMeshRenderer by name, and keeps a settable IsRendererDirty
 * flag.
 */
using UnityEngine;

namespace ZenmeNia
{
	public interface ITallenorRoleBodyProvider
	{
		Transform GetBone (string boneName);

		SkinnedMeshRenderer GetRenderer(string rendererName);

		bool IsRendererDirty{ get; set; }
	}
}
