using TabTale;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The bakery's offer after a payment: watch a rewarded video to be paid the food's coins once
	/// more. The answer is GameBakeryCommonData.PaymentDouble, which the bakery reads when the popup
	/// closes: set only when the video rewards; closing without it leaves the payment single.
	/// </summary>
	public class DoubleCoinsPopup : TallenorGenericPopupBase
	{
		public const string WatchKey = "Watch";
		const string VideoKey = "DoubleCoins";

		[Inject]
		public GameBakeryCommonData bakeryCommonData { get; set; }
		[Inject]
		public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }
		[Inject]
		public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

		protected override void AddListeners()
		{
			base.AddListeners();
			bakeryCommonData.PaymentDouble = false;
			rewardedAdResultSignal.AddListener(OnRewardedAdResult);
		}

		protected override void RemoveListeners()
		{
			rewardedAdResultSignal.RemoveListener(OnRewardedAdResult);
			base.RemoveListeners();
		}

		protected override void OnUIButtonClick(TallenorUINormalButton button)
		{
			base.OnUIButtonClick(button);
			if (button.ButtonKey == WatchKey)
			{
				requestRewardedAdsSignal.Dispatch(new GameElementData(GameElementType.Currency, VideoKey, 0));
			}
		}

		void OnRewardedAdResult(bool rewarded, GameElementData data)
		{
			if (data.key != VideoKey)
			{
				return;
			}
			bakeryCommonData.PaymentDouble = rewarded;
			if (rewarded)
			{
				ClosePopup();
			}
		}
	}
}
