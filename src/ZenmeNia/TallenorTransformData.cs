using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// A place for an object: position, rotation and scale.
	/// </summary>
	public class TallenorTransformData
	{
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale = Vector3.one;
	}
}
