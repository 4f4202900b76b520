/*
 * Shows the contest reward popup. Start reads the gold and XP amounts from the current button's
 * lists at the player's grade and hides the reward UI. When the popup finishes showing, a
 * coroutine stores both rewards, logs them, reveals the medal and counts the text up. It then
 * starts two icon flights whose per-icon callbacks advance the displayed totals. Only after both
 * flights report completion does the OK button appear; back presses before that hurry the flights
 * and are consumed.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using System;
using strange.extensions.command.impl;
using Game;
using UnityEngine.UI;

public class ContestResultPopup : TallenorGenericPopupBase {

	public GameObject rewardUiParent;

	public Game.GameGlodControl glodControl;
	public GameExpService expService;

	public GameObject addStarExpUiParent;
	public GameObject goldIcon;
	public Text goldText;
	int totalGoldValue;

	public GameObject expIcon;
	public Text expText;
	int totalExpValue;

	public Text titleText;

	public GameObject lightUis;
	public Image cupUiImage;

	public GameObject okBtnParent;
	public GameObject cupParticle;

	[Inject]
	public GameGlobalData globalData { get; set; }
	[Inject]
	public GameRecordStateModel recordStateModel { get; set; }
	[Inject]
	public ContestData contestData { get; set; }


	protected override void Start () {
		base.Start ();

		// Fallback for opening without a chosen button: picks recorded button 0 to 3 and takes the
		// recipe item from the static curContestType.
		if (ContestData.curContestBtnData == null) {
			ContestData.curContestBtnData = recordStateModel.GetContestBtnByIndex (UnityEngine.Random.Range (0, 4));
			globalData.m_CurRecipeItemID = globalData.GetRecipeTypeItem (ContestData.curContestType);
		}

		int tGradeIndex = contestData.playerGrade;
		totalGoldValue = ContestData.curContestBtnData.goldRewardArray [tGradeIndex];
		totalExpValue = ContestData.curContestBtnData.expRewardArray [tGradeIndex];

		// Only in the macOS editor, zero maker coin and XP values are replaced with 100.
		if (Application.platform == RuntimePlatform.OSXEditor) {
			if (globalData.MakerFoodCoins == 0) {
				globalData.MakerFoodCoins = 100;
			}
			if (globalData.MakerFoodXP == 0) {
				globalData.MakerFoodXP = 100;
			}
		}

		// Texts start at +0 and the two reward widgets at zero scale, so the later tweens grow
		// them from nothing.
		goldText.text = "+0";
		expText.text = "+0";
		glodControl.transform.localScale = Vector3.zero;
		expService.transform.localScale = Vector3.zero;

		GameRecipeItemData pRecipeItem = globalData.GetRecipeItemData (globalData.m_CurRecipeItemID);
		// The localized title also becomes part of the analytics label.
		titleText.text = contestData.GetNameByRecipeId(globalData.m_CurRecipeItemID);

		lightUis.SetActive (false);
		cupUiImage.gameObject.SetActive (false);

		okBtnParent.SetActive (false);
		cupParticle.SetActive (false);
	}
		

	protected override void OnShowFinished ()
	{
		base.OnShowFinished ();

		StartCoroutine (StartRewardEffect ());
	}

	bool handleBackEvent;
	System.Collections.IEnumerator StartRewardEffect(){

		handleBackEvent = true;

		yield return new WaitForEndOfFrame ();

		// Rewards are written to storage here, before any animation; the flying icons only advance
		// the on-screen values.
		glodControl.AddGoldToDB(totalGoldValue);
		expService.AddExpToDB (totalExpValue);

		// A btnIndex of 0 produces Contest_ResultPopup_SpecialButn1_ followed by the title.
		string pItemFluryValue = string.Format("Contest_ResultPopup_SpecialButn{0}_{1}", ContestData.curContestBtnData.btnIndex+1 ,titleText.text);
		GameFlurry.Instance.SentCoinEarnedFlurry(pItemFluryValue);


		// Grade 0 loads settlement_medal_001. SetNativeSize runs before the scale tween so the
		// medal grows to its sprite size.
		cupUiImage.sprite = Resources.Load<Sprite> (string.Format("settlement_medal_00{0}",contestData.playerGrade+1));
		cupUiImage.SetNativeSize ();
		cupUiImage.gameObject.SetActive (true);
		cupUiImage.transform.localScale = Vector3.zero;
		LeanTween.scale (cupUiImage.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBack);

		lightUis.SetActive (true);


		// Counts from 0 to the total over one second. CeilToInt shows 12.3 as +13 and ends on the
		// exact total.
		LeanTween.value (this.gameObject, 0,totalGoldValue, 1f).setOnUpdate ((float f) => {
			goldText.text = "+" + Mathf.CeilToInt (f).ToString ();
		});	
		LeanTween.value (this.gameObject, 0,totalExpValue, 1f).setOnUpdate ((float f) => {
			expText.text = "+" + Mathf.CeilToInt (f).ToString ();
		});

		glodControl.gameObject.SetActive (true);
		glodControl.transform.localScale = Vector3.zero;
		LeanTween.scale (glodControl.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBack);

		expService.gameObject.SetActive (true);
		expService.transform.localScale = Vector3.zero;
		LeanTween.scale (expService.gameObject, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBack);


		// The cup particles start once the 0.5 s grow tweens finish, and the flights start 0.1 s
		// later.
		yield return new WaitForSeconds (0.5f);
		cupParticle.SetActive (true);

		yield return new WaitForSeconds (0.1f);
		StartCoroutine (ShowFlyGoldEffect ());
		StartCoroutine (ShowFlyExpEffect ());

	}

	CommonIconAnimControl goldAnimControl;
	bool isFlyGoldFinished;
	System.Collections.IEnumerator ShowFlyGoldEffect(){

		// Each flight clears only its own flag; whichever flight finishes second sees both flags
		// set and starts ShowEndEffect.
		isFlyGoldFinished = false;

		yield return new WaitForEndOfFrame ();


		goldAnimControl = CommonIconAnimControl.CreateIcons (m_ScaleParent.transform);
		goldAnimControl.iconPrefab = "Gold_Prefab";
		goldAnimControl.totalValue = totalGoldValue;
		goldAnimControl.createArea1 = cupUiImage.transform.position;
		goldAnimControl.createArea2 = cupUiImage.transform.position;
		// Gold icons land on a span running from 450 units left of the OK button to the button
		// itself; XP icons use the span to its right.
		goldAnimControl.endArea1 = okBtnParent.transform.TransformPoint (Vector3.left * 450);
		goldAnimControl.endArea2 = okBtnParent.transform.position;
		goldAnimControl.flyTarget = glodControl.goldUiIcon;

		goldAnimControl.flyTime = 0.6f;
		goldAnimControl.waitFlyTime = 5;
		// Each landed icon's share is added to the displayed gold, separately from the amount
		// already stored.
		goldAnimControl.flyOneIconFinished = (int f) => {
			glodControl.AddGoldForEffect(f);
		};

		goldAnimControl.flyFinished = () => {
			isFlyGoldFinished =true;
			if(isFlyGoldFinished && isFlyExpFinished){
				StartCoroutine(ShowEndEffect());
			}
		};



	}

	CommonIconAnimControl expAnimControl;
	bool isFlyExpFinished;
	System.Collections.IEnumerator ShowFlyExpEffect(){

		isFlyExpFinished = false;

		yield return new WaitForEndOfFrame ();


		expAnimControl = CommonIconAnimControl.CreateIcons (m_ScaleParent.transform);
		expAnimControl.iconPrefab = "Star_Prefab";
		expAnimControl.totalValue = totalExpValue;
		expAnimControl.createArea1 = cupUiImage.transform.position;
		expAnimControl.createArea2 = cupUiImage.transform.position;
		expAnimControl.endArea1 =  okBtnParent.transform.position;
		expAnimControl.endArea2 = okBtnParent.transform.TransformPoint (Vector3.right * 450);
		expAnimControl.flyTarget = expService.iconUi;

		expAnimControl.flyTime = 0.6f;
		expAnimControl.waitFlyTime = 5;
		expAnimControl.flyOneIconFinished = (int f) => {
			expService.AddExpValue(f);
		};

		expAnimControl.flyFinished = () => {
			isFlyExpFinished = true;
			if(isFlyGoldFinished && isFlyExpFinished){
				StartCoroutine(ShowEndEffect());
			}
		};



	}

	System.Collections.IEnumerator ShowEndEffect(){
		// After 0.5 s, the OK button grows to 0.6 scale and both icon sets are destroyed.
		yield return new WaitForSeconds (0.5f);
		okBtnParent.SetActive (true);
		okBtnParent.transform.localScale = Vector3.zero;
		LeanTween.scale (okBtnParent, Vector3.one*0.6f, 0.5f).setEase (LeanTweenType.easeOutBack);

		if (expAnimControl != null) {
		expAnimControl.DestoryIcons ();
		}
		if (goldAnimControl != null) {
		goldAnimControl.DestoryIcons ();
		}
	}

	protected override bool OnBackButtonPress ()
	{
		// Back asks each flight that accepts back events to fly its icons. The press reaches the
		// base popup only once OK is visible; otherwise returning true consumes it.
		if (goldAnimControl != null && goldAnimControl.handleBackEvent) {
			goldAnimControl.FlyIcons ();
		}
		if (expAnimControl != null && expAnimControl.handleBackEvent) {
			expAnimControl.FlyIcons ();
		}
		if (okBtnParent.activeSelf){
			return base.OnBackButtonPress ();
		}
		return true;
	}

}
