using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The lock of the shop chosen on the map (GameMapData.curBakeryStore): it shows the experience
	/// and coins the shop needs. Its unlock button opens the shop once it is the next shop and the
	/// experience bar is full: with the coins it pays them, raises the player's level (the next
	/// shop's needs become the new targets) and closes, leaving the map to play the unlock effect;
	/// with too few coins the "MapNeedCoinPopup" says so.
	/// </summary>
	public class MapBuildingLockPopup : TallenorGenericPopupBase
	{
		public const string UnlockKey = "UnlockBtn";
		public const string NeedCoinPopup = "MapNeedCoinPopup";

		public GameGlodControl goldControl;
		public GameExpService expService;

		public Text expText;
		public Text coinText;

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public GameMapData mapData { get; set; }

		MapBuildingData curBuildingData;

		protected override void Start ()
		{
			base.Start ();
			mapData.isMapPopupShowing = true;
			curBuildingData = mapData.GetBuildingDataByStore (mapData.curBakeryStore);
			expText.text = string.Format ("{0}/{1}", Mathf.Min (recordStateModel.curExpValue, recordStateModel.totalExpValue), recordStateModel.totalExpValue);
			coinText.text = curBuildingData.needCoin.ToString ();
			TallenorFlurry.LogEvent ("Shop_Lock_PopUp", "Shop", mapData.curBakeryStore.ToString ());
		}

		protected override void OnDestroy ()
		{
			mapData.isMapPopupShowing = false;
			base.OnDestroy ();
		}

		protected override void OnUIButtonClick (TallenorUINormalButton button)
		{
			base.OnUIButtonClick (button);
			if (button.ButtonKey == UnlockKey) {
				TryUnlock ();
			}
		}

		/// <summary>
		/// Only the shop of the next level unlocks, and only with the experience bar full.
		/// </summary>
		bool IsExpReady {
			get {
				return curBuildingData.userLevel == recordStateModel.curUserLevel + 1 && recordStateModel.curExpValue >= recordStateModel.totalExpValue;
			}
		}

		void TryUnlock ()
		{
			if (!IsExpReady)
				return;
			if (recordStateModel.GlodCount < curBuildingData.needCoin) {
				mapData.curBakeryStore = curBuildingData.targetStore;
				TallenorMainController.ShowPopup (NeedCoinPopup);
				return;
			}

			goldControl.AddGoldToDB (-curBuildingData.needCoin);
			GameFlurry.Instance.SentCoinSpentFlurry ("Map_" + curBuildingData.targetStore + "_Unlock");
			recordStateModel.curUserLevel = curBuildingData.userLevel;
			// One shop a level: the level is the number of open shops.
			GameCenterData.Instance.SetOpenBakeryStoreAchievements (recordStateModel.curUserLevel);
			MapBuildingData pNextData = mapData.GetBuildingDataByLevel (curBuildingData.userLevel + 1);
			if (pNextData != null) {
				recordStateModel.totalExpValue = pNextData.totalExp;
				recordStateModel.needCoinValue = pNextData.needCoin;
			}
			recordStateModel.curExpValue = 0;
			recordStateModel.ResetTaskDifficultyList ();
			GameMapData.needCheckUnlockBuilding = false;

			foreach (GameEnterSceneButton pBuilding in mapData.mapSceneManager.mapBuildingParent.GetComponentsInChildren<GameEnterSceneButton> ()) {
				if (pBuilding.bakeryStore == curBuildingData.targetStore) {
					mapData.curUnlockBuilding = pBuilding;
				}
			}
			mapData.hasNewBuilding = true;
			ClosePopup ();
		}
	}
}
