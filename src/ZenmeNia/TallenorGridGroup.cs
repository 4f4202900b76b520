using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// Lays its active children out in one column, top down, with the padding, cell size and
	/// spacing of its GridInfo, and sizes itself to hold them.
	/// </summary>
	public class TallenorGridGroup : MonoBehaviour
	{
		GridInfo m_Info = new GridInfo { padding = new RectOffset(), cellSize = new Vector2(100f, 100f), spacing = Vector2.zero };

		public void SetInfo(GridInfo info)
		{
			m_Info = info;
			Layout();
		}

		public void Layout()
		{
			RectOffset padding = m_Info.padding ?? new RectOffset();
			int row = 0;
			foreach (Transform child in transform)
			{
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				float x = padding.left + m_Info.cellSize.x * 0.5f;
				float y = -(padding.top + row * (m_Info.cellSize.y + m_Info.spacing.y) + m_Info.cellSize.y * 0.5f);
				child.localPosition = new Vector3(x, y, 0f);
				row++;
			}
			RectTransform rect = GetComponent<RectTransform>();
			if (rect != null)
			{
				float height = padding.vertical + row * m_Info.cellSize.y + Mathf.Max(0, row - 1) * m_Info.spacing.y;
				rect.sizeDelta = new Vector2(padding.horizontal + m_Info.cellSize.x, height);
			}
		}
	}
}
