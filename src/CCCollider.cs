using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Touch tests against the scene's colliders: a ray from a camera through a screen position (by
/// default the mouse, seen by the main camera).
/// </summary>
public static class CCCollider
{
	static Ray RayAt(Camera camera, Vector3 screenPos)
	{
		return camera.ScreenPointToRay(screenPos);
	}

	/// <summary>
	/// The ray's hit on that collider; its collider is null when the ray misses it.
	/// </summary>
	public static RaycastHit GetColliderHit(Camera camera, Collider collider, Vector3 screenPos)
	{
		RaycastHit hit;
		if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy && collider.Raycast(RayAt(camera, screenPos), out hit, Mathf.Infinity))
		{
			return hit;
		}
		return default(RaycastHit);
	}

	/// <summary>
	/// Whether the ray through the screen position hits the collider.
	/// </summary>
	public static bool IsTouchCollider(this Camera camera, Collider collider, Vector3 screenPos)
	{
		return GetColliderHit(camera, collider, screenPos).collider != null;
	}

	/// <summary>
	/// Whether the mouse is over the collider, seen by the camera.
	/// </summary>
	public static bool IsTouchCollider(this Camera camera, Collider collider)
	{
		return IsTouchCollider(camera, collider, Input.mousePosition);
	}

	public static bool IsTouchCollider(this Collider collider, Camera camera)
	{
		return IsTouchCollider(camera, collider, Input.mousePosition);
	}

	/// <summary>
	/// Whether the main camera sees the collider at the screen position.
	/// </summary>
	public static bool GetHitEnable(this Collider collider, Vector3 screenPos)
	{
		return IsTouchCollider(Camera.main, collider, screenPos);
	}

	/// <summary>
	/// Every hit of the main camera's ray through the screen position, nearest first.
	/// </summary>
	public static List<RaycastHit> GetHitList(Vector3 screenPos)
	{
		return GetHitList(Camera.main, screenPos);
	}

	static List<RaycastHit> GetHitList(Camera camera, Vector3 screenPos)
	{
		return Physics.RaycastAll(RayAt(camera, screenPos)).OrderBy(h => h.distance).ToList();
	}

	/// <summary>
	/// The hits, nearest first, whose object holds a T.
	/// </summary>
	public static List<RaycastHit> GetHitList<T>(Vector3 screenPos) where T : Component
	{
		return GetHitList(screenPos).Where(h => h.collider.GetComponent<T>() != null).ToList();
	}

	/// <summary>
	/// The nearest hit under the mouse (its collider is null when nothing is there).
	/// </summary>
	public static RaycastHit GetTouchHit()
	{
		List<RaycastHit> hits = GetHitList(Input.mousePosition);
		return hits.Count > 0 ? hits[0] : default(RaycastHit);
	}

	/// <summary>
	/// The T of the nearest hit object that holds one, or null.
	/// </summary>
	public static T GetComponent<T>(Camera camera, Vector3 screenPos) where T : Component
	{
		return GetComponents<T>(camera, screenPos).FirstOrDefault();
	}

	/// <summary>
	/// The T of every hit object that holds one, nearest first.
	/// </summary>
	public static List<T> GetComponents<T>(Camera camera, Vector3 screenPos) where T : Component
	{
		return GetHitList(camera, screenPos).Select(h => h.collider.GetComponent<T>()).Where(c => c != null).ToList();
	}
}
