using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Makes objects from prefabs found by their resource path.
	/// </summary>
	public static class TallenorLoad
	{
		/// <summary>
		/// Non keeps the object's place in the world when it is put under the parent; Local keeps
		/// the prefab's local position, rotation and scale under the parent.
		/// </summary>
		public enum TransStayOption
		{
			Non,
			Local
		}

		public static GameObject Instantiate(string path)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null)
			{
				Debug.LogError("TallenorLoad: no prefab at " + path);
				return null;
			}
			return Object.Instantiate(prefab);
		}

		public static GameObject Instantiate(string path, Transform parent, TransStayOption option)
		{
			GameObject obj = Instantiate(path);
			if (obj != null)
			{
				SetParent(obj, parent, option);
			}
			return obj;
		}

		public static T Instantiate<T>(string path) where T : Component
		{
			GameObject obj = Instantiate(path);
			return obj == null ? null : obj.GetComponent<T>();
		}

		public static T Instantiate<T>(string path, Transform parent) where T : Component
		{
			return Instantiate<T>(path, parent, TransStayOption.Local);
		}

		public static T Instantiate<T>(string path, Transform parent, TransStayOption option) where T : Component
		{
			GameObject obj = Instantiate(path, parent, option);
			return obj == null ? null : obj.GetComponent<T>();
		}

		public static void SetParent(GameObject obj, Transform parent, TransStayOption option)
		{
			obj.transform.SetParent(parent, option == TransStayOption.Non);
		}
	}
}
