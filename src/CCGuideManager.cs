using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmeNia;

/// <summary>
/// The scene's hint layer on the UI canvas: a finger that slides from one point to another, a tap
/// area that reports the player's tap (OnGuideClick), and a tapping hand. Positions are UI world
/// positions (CCTool.GetSceneToUIWorldPos turns a scene position into one).
/// </summary>
public class CCGuideManager : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// How long the finger takes to slide, and how long it rests at the end before sliding again.
	/// </summary>
	public const float FingerMoveTime = 1f;
	public const float FingerRestTime = 0.5f;

	[SerializeField]
	Image m_Finger;
	[SerializeField]
	Image m_Touch;
	[SerializeField]
	Image m_HandClick;
	[SerializeField]
	Vector2 m_TouchSize = new Vector2(160f, 160f);

	/// <summary>
	/// Runs when the player taps the tap area.
	/// </summary>
	public Action OnGuideClick;

	Coroutine m_FingerLoop;

	/// <summary>
	/// Makes a guide under the parent, its parts built in code.
	/// </summary>
	public static CCGuideManager Create(Transform parent)
	{
		GameObject obj = new GameObject("CCGuideManager", typeof(RectTransform));
		obj.transform.SetParent(parent, false);
		return obj.AddComponent<CCGuideManager>();
	}

	void Awake()
	{
		if (m_Finger == null)
		{
			m_Finger = CreatePart("Finger");
		}
		if (m_Touch == null)
		{
			m_Touch = CreatePart("Touch");
		}
		if (m_HandClick == null)
		{
			m_HandClick = CreatePart("HandClick");
		}
	}

	Image CreatePart(string partName)
	{
		GameObject obj = new GameObject(partName, typeof(RectTransform));
		obj.transform.SetParent(transform, false);
		obj.SetActive(false);
		return obj.AddComponent<Image>();
	}

	public GameObject Finger { get { return m_Finger.gameObject; } }
	public GameObject Touch { get { return m_Touch.gameObject; } }
	public GameObject HandClick { get { return m_HandClick.gameObject; } }

	/// <summary>
	/// Slides the finger from one point to the other, over and over until hidden.
	/// </summary>
	public void ShowFinger(Vector3 from, Vector3 to)
	{
		ShowFinger(from, to, true);
	}

	/// <summary>
	/// Slides the finger from one point to the other; again and again when loop is set, otherwise
	/// once, then the finger hides.
	/// </summary>
	public void ShowFinger(Vector3 from, Vector3 to, bool loop)
	{
		HideFinger();
		m_Finger.gameObject.SetActive(true);
		m_FingerLoop = StartCoroutine(MoveFinger(from, to, loop));
	}

	IEnumerator MoveFinger(Vector3 from, Vector3 to, bool loop)
	{
		do
		{
			m_Finger.transform.position = from;
			LeanTween.move(m_Finger.gameObject, to, FingerMoveTime);
			yield return new WaitForSeconds(FingerMoveTime + FingerRestTime);
		}
		while (loop);
		m_FingerLoop = null;
		m_Finger.gameObject.SetActive(false);
	}

	public void HideFinger()
	{
		if (m_FingerLoop != null)
		{
			StopCoroutine(m_FingerLoop);
			m_FingerLoop = null;
		}
		LeanTween.cancel(m_Finger.gameObject);
		m_Finger.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the tap area (of the usual size) at the position, with the tapping hand; a tap runs the callback.
	/// </summary>
	public void ShowTouch(Vector3 pos, Action onClick)
	{
		ShowTouch(pos, onClick, m_TouchSize);
	}

	/// <summary>
	/// Shows a tap area of the given size at the position, with the tapping hand; a tap runs the callback.
	/// </summary>
	public void ShowTouch(Vector3 pos, Action onClick, Vector2 size)
	{
		OnGuideClick = onClick;
		m_Touch.rectTransform.sizeDelta = size;
		ShowTouch(pos, true);
	}

	/// <summary>
	/// Shows the tap area at the position, with the tapping hand when showHand is set; a tap runs
	/// OnGuideClick.
	/// </summary>
	public void ShowTouch(Vector3 pos, bool showHand)
	{
		m_Touch.transform.position = pos;
		m_Touch.gameObject.SetActive(true);
		if (showHand)
		{
			ShowHandClick(pos);
		}
	}

	/// <summary>
	/// Shows the hand tapping at the position.
	/// </summary>
	public void ShowHandClick(Vector3 pos)
	{
		GameObject hand = m_HandClick.gameObject;
		LeanTween.cancel(hand);
		hand.transform.position = pos;
		hand.transform.localScale = Vector3.one;
		hand.SetActive(true);
		LeanTween.scale(hand, new Vector3(0.8f, 0.8f, 1f), 0.3f).setLoopPingPong();
	}

	/// <summary>
	/// Hides the finger, the tap area and the hand. OnGuideClick is kept.
	/// </summary>
	public void Hide()
	{
		HideFinger();
		m_Touch.gameObject.SetActive(false);
		LeanTween.cancel(m_HandClick.gameObject);
		m_HandClick.gameObject.SetActive(false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.rawPointerPress != m_Touch.gameObject || !m_Touch.gameObject.activeInHierarchy)
		{
			return;
		}
		Action onClick = OnGuideClick;
		if (onClick != null)
		{
			onClick();
		}
	}
}
