/*
 * Makes a store item pulse. On start it sets its scale to 0.9, eases up to full size over 0.8
 * seconds, then ping-pongs to 1.1 without end. A press cancels its tweens and grows it to 1.1, and
 * a release restarts the pulse. StopPingpong resets it to full scale and cancels its tweens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StorePopItem : TabTale.GameView,IEventSystemHandler,IPointerDownHandler,IPointerUpHandler {
	Coroutine m_CircleCoroutine;

	public void OnPointerDown(PointerEventData eventData)
	{
		LeanTween.cancel (gameObject);
		// setIgnoreTimeScale lets the press animation run even while the time scale is zero.
		LeanTween.scale (gameObject, Vector3.one * 1.1f, 0.2f).setIgnoreTimeScale (true);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Show ();
	}

	protected override void Start ()
	{
		base.Start ();
		transform.localScale = Vector3.one * 0.9f;
		Show ();
	}

	void Show()
	{
		gameObject.SetActive (true);
		PlayPingpong ();
	}

	void PlayPingpong()
	{
		LeanTween.scale (gameObject, Vector3.one, 0.8f).setOnComplete (()=>{
			LeanTween.scale (gameObject, Vector3.one * 1.1f, 1f).setLoopPingPong ();
		});
	}

	public void StopPingpong()
	{
		transform.localScale = Vector3.one;
		LeanTween.cancel (gameObject);
	}
}
