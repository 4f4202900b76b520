/*
 * Adds event logging to the mini store popup, in the same way as the main store popup but with
 * "_MiniStore" labels. While listeners are registered, OnPurchasedDone receives purchase results
 * from the injected signal. Closing logs "Close" before the base close runs; any other button logs
 * its name after the base handler. The label starts from the current scene's name, or from
 * GameFlurry.storePopupName when that is not empty. On the Map scene it gains "_ButtonStore" or
 * "_BuildingStore", depending on GameFlurry.isButtonStore.
 */
using UnityEngine;
using System.Collections.Generic;

using TabTale;

namespace Game
{
	public class GameMiniStorePopManager : ZenmeNia.MiniStoreManager
	{
		[Inject]
		public IAPPurchaseDoneSignal m_PurchaseDoneSignal{ get; set; }

		[Inject]
		public ZenmeNia.TallenorGlobalRecordModel GlobalRecordModel{ get; set;}

		[Inject]
		public GameGlobalData GlobalData{ get; set; }

		protected override void AddListeners ()
		{
			base.AddListeners ();
			m_PurchaseDoneSignal.AddListener(OnPurchasedDone);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			m_PurchaseDoneSignal.RemoveListener(OnPurchasedDone);
			// Unloads unreferenced assets after the signal subscription is removed.
			Resources.UnloadUnusedAssets ();
		}

		protected override void CloseBtnClick ()
		{
			SendClickFlurry ("Close");
			base.CloseBtnClick ();
		}

		protected override void OnButtonClickWithButtonName (string buttonName)
		{
			base.OnButtonClickWithButtonName (buttonName);
			SendClickFlurry (buttonName);
		}

		/// <summary>
		/// Click events carry the button name, game duration and session number, and are logged
		/// under the built label.
		/// </summary>
		void SendClickFlurry(string buttonName)
		{
			Dictionary<string,object> dic = new Dictionary<string, object> ();
			dic.Add ("Clicks", buttonName);
			dic.Add ("Game_Duration", GlobalRecordModel.GameDuration);
			dic.Add ("Session_Number", GlobalRecordModel.SessionNumber);

			// Example: with no popup name set, on the Map scene with isButtonStore false, the
			// label is the Map scene's name plus "_MiniStore_BuildingStore".
			string sceneName = GameFlurry.GetSceneFlurryName(GlobalData.CurSceneID) + "_MiniStore";
			if(!string.IsNullOrEmpty(GameFlurry.storePopupName))
			{
				sceneName = GameFlurry.storePopupName + "_MiniStore";
			}

			if (GlobalData.CurSceneID == TallenorSceneID.Map) 
			{
				if (GameFlurry.isButtonStore) 
				{
					sceneName += "_ButtonStore";
				} 
				else 
				{
					sceneName += "_BuildingStore";
				}
			}

			ZenmeNia.TallenorFlurry.LogEvent (sceneName, dic);
		}

		void OnPurchasedDone(PurchaseIAPResult result)
		{
			// Only IAP_EXECUTER_RESULT_SUCCESS is logged, under the fixed name "On_Purchase", with
			// the label in SceneName.
			if(result.result == IAPCommandResult.IAP_EXECUTER_RESULT_SUCCESS)
			{
				Dictionary<string,object> dic = new Dictionary<string, object > ();
				dic.Add ("Session_Number", GlobalRecordModel.SessionNumber);
				dic.Add ("Game_Duration", GlobalRecordModel.GameDuration);
				string storeScene = GameFlurry.GetSceneFlurryName (GlobalData.CurSceneID) + "_MiniStore";
				if(!string.IsNullOrEmpty(GameFlurry.storePopupName))
				{
					storeScene = GameFlurry.storePopupName + "_MiniStore";
				}
				if (GlobalData.CurSceneID == TallenorSceneID.Map) 
				{
					if (GameFlurry.isButtonStore) 
					{
						storeScene += "_ButtonStore";
					} 
					else 
					{
						storeScene += "_BuildingStore";
					}
				}
				dic.Add ("SceneName", storeScene);
				ZenmeNia.TallenorFlurry.LogEvent ("On_Purchase", dic);
			}
		}
	}
}
