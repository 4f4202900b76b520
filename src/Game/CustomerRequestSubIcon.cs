using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// One decoration a customer asks for, and whether the player applied it.
	/// </summary>
	public class CustomerRequestSubIcon
	{
		public DecorationCategory m_Category;
		public string m_IconPath;
		public int m_Index;
		public bool m_Complete;

		public CustomerRequestSubIcon(DecorationCategory category, string iconPath, int index)
		{
			m_Category = category;
			m_IconPath = iconPath;
			m_Index = index;
		}

		/// <summary>
		/// Shows one icon a requested decoration, its tick off, and hides the icons left over.
		/// </summary>
		public static void ShowIcons(List<CustomerRequestSubIcon> requests, Image[] icons, GameObject[] checks)
		{
			for (int i = 0; i < icons.Length; i++)
			{
				bool used = i < requests.Count;
				icons[i].gameObject.SetActive(used);
				checks[i].SetActive(false);
				if (used)
				{
					icons[i].sprite = Resources.Load<Sprite>(requests[i].m_IconPath);
				}
			}
		}
	}
}
