using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// What a role wears: one dress item a category. An item id starts with its category, after
	/// the role's prefix if it has one (girl_top_001_002 is a top, skin_002 a skin); an item of a
	/// category replaces the one worn.
	/// Each worn item is its prefab, loaded from dress/ and put on the role.
	/// </summary>
	public class TallenorRoleDress : MonoBehaviour
	{
		readonly Dictionary<string, string> m_Items = new Dictionary<string, string>();
		readonly Dictionary<string, GameObject> m_ItemObjects = new Dictionary<string, GameObject>();

		public static string CategoryOf(string itemId)
		{
			string[] parts = itemId.Split('_');
			bool hasRolePrefix = parts.Length > 1 && (parts[0] == "girl" || parts[0] == "boy");
			return hasRolePrefix ? parts[1] : parts[0];
		}

		public void AddDressItem(List<string> itemIds, Action onFinished)
		{
			foreach (string itemId in itemIds)
			{
				string category = CategoryOf(itemId);
				RemoveDressItemByCategory(category);
				m_Items[category] = itemId;
				GameObject item = TallenorLoad.Instantiate("dress/" + itemId, transform, TallenorLoad.TransStayOption.Local);
				if (item != null)
				{
					m_ItemObjects[category] = item;
				}
			}
			if (onFinished != null)
			{
				onFinished();
			}
		}

		public void RemoveDressItemByCategory(string category)
		{
			m_Items.Remove(category);
			GameObject item;
			if (m_ItemObjects.TryGetValue(category, out item))
			{
				Destroy(item);
				m_ItemObjects.Remove(category);
			}
		}

		public List<string> GetAllDressIds()
		{
			return new List<string>(m_Items.Values);
		}
	}
}
