/*
 * Extends the main store popup so that clicks, closing and successful purchases are each sent to
 * TallenorFlurry.LogEvent. AddListeners subscribes OnPurchasedDone to the injected purchase signal
 * and RemoveListeners unsubscribes it, so purchases are logged only between those calls. Both
 * logging paths build the same label: the current scene's name plus "_MainStore", replaced by
 * GameFlurry.storePopupName plus "_MainStore" when that is set. On the Map scene, "_ButtonStore"
 * or "_BuildingStore" is appended. A click uses the label as the event name. A purchase logs
 * "On_Purchase" with the label under SceneName.
 */
using UnityEngine;
using System.Collections.Generic;

using TabTale;

namespace Game
{
	public class GameMainStorePopManager : ZenmeNia.TallenorMainStorePopManager
	{
		[Inject]
		public IAPPurchaseDoneSignal m_PurchaseDoneSignal{ get; set; }

		[Inject]
		public ZenmeNia.TallenorGlobalRecordModel globalRecordModel{ get; set;}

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
			// Asks Unity to release assets no longer referenced, once the popup stops listening.
			Resources.UnloadUnusedAssets ();
		}

		protected override void CloseBtnClick ()
		{
			// The close event is logged before the base handler runs; other buttons log after
			// theirs.
			SendClickFlurry ("Close");
			base.CloseBtnClick ();
		}

		protected override void OnButtonClickWithButtonName (string buttonName)
		{
			base.OnButtonClickWithButtonName (buttonName);
			SendClickFlurry (buttonName);
		}

		void SendClickFlurry(string buttonName)
		{
			Dictionary<string,object> dic = new Dictionary<string, object> ();
			dic.Add ("Clicks", buttonName);
			dic.Add ("Game_Duration", globalRecordModel.GameDuration);
			dic.Add ("Session_Number", globalRecordModel.SessionNumber);

			// Example: with storePopupName "Shop" on the Map scene and isButtonStore true, the
			// label becomes "Shop_MainStore_ButtonStore".
			string sceneName = GameFlurry.GetSceneFlurryName(GlobalData.CurSceneID) + "_MainStore";
			if(!string.IsNullOrEmpty(GameFlurry.storePopupName))
			{
				sceneName = GameFlurry.storePopupName + "_MainStore";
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
			// Any result other than success logs nothing.
			if(result.result == IAPCommandResult.IAP_EXECUTER_RESULT_SUCCESS)
			{
				Dictionary<string,object> dic = new Dictionary<string, object > ();
				dic.Add ("Session_Number", globalRecordModel.SessionNumber);
				dic.Add ("Game_Duration", globalRecordModel.GameDuration);
				string storeScene = GameFlurry.GetSceneFlurryName (GlobalData.CurSceneID) + "_MainStore";
				if(!string.IsNullOrEmpty(GameFlurry.storePopupName))
				{
					storeScene = GameFlurry.storePopupName + "_MainStore";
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
