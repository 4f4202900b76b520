using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Turns screen positions into scene positions along the main camera's rays.
	/// </summary>
	public static class TallenorRay
	{
		/// <summary>
		/// Where the main camera's ray through the screen position crosses the level plane at world
		/// height y; the ray's origin when the ray runs level with the plane.
		/// </summary>
		public static Vector3 GetWorldPosByY(Vector3 screenPos, float y)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			if (Mathf.Approximately(ray.direction.y, 0f))
			{
				return ray.origin;
			}
			float distance = (y - ray.origin.y) / ray.direction.y;
			return ray.GetPoint(distance);
		}
	}
}
