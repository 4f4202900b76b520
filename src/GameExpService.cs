/*
 * Drives the experience bar. An add-exp request writes the full amount to recordStateModel at once
 * and then drops stars whose values sum to it. Each landing star raises tempCurExp, and Update
 * eases the shown curExp toward it. flyingExp holds exp not yet landed, so the finish callback
 * fires only once every star has landed and the bar has caught up. Crossing totalExpValue from
 * below flags buildings for an unlock check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TabTale;
using strange.extensions.signal.impl;
using Game;
using ZenmeNia;
using UnityEngine.UI;


public class GameExpService : GameView
{
	public Image fillImage;
	public Transform fallIconsParent;
	public Transform endPosTrans;
	public GameObject iconUi;
	public ParticleSystem iconParticle;
	public Transform flyTextParentTrans;
	public Text expText;

	[Inject]
	public GameRecordStateModel recordStateModel{ get; set; }

	private int curExp;
	private int tempCurExp;
	private int totalExp;
	// Exp of the stars still on their way to the bar.
	private int flyingExp;

    /// <summary>
    /// Only one finish callback is held; a new request replaces the previous one.
    /// </summary>
    private Action addExpFinished;

	public Signal<int, int, Action> addExpSignal = new Signal<int, int, Action>();

	protected override void OnRegister ()
	{
		base.OnRegister ();
		addExpSignal.AddListener (OnAddExpEvent);
	}
	protected override void OnUnRegister ()
	{
		addExpSignal.RemoveListener (OnAddExpEvent);
		base.OnUnRegister ();
	}

	protected override void Start ()
	{
		base.Start ();
		curExp = recordStateModel.curExpValue;
		tempCurExp = curExp;
		totalExp = recordStateModel.totalExpValue;

		var pRectTrans = expText.GetComponent<RectTransform> ();
		pRectTrans.SetWidth (160);

		expText.transform.localPosition = new Vector3 (23, 0, 0);


		UpdateExpStatus ();
	}

	/// <summary>
	/// Eases curExp toward tempCurExp each frame; rounding up guarantees it lands exactly, which,
	/// once no star is still on its way, is what fires addExpFinished.
	/// </summary>
	void Update ()
	{
		if (curExp < tempCurExp) {
			// For example, with curExp 10, target 20 and deltaTime 0.02, the Lerp gives 11.0 and
			// the ceiling gives 11. Any positive step rises by at least one.
			curExp = Mathf.CeilToInt (Mathf.Lerp (curExp, tempCurExp, Time.deltaTime * 5.0f));
			UpdateExpStatus ();

			if (curExp == tempCurExp && flyingExp == 0) {
				Debug.LogError ("XXXX Exp finished " + curExp);
				if (addExpFinished != null) {
					addExpFinished ();
				}
			}
		}	
	}


	void OnAddExpEvent (int pStarCount, int pAddExp, Action pFinishAction)
	{
		AddExpToDB (pAddExp);
		flyingExp += pAddExp;
        addExpFinished = pFinishAction;
		StartCoroutine (StartCreateStars (pStarCount, pAddExp));
	}

	IEnumerator StartCreateStars (int pStarCount, int pAddExp)
	{
		// The split matches the gold one: 10 exp over 3 stars gives 3 and 3, and the last star
		// carries the remaining 4.
		int starValue = pAddExp / pStarCount;
		while (pStarCount > 0) {
			if (pStarCount == 1) {
				starValue = pAddExp;
			}
			pStarCount--;
			CreatDropStar (starValue);
			pAddExp -= starValue;
			yield return new WaitForSeconds (UnityEngine.Random.Range (0.2f, 0.5f));
		}
	}


	protected void CreatDropStar (int starValue)
	{
		// Stars start at a random x between -220 and 220 near the parent's top edge.
		Vector3 screenPos = new Vector3 (UnityEngine.Random.Range (-200f, 200f), -5, 0);
		screenPos += new Vector3 (UnityEngine.Random.Range (-20.0f, 20.0f), 0, 0);
		GameObject pObj = ZenmeNia.TallenorLoad.Instantiate ("Star_AddStar", fallIconsParent, TallenorLoad.TransStayOption.Non);
		pObj.SetActive (true);
		pObj.transform.localScale = Vector3.one;
		pObj.transform.localPosition = screenPos;
		pObj.transform.SetAsLastSibling ();
		var pMoveScript = pObj.GetComponentInChildren<GameMoveStar> ();
		pMoveScript.init (screenPos, endPosTrans, starValue, 0);
		// When a star lands, its value moves from flyingExp into tempCurExp.
		pMoveScript.EndMoveEvent = AddTempScore;
	}

	void AddTempScore (int pValue)
	{
		tempCurExp += pValue;
		flyingExp -= pValue;
		PlayAddExpEffect (pValue);
	}

	public void UpdateExpStatus ()
	{
		// The fill uses the raw ratio, while the text caps the current value at the total.
		fillImage.fillAmount = (float)curExp / totalExp;

		if (expText != null) {
			expText.text = string.Format ("{0}/{1}", Mathf.Min (curExp, totalExp), totalExp);
		}
	}

	public void AddExpToDB (int pAddExp)
	{
		// Same crossing rule as gold: only a move from below the total to at or above it sets the
		// flag.
		bool canUnlock = recordStateModel.curExpValue >= recordStateModel.totalExpValue;

		recordStateModel.curExpValue += pAddExp;

		if (!canUnlock && recordStateModel.curExpValue >= recordStateModel.totalExpValue) {
			canUnlock = true;
			GameMapData.needCheckUnlockBuilding = true;
		}
	}

	/// <summary>
	/// Raises only the bar target, without touching the record or flyingExp.
	/// </summary>
	public void AddExpValue (int pAddExp)
	{
		tempCurExp += pAddExp;

		PlayAddExpEffect(pAddExp);
	}

	public void PlayAddExpEffect(int pExpValue){
		LeanTween.scale (iconUi, Vector3.one * 1.3f, 0.1f).setOnComplete (delegate() {
			LeanTween.scale (iconUi, Vector3.one, 0.2f);
		});
		iconParticle.Play ();
		GameFlyNumberControl.Create (pExpValue, flyTextParentTrans);
	}

	/// <summary>
	/// Drains the fill to empty over 2 seconds, then reloads current and total exp from the record
	/// and redraws.
	/// </summary>
	public IEnumerator ClearCurExpEffect(){
		LeanTween.value (gameObject, 1, 0, 2.0f).setOnUpdate (delegate(float f) {
			fillImage.fillAmount = f;
		});
		yield return new WaitForSeconds (2.0f);
		curExp = recordStateModel.curExpValue;
		tempCurExp = curExp;
		totalExp = recordStateModel.totalExpValue;
		UpdateExpStatus ();
	}
}
