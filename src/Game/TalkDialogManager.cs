using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A speech bubble of the player's, made from the "TalkDialog" prefab under a UI parent. It
	/// pops in, shows its text, and closes on a tap, on its yes/no buttons when they are enabled,
	/// or by itself after closeTime; buttonClickedSignal then carries the answer (true for a tap or
	/// yes, false for no or the time running out).
	/// </summary>
	public class TalkDialogManager : MonoBehaviour, IPointerClickHandler
	{
		public const string PrefabPath = "TalkDialog";

		public RectTransform bgRectTrans;
		public Text contentText;
		public GameObject handTip;
		public Button yesButton;
		public Button noButton;

		/// <summary>Seconds a dialog without buttons stays before it closes by itself.</summary>
		public float closeTime = 3f;

		/// <summary>Whether the tap hint shows while the dialog waits.</summary>
		public bool showTip;

		public Signal<bool> buttonClickedSignal = new Signal<bool> ();

		bool m_BtnEnabled;
		bool m_Answered;

		public static TalkDialogManager CreateDialogManager (GameObject pParent, bool pIsLeft)
		{
			TalkDialogManager pDialog = TallenorLoad.Instantiate<TalkDialogManager> (PrefabPath, pParent.transform, TallenorLoad.TransStayOption.Local);
			// The bubble's tail points at the player, who stands on the left or the right.
			Vector3 pScale = pDialog.bgRectTrans.localScale;
			pScale.x = Mathf.Abs (pScale.x) * (pIsLeft ? 1f : -1f);
			pDialog.bgRectTrans.localScale = pScale;
			pDialog.handTip.SetActive (false);
			pDialog.yesButton.gameObject.SetActive (false);
			pDialog.noButton.gameObject.SetActive (false);
			pDialog.yesButton.onClick.AddListener (() => pDialog.Answer (true));
			pDialog.noButton.onClick.AddListener (() => pDialog.Answer (false));
			TallenorRoot.GetInstance<TallenorDialogManager> ().AddDialog (pDialog.gameObject);
			return pDialog;
		}

		public void SetTextContent (string pText)
		{
			contentText.text = pText;
		}

		/// <summary>
		/// Shows the yes/no buttons: the dialog then waits for an answer instead of closing by
		/// itself, and a tap on the bubble no longer closes it.
		/// </summary>
		public void EnableBtn ()
		{
			m_BtnEnabled = true;
			yesButton.gameObject.SetActive (true);
			noButton.gameObject.SetActive (true);
		}

		public IEnumerator ShowAutioCloseDialog ()
		{
			transform.localScale = Vector3.zero;
			LeanTween.scale (gameObject, Vector3.one, 0.3f).setEase (LeanTweenType.easeOutBack);
			yield return new WaitForSeconds (0.3f);
			handTip.SetActive (showTip);

			float pCloseAt = Time.time + closeTime;
			while (!m_Answered) {
				if (!m_BtnEnabled && Time.time >= pCloseAt) {
					Answer (false);
					break;
				}
				yield return null;
			}
			handTip.SetActive (false);
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			if (!m_BtnEnabled) {
				Answer (true);
			}
		}

		void Answer (bool pAnswer)
		{
			if (m_Answered)
				return;
			m_Answered = true;
			buttonClickedSignal.Dispatch (pAnswer);
		}

		public void DestoryUis ()
		{
			LeanTween.cancel (gameObject);
			Destroy (gameObject);
		}
	}
}
