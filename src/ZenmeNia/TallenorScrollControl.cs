using UnityEngine;
using UnityEngine.UI;

namespace ZenmeNia
{
	/// <summary>
	/// A scrolling list: a ScrollRect whose content is a grid group of buttons.
	/// </summary>
	public class TallenorScrollControl : MonoBehaviour
	{
		[SerializeField]
		ScrollRect m_ScrollRect;
		[SerializeField]
		TallenorGridGroup m_GridGroup;

		public ScrollRect ScrollRect
		{
			get { return m_ScrollRect; }
		}

		public TallenorGridGroup GridGroup
		{
			get { return m_GridGroup; }
		}

		/// <summary>
		/// Turns the grid's layout on or off; turned on, it lays the buttons out.
		/// </summary>
		public void SetGridEnable(bool enable)
		{
			m_GridGroup.enabled = enable;
			if (enable)
			{
				m_GridGroup.Layout();
			}
		}

		/// <summary>
		/// Removes every button from the list.
		/// </summary>
		public void Clear()
		{
			foreach (Transform child in m_GridGroup.transform)
			{
				Object.Destroy(child.gameObject);
			}
			m_GridGroup.transform.DetachChildren();
		}

		/// <summary>
		/// Sizes the content to the buttons, at the start of the list.
		/// </summary>
		public void InitSize()
		{
			m_GridGroup.Layout();
			if (m_ScrollRect != null)
			{
				m_ScrollRect.content = m_GridGroup.GetComponent<RectTransform>();
			}
		}
	}
}
