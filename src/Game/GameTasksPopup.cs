using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The phone's list of customer orders ("Tasks_popup"). Back from a finished order it pays the
	/// order's coins and experience and removes it; otherwise each row shows an order (portrait,
	/// name, message) and its Go button takes the order into the bakery, once its recipe is
	/// unlocked (Makers bought, or its coin price paid).
	/// </summary>
	public class GameTasksPopup : TallenorGenericPopupBase
	{
		public const string GoKeyPrefix = "TaskGo_";

		public GameGlodControl glodControl;
		public GameTasksManager taskManager;
		public GameExpService expService;

		/// <summary>One row for each order slot; a row has a RawImage portrait, a name Text and a message Text.</summary>
		public GameObject[] taskRows;

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public GameGlobalData globalData { get; set; }
		[Inject]
		public GameMapData mapData { get; set; }

		protected override void Start ()
		{
			base.Start ();
			mapData.isMapPopupShowing = true;
			if (recordStateModel.isProcessingTask && globalData.m_TaskFinished) {
				CompleteSelectTask ();
			}
			ShowTaskRows ();
		}

		protected override void OnDestroy ()
		{
			mapData.isMapPopupShowing = false;
			base.OnDestroy ();
		}

		void CompleteSelectTask ()
		{
			GameTaskData pTask = recordStateModel.GetSelectTaskData;
			recordStateModel.isProcessingTask = false;
			globalData.m_TaskFinished = false;
			if (pTask == null)
				return;
			taskManager.SendTaskFlurryByEvent ("Task_Completed", pTask);
			glodControl.AddGoldToDB (pTask.goldValue);
			glodControl.AddGoldForEffect (pTask.goldValue);
			expService.AddExpToDB (pTask.expValue);
			expService.AddExpValue (pTask.expValue);
			recordStateModel.RemoveRecordTaskData ();
			taskManager.StopShakeAnim ();
		}

		void ShowTaskRows ()
		{
			List<GameTaskData> pTasks = recordStateModel.GetRecordTaskDataList;
			for (int i = 0; i < taskRows.Length; i++) {
				taskRows [i].SetActive (i < pTasks.Count);
				if (i >= pTasks.Count)
					continue;
				GameTaskData pTask = pTasks [i];
				Text[] pTexts = taskRows [i].GetComponentsInChildren<Text> (true);
				pTexts [0].text = pTask.playerName;
				string[] pMessages = pTask.isMale ? taskManager.allTaskContentByBoy : taskManager.allTaskContentByGirl;
				pTexts [1].text = GameLocalization.Get (pMessages [pTask.messageIndex]);
				StartCoroutine (LoadPortrait (taskRows [i].GetComponentInChildren<RawImage> (true), pTask.playerIcon));
			}
		}

		IEnumerator LoadPortrait (RawImage pImage, string pFileName)
		{
			using (WWW www = new WWW ("file://" + Application.persistentDataPath + "/" + pFileName)) {
				yield return www;
				if (string.IsNullOrEmpty (www.error)) {
					pImage.texture = www.texture;
				}
			}
		}

		protected override void OnUIButtonClick (TallenorUINormalButton button)
		{
			base.OnUIButtonClick (button);
			if (button.ButtonKey.StartsWith (GoKeyPrefix)) {
				StartTask (int.Parse (button.ButtonKey.Substring (GoKeyPrefix.Length)));
			}
		}

		void StartTask (int pIndex)
		{
			List<GameTaskData> pTasks = recordStateModel.GetRecordTaskDataList;
			if (pIndex >= pTasks.Count)
				return;
			GameTaskData pTask = pTasks [pIndex];
			if (IsRecipeLocked (pTask))
				return;

			for (int i = 0; i < pTasks.Count; i++) {
				pTasks [i].isSelect = i == pIndex;
			}
			recordStateModel.SaveData ();
			// Opening an order from the list is the guide's step 6.
			if (recordStateModel.guideIndex == 5) {
				recordStateModel.guideIndex = 6;
			}
			recordStateModel.isProcessingTask = true;
			globalData.m_TaskFinished = false;
			globalData.m_CurBakeryStore = pTask.bakeryStore;
			globalData.m_CurRecipeItemID = pTask.recipeItemId;
			taskManager.SendTaskFlurryByEvent ("Task_Started", pTask);
			GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Other;
			TallenorMainController.EnterScene (TallenorSceneID.Bakery_Common);
			ClosePopup ();
		}

		/// <summary>
		/// An IAP recipe waits for Makers (the mini store opens); a coin recipe not yet bought is
		/// paid now when the coins suffice (the coin store opens otherwise).
		/// </summary>
		bool IsRecipeLocked (GameTaskData pTask)
		{
			if (pTask.lockType == TallenorLockType.IAP && !globalData.IsPurchased (TallenorStoreID.Makers)) {
				TallenorMainController.Instance.ShowMiniStorePopup (TallenorStoreID.Makers, TallenorMiniStoreOpenType.ItemClickMiniStore);
				return true;
			}
			string pKey = string.Format ("{0}_{1}", pTask.bakeryStore, pTask.recipeItemId);
			if (pTask.lockType == TallenorLockType.Non && pTask.coinPrice > 0 && !recordStateModel.isMapRecipePurchased (pKey)) {
				if (recordStateModel.GlodCount < pTask.coinPrice) {
					TallenorMainController.Instance.ShowMiniStorePopup (TallenorStoreID.Coins, TallenorMiniStoreOpenType.ItemClickMiniStore);
					return true;
				}
				glodControl.BuyItemWithoutEffect (-pTask.coinPrice);
				recordStateModel.PurchaseMapRecipe (pKey);
			}
			return false;
		}
	}
}
