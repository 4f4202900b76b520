using strange.extensions.injector.impl;
using TabTale;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// The game's context, on the first object of scene 1. On waking it binds the data, models and
	/// signals that the whole game shares, so views can inject them and plain classes can fetch
	/// them with GetInstance.
	/// </summary>
	public class TallenorRoot : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			InjectionBinder binder = InjectionBinder.Instance;
			binder.Bind<GameRecordStateModel>();
			binder.Bind<TallenorGlobalRecordModel>();
			binder.Bind<GameCenterRecordModel>();
			binder.Bind<GameAnimatorData>();
			binder.Bind<GameGlobalData>();
			binder.Bind<GameBakeryCommonData>();
			binder.Bind<TallenorDressupData>();
			binder.Bind<TallenorRoleControl>();
			binder.Bind<TallenorUIButtonClickSignal>();
			binder.Bind<TallenorPopupClosedSignal>();
			binder.Bind<IBackButtonService, BackButtonService>();
			binder.Bind<ITallenorStoreConfigData, StoreConfigData>();
			binder.Bind<TallenorStoreControl>();
			binder.Bind<TallenorStoreUpdateStateSignal>();
			binder.Bind<IAPPurchaseDoneSignal>();
			binder.Bind<IInAppPurchaseService, InAppPurchaseService>();
			binder.Bind<DragGestureSignal>();
			binder.Bind<DownEventSignal>();
			binder.Bind<UpEventSignal>();
			binder.Bind<CakeStepFinishedSingal>();
			binder.Bind<GoldReleaseLockSignal>();
			binder.Bind<GoldBuyItemSignal>();
			binder.Bind<GameCollectStarSignal>();
			binder.Bind<GameDecorationCategoryBtnClickSignal>();
			binder.Bind<CakeColorSingal>();
			binder.Bind<CakeColorEndSingal>();
			binder.Bind<GameDecorationLockStateModel>();
			binder.Bind<IModalityManager, ModalityManager>();
			binder.Bind<UpdateRvStatusSignal>();
			binder.Bind<RequestRewardedAdsSignal>();
			binder.Bind<RewardedAdResultSignal>();
			binder.Bind<TallenorDressStateModel>();
		}

		public static T GetInstance<T>()
		{
			return InjectionBinder.Instance.GetInstance<T>();
		}

		/// <summary>
		/// The named form; the game binds one instance a type, so the name is not needed.
		/// </summary>
		public static T GetInstance<T>(object name)
		{
			return GetInstance<T>();
		}
	}
}
