/*
 * Map button that opens the bakery scene for one store and recipe pair, unless an IAP lock or an
 * unpaid coin price blocks it. InitButtonInfo builds the purchase key and icon, then
 * InitStateControl works out the lock state; the store update signal reruns that check. On click,
 * IsItemLocked either opens a mini store, or pays with gold and waits for the gold release signal,
 * whose handler refreshes the state so a later click can enter.
 */
using UnityEngine;
using strange.extensions.command.impl;
using UnityEngine.UI;
using Game;
using ZenmeNia;

public class MapBuildingDetailButton : TallenorUINormalButton {

	[Header ("按钮关联的菜谱等数据")]
	public BakeryStore curBakeryStore;
	public RecipeItemID curRecipeItemId;

	public Image iconImage;
	public Image lineImage;
	public Vector3 parentPos;
	public TallenorLockType lockType;

	public Text priceText;
	public GameObject parentUi;
	public GameObject lockUi;

	private MapBuildingData curBuildingData;

	public GameGlodControl goldControl;

	[Inject]
	public GameRecordStateModel recordStateModel{ get; set; }
	[Inject]
	public GameGlobalData globalData{ get; set; }
	[Inject]
	public TallenorStoreUpdateStateSignal storeUpdateSignal{ get; set;}
	[Inject]
	public GameMapData mapData{ get; set; }
	[Inject]
	public GoldReleaseLockSignal releaseGoldLockSignal{ get; set; }

	private bool isIapLocked = false;
	private bool isPriceLocked = false;
	private string itemId = string.Empty;
	public int itemPrice = 100;
	public string curItemKey = string.Empty;

	protected override void OnRegister ()
	{
		base.OnRegister ();

		storeUpdateSignal.AddListener (InitStateControl);
	}

	protected override void OnUnRegister ()
	{
		releaseGoldLockSignal.RemoveListener (AfterGoldMoveAnim);
		storeUpdateSignal.RemoveListener (InitStateControl);
		base.OnUnRegister ();
	}

	protected override void OnClick ()
	{
		if (IsItemLocked ())
			return;
		// The chosen store and recipe are handed over through the shared globalData before the
		// scene switch.
		GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Map_Click;
		globalData.m_CurBakeryStore = curBakeryStore;
		globalData.m_CurRecipeItemID = curRecipeItemId;
		TallenorMainController.EnterScene (TallenorSceneID.Bakery_Common);
		base.OnClick ();
	}

	public void InitButtonInfo(){
		parentUi.transform.localPosition = parentPos;
		// Key in the form "{store}_{recipe}" under which the record model stores the coin
		// purchase.
		curItemKey = string.Format ("{0}_{1}", curBakeryStore, curRecipeItemId);
		GameRecipeItemData itemData = globalData.GetRecipeItemData (curRecipeItemId);
		// The sprite resource path is the recipe's icon name with "_001" added.
		iconImage.sprite = Resources.Load<Sprite>(itemData.m_RecipeItemIcon+"_001");
		iconImage.SetNativeSize ();
		curBuildingData = mapData.GetBuildingDataByStore (curBakeryStore);
		InitStateControl ();
	}

	public void ShowButton(bool pShowEffect = true){
		parentUi.SetActive (true);
		// Clicks stay off until the 0.3 s line fill and then the 0.4 s pop-in have both finished;
		// without the effect everything shows at once.
		handleClick = false;
		if (pShowEffect) {
			Transform pChildUi = transform.GetChild (0);
			pChildUi.localScale = Vector3.zero;
			lineImage.fillAmount = 0;
			LeanTween.value (gameObject, 0, 1, 0.3f).setOnUpdate ((float f) => {
				lineImage.fillAmount = f;
			}).setOnComplete (() => {
				LeanTween.scale (pChildUi.gameObject, Vector3.one, 0.4f).setEase (LeanTweenType.easeOutBack).setOnComplete (() => {
					handleClick = true;
				});
			});
		} else {
			Transform pChildUi = transform.GetChild (0);
			pChildUi.localScale = Vector3.one;
			lineImage.fillAmount = 1;
			handleClick = true;
		}
	}

	public void HideButton(){
		// Drops any pending purchase listener and cancels both tweens, so a completion callback
		// can't turn clicks back on after hiding.
		releaseGoldLockSignal.RemoveListener (AfterGoldMoveAnim);
		Transform pChildUi = transform.GetChild (0);
		LeanTween.cancel (gameObject);
		LeanTween.cancel (pChildUi.gameObject);
		parentUi.SetActive (false);
	}

	private void InitStateControl(){
		isIapLocked = false;
		isPriceLocked = false;
		priceText.transform.parent.gameObject.SetActive (false);
		lockUi.SetActive (false);

		// Once the Makers store is bought, the IAP lock is cleared for good by changing lockType
		// itself, and the price check below then applies.
		if (globalData.IsPurchased (TallenorStoreID.Makers) && lockType == TallenorLockType.IAP) {
			isIapLocked = false;
			lockType = TallenorLockType.Non;
		}
		if (lockType == TallenorLockType.Non) {
			// An itemPrice of 0 or less, or a key already bought, leaves the button free.
			if (itemPrice > 0 && !recordStateModel.isMapRecipePurchased (curItemKey)) {
				isPriceLocked = true;
				priceText.transform.parent.gameObject.SetActive (true);
				priceText.text = itemPrice.ToString();
			}
		} else if (lockType == TallenorLockType.IAP) {
			isIapLocked = true;
			lockUi.transform.localScale = Vector3.one;
			lockUi.SetActive (true);
		}
	}
	/// <summary>
	/// 单个场景物品是否锁定
	/// </summary>
	/// <returns><c>true</c>, if item locked was ised, <c>false</c> otherwise.</returns>
	private bool IsItemLocked(){
		// Returns true on every locked click, including the one that pays, so the first click buys
		// and only a later click enters.
		if (isIapLocked) {
			TallenorMainController.Instance.ShowMiniStorePopup (TallenorStoreID.Makers, TallenorMiniStoreOpenType.ItemClickMiniStore);
			return true;
		}
		if (isPriceLocked) {
			if (recordStateModel.GlodCount < itemPrice) {
				TallenorMainController.Instance.ShowMiniStorePopup (TallenorStoreID.Coins, TallenorMiniStoreOpenType.ItemClickMiniStore);
			} else {
				// Clicks stay off until the gold animation's release signal runs
				// AfterGoldMoveAnim.
				handleClick = false;
				releaseGoldLockSignal.AddListener(AfterGoldMoveAnim);
				goldControl.BuyItemByPrice (itemPrice, transform);

				string pValue = string.Format ("Map_{0}_{1}_Button", curBakeryStore, curRecipeItemId);
				GameFlurry.Instance.SentCoinSpentFlurry (pValue);
				recordStateModel.PurchaseMapRecipe (curItemKey);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The listener is added per purchase and removed when it runs, on hide or on unregister, so
	/// only the button that was bought answers its gold animation.
	/// </summary>
	private void AfterGoldMoveAnim(){
		releaseGoldLockSignal.RemoveListener (AfterGoldMoveAnim);
		TallenorLoad.Instantiate ("particle_getfree", transform, TallenorLoad.TransStayOption.Local);
		TallenorAudio.PlaySound ("sound_effect/sound_mesh_particle_effect", false);
		handleClick = true;
		// The purchase is already recorded, so this clears the price lock and hides the price
		// badge.
		InitStateControl ();
	}
}
