using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One falling coin or star of a reward burst. Once it has landed and its touch is on, a touch
/// sends it to the counter; SetIconFlyed sends it without a touch. Either way it goes only once.
/// </summary>
public class CommonIconEvent : MonoBehaviour, IPointerDownHandler
{
	public int iconValue;
	public Action<CommonIconEvent> iconTouchedEvent;

	bool m_TouchEnable;
	bool m_Flyed;

	public void SetTouchEnable()
	{
		m_TouchEnable = true;
	}

	public void SetTouchDisable()
	{
		m_TouchEnable = false;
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
		if (m_Flyed || iconTouchedEvent == null)
		{
			return;
		}
		m_Flyed = true;
		m_TouchEnable = false;
		iconTouchedEvent(this);
	}
}
