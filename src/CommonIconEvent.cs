using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// On an icon of a reward burst (the "Gold_Prefab" and "Star_Prefab" icons): the value it carries,
/// and the touch that sends it flying. A touch counts only while touch is enabled; SetIconFlyed
/// sends it whatever the touch state. Either way an icon reports once.
/// </summary>
public class CommonIconEvent : MonoBehaviour, IPointerDownHandler
{
	public int iconValue;
	public Action<CommonIconEvent> iconTouchedEvent;

	private bool m_TouchEnable = true;
	private bool m_Flyed;

	public void SetTouchDisable()
	{
		m_TouchEnable = false;
	}

	public void SetTouchEnable()
	{
		m_TouchEnable = true;
	}

	public void SetIconFlyed()
	{
		Fly();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (m_TouchEnable)
		{
			Fly();
		}
	}

	void Fly()
	{
		if (m_Flyed)
		{
			return;
		}
		m_Flyed = true;
		m_TouchEnable = false;
		if (iconTouchedEvent != null)
		{
			iconTouchedEvent(this);
		}
	}
}
