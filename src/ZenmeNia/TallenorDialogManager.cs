using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Keeps the talk dialogs that are open, so a scene being left can take down any that are
	/// still showing.
	/// </summary>
	public class TallenorDialogManager
	{
		readonly List<GameObject> m_Dialogs = new List<GameObject>();

		public void AddDialog(GameObject dialog)
		{
			m_Dialogs.RemoveAll(d => d == null);
			m_Dialogs.Add(dialog);
		}

		/// <summary>
		/// Removes every dialog still open.
		/// </summary>
		public void InitDialogUIs()
		{
			foreach (GameObject dialog in m_Dialogs)
			{
				if (dialog != null)
				{
					Object.Destroy(dialog);
				}
			}
			m_Dialogs.Clear();
		}
	}
}
