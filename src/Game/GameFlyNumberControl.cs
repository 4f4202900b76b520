/*
 * Shows a short-lived floating number label. Create spawns the "Text_FlyPrice" prefab under a
 * parent and puts it a few units from the parent's center. It then adds a plus sign to positive
 * values. Init colors the text, yellow for positive and orange otherwise, and starts Play. Play
 * moves the label up 60 units, fades it out and then destroys it.
 */
using System;
using ZenmeNia;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Game
{
	public class GameFlyNumberControl : GameView
	{
		public GameFlyNumberControl ()
		{
		}

		public static void Create (int pAddNumber, Transform pParent)
		{
			GameFlyNumberControl flyObj = TallenorLoad.Instantiate<GameFlyNumberControl> ("Text_FlyPrice", pParent, TallenorLoad.TransStayOption.Non);
			flyObj.transform.localPosition = new Vector2 (UnityEngine.Random.Range (-5f, 5f), UnityEngine.Random.Range (-5f, 5f));
			bool isAdd = true;
			string showText = pAddNumber.ToString ();
			// Zero counts as not added, so it shows "0" in orange; negatives already carry "-"
			// from ToString.
			if (pAddNumber > 0) {
				showText = "+" + showText;
			} else {
				isAdd = false;
			}
			flyObj.Init (showText, isAdd);
		}

		#pragma warning disable 649 
		[SerializeField]private Text m_text;
		#pragma warning restore 649 

		private void Init (string pText, bool pIsAdd)
		{
			m_text.text = pText;
			if (pIsAdd) {
				m_text.color = CCTool.Color255To1 (246, 244, 99, 255);
			} else {
				m_text.color = CCTool.Color255To1 (224, 127, 26, 255);
			}
			StartCoroutine (Play ());
		}

		IEnumerator Play ()
		{
			float tTime = 0.6f;
			CCAction.MoveLocalY (gameObject, transform.localPosition.y + 60, tTime);
			yield return new WaitForSeconds (0.3f);
			Color color = CCTool.Color255To1 (246, 244, 99, 255);
			color.a = 0;
			LeanTween.textColor (gameObject.GetComponent<RectTransform> (), color, tTime - 0.3f);
			// The object is destroyed 0.3 + 0.6 = 0.9 s after Play starts, after both the 0.6 s
			// rise and the fade have ended.
			yield return new WaitForSeconds (tTime);
			GameObject.Destroy (gameObject);
		}

	}
}
