using UnityEngine;

namespace Game
{
	/// <summary>
	/// The cake's surface for 3D decorations: the ray through the finger against the cake's own
	/// colliders (not the decorations on it), and the count of decorations placed.
	/// </summary>
	public class Cake3DControl : MonoBehaviour
	{
		[SerializeField]
		Collider[] m_CakeColliders;

		int m_Count;

		/// <summary>
		/// The decorations placed on the cake.
		/// </summary>
		public int Count
		{
			get { return m_Count; }
		}

		void Awake()
		{
			if (m_CakeColliders == null || m_CakeColliders.Length == 0)
			{
				m_CakeColliders = GetComponentsInChildren<Collider>();
			}
		}

		/// <summary>
		/// The nearest hit of the main camera's ray through the finger on the cake; its collider is
		/// null when the finger is off the cake.
		/// </summary>
		public RaycastHit GetRaycastHit()
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit best = default(RaycastHit);
			float bestDistance = float.PositiveInfinity;
			foreach (Collider collider in m_CakeColliders)
			{
				RaycastHit hit;
				if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy && collider.Raycast(ray, out hit, Mathf.Infinity) && hit.distance < bestDistance)
				{
					best = hit;
					bestDistance = hit.distance;
				}
			}
			return best;
		}

		public bool IsTouch()
		{
			return GetRaycastHit().collider != null;
		}

		/// <summary>
		/// Whether the finger is on the cake piece.
		/// </summary>
		public bool IsTouchPiece()
		{
			Collider collider = GetRaycastHit().collider;
			return collider != null && collider.GetComponentInParent<CakePiectTag>() != null;
		}

		public void AddCount()
		{
			m_Count++;
		}
	}
}
