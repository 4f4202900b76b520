/*
 * Popup shown when a map building needs more coins than the player has. It shows the needed amount
 * inside localized text and places the coin icon by language and digit count. It logs analytics
 * when it opens, on "get now", on close and after a successful purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Game;
using ZenmeNia;
using TabTale;

public class MapNeedCoinPopup : TallenorGenericPopupBase {


	private MapBuildingData curBuildingData;

	public Text coinText;
	public Text contentText;
	public Vector3[] coinPosCN;
	public Vector3[] coinPosEN;
	[Inject]
	public GameMapData mapData{ get; set; }
	[Inject]
	public TallenorGlobalRecordModel globalRecordModel{ get; set; }
	[Inject]
	public IAPPurchaseDoneSignal m_PurchaseDoneSignal { get; set; }
	[Inject]
	public GameGlobalData globalData { get; set; }
	private string itemValue;

	protected override void AddListeners ()
	{
		base.AddListeners ();
		m_PurchaseDoneSignal.AddListener (OnPurchasedDone);
	}
	
	protected override void RemoveListeners ()
	{
		m_PurchaseDoneSignal.RemoveListener (OnPurchasedDone);
		base.RemoveListeners ();
	}

	protected override void Start ()
	{
		base.Start ();
		// The building data comes from the store saved in mapData.curBakeryStore.
		curBuildingData = mapData.GetBuildingDataByStore (mapData.curBakeryStore);
		coinText.text = curBuildingData.needCoin.ToString ();
		AdjustConinInText ();

		// Scene name plus store, reused as the "Scene" value of every popup event.
		itemValue = GameFlurry.GetSceneFlurryName (TallenorSceneID.Map) + "_" + mapData.curBakeryStore.ToString ();
		SentFlurryEvent ("Not_Enough_Coins_PopUp", itemValue);
		SentNeedCoinFlurry (curBuildingData.targetStore);
	}

	private void AdjustConinInText(){
		string pContent = GameLocalization.Get ("txt_map_need_coins");
		int pCoinCount = curBuildingData.needCoin;
		// The digit count indexes the position arrays: 250 has 3 digits and uses entry 3.
		// Languages other than English and Chinese leave the coin position as it is.
		int pCharCount = pCoinCount.ToString ().Length;
		// The spaces after the number leave room for the coin icon, which is placed over the text.
		string pCoinStr = string.Format ("{0:D}       ", pCoinCount);
		contentText.text = pContent.Replace ("XXXX", pCoinStr);
		switch (TallenorMainController.PluginManager.Language) {
		case TallenorLanguage.ChineseSimplified:
		case TallenorLanguage.ChineseTraditional:
			coinText.transform.parent.localPosition = coinPosCN [pCharCount];
			break;
		case TallenorLanguage.English:
			coinText.transform.parent.localPosition = coinPosEN [pCharCount];
			break;
		}
	}

	public void GetNowBtnClicked(){
		SentFlurryEvent ("Not_Enough_Coins_PopUp_GetNow" ,itemValue);
	}

	protected override void ClosePopup(){
		SentFlurryEvent ("Not_Enough_Coins_PopUp_Close", itemValue);
		base.ClosePopup ();
	}
	private void SentFlurryEvent(string pEvenetName, string pItem){
		Dictionary<string, object> pParme = new Dictionary<string, object> ();
		pParme.Add ("Scene", pItem);
		pParme.Add ("Game_Duration", globalRecordModel.GameDuration);
		pParme.Add ("Session_Number", globalRecordModel.SessionNumber);
		TallenorFlurry.LogEvent (pEvenetName, pParme);
	}
	private void SentNeedCoinFlurry(BakeryStore pStore){
		// The store's enum value is logged as "shop_" plus its integer, except stores 10 to 12,
		// which share the label "shop_10_to_12".
		string pStoreStr = string.Format ("shop_{0}", (int)pStore);
		switch (pStore) {
		case BakeryStore.shop_10:
		case BakeryStore.shop_11:
		case BakeryStore.shop_12:
			pStoreStr = "shop_10_to_12";
			break;
		}
		TallenorFlurry.LogEvent ("XP_Unlocked_Not_Enough_Coins", pStoreStr, globalRecordModel.SessionNumber);
	}
	private void OnPurchasedDone(PurchaseIAPResult result)
	{
		// Only successful purchases are logged; other results are ignored.
		if(IAPPurchaseResult.IAPPurchaseResultSuccess != result.result)
			return;
		Dictionary<string, object> pParame = new Dictionary<string, object>();
		pParame.Add ("Session_Number", globalRecordModel.SessionNumber);
		pParame.Add ("Game_Duration", globalRecordModel.GameDuration);
		string pStoreStr = "Map_Not_Enough_Coins_PopUp_Store"; 
		pParame.Add ("SceneName", pStoreStr);

		TallenorFlurry.LogEvent("On_Purchase", pParame);
	}
}
