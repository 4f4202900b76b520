using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// The shadow under a role, tilted by ShadowAngles.
	/// </summary>
	public class TallenorRoleShadow : MonoBehaviour
	{
		public Transform shadow;

		public Vector3 ShadowAngles
		{
			get { return shadow == null ? Vector3.zero : shadow.localEulerAngles; }
			set { if (shadow != null) shadow.localEulerAngles = value; }
		}
	}
}
