using System.Collections;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// The panel of the building tapped on the map. For a shop it shows the shop's recipe buttons,
	/// or its lock with the unlock button while the shop is locked; for the dress-up building it
	/// enters the dress-up scene. Closing it reports "MapBuildingDetailPanel" to the scene.
	/// </summary>
	public class MapBuildingDetailPanel : GameView
	{
		public const string CloseKey = "MapPanelClose";
		public const string UnlockKey = "MapBuildingUnlock";

		/// <summary>What the panel shows; scaled in and out.</summary>
		public GameObject panelContent;
		/// <summary>The recipe buttons, one for each slot (MapDetailBtnData.btnIdex).</summary>
		public MapBuildingDetailButton[] recipeButtons;
		public CanvasGroup buttonsGroup;
		/// <summary>Shown while the shop is locked; holds the unlock button.</summary>
		public GameObject lockBgUis;

		public GameObject curBuilding;
		public TallenorSceneID enterSceneId;
		public BakeryStore curBakeryStore;
		public RecipeType curRecipeType;
		public float scaleFactor = 1f;

		[Inject]
		public GameMapData mapData { get; set; }
		[Inject]
		public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
		[Inject]
		public TallenorPopupClosedSignal popupClosedSignal { get; set; }

		protected override void AddListeners ()
		{
			base.AddListeners ();
			uiButtonClickSignal.AddListener (OnUIButtonClick);
		}

		protected override void RemoveListeners ()
		{
			uiButtonClickSignal.RemoveListener (OnUIButtonClick);
			base.RemoveListeners ();
		}

		public void ShowUiPanel ()
		{
			panelContent.SetActive (true);
			LeanTween.cancel (panelContent);
			panelContent.transform.localScale = Vector3.zero;
			LeanTween.scale (panelContent, Vector3.one * scaleFactor, 0.3f).setEase (LeanTweenType.easeOutBack);
			EnableBtns ();
			if (enterSceneId == TallenorSceneID.Dressup) {
				lockBgUis.SetActive (false);
				HideButtons ();
				StartCoroutine (EnterSceneAfterShow ());
				return;
			}
			InitLockBgUis ();
		}

		IEnumerator EnterSceneAfterShow ()
		{
			yield return new WaitForSeconds (0.3f);
			TallenorMainController.EnterScene (enterSceneId);
		}

		/// <summary>
		/// Back from the building's scene: the panel is already open, as it was left.
		/// </summary>
		public void SetEnterEffect ()
		{
			panelContent.SetActive (true);
			panelContent.transform.localScale = Vector3.one * scaleFactor;
			lockBgUis.SetActive (false);
			EnableBtns ();
			if (enterSceneId == TallenorSceneID.Bakery_Common) {
				ShowButtons (false);
			} else {
				HideButtons ();
			}
		}

		public void HideUiPanel ()
		{
			if (!panelContent.activeSelf)
				return;
			HideButtons ();
			LeanTween.cancel (panelContent);
			LeanTween.scale (panelContent, Vector3.zero, 0.3f).setEase (LeanTweenType.easeInBack).setOnComplete (() => {
				panelContent.SetActive (false);
				popupClosedSignal.Dispatch (GameMapData.buildingDetailPanel);
			});
		}

		/// <summary>
		/// Shows the lock while the shop is locked, otherwise its recipe buttons.
		/// </summary>
		public void InitLockBgUis ()
		{
			bool pLocked = mapData.isBuildingLockedByStore (curBakeryStore);
			lockBgUis.SetActive (pLocked);
			if (pLocked) {
				HideButtons ();
			} else {
				ShowButtons (true);
			}
		}

		public void DisableBtns ()
		{
			buttonsGroup.blocksRaycasts = false;
		}

		public void EnableBtns ()
		{
			buttonsGroup.blocksRaycasts = true;
		}

		void ShowButtons (bool pShowEffect)
		{
			MapBuildingData pData = mapData.GetBuildingDataByStore (curBakeryStore);
			for (int i = 0; i < recipeButtons.Length; i++) {
				MapDetailBtnData pBtnData = pData.allBtnList.Find (b => b.btnIdex == i);
				MapBuildingDetailButton pButton = recipeButtons [i];
				if (pBtnData == null) {
					pButton.HideButton ();
					continue;
				}
				pButton.curBakeryStore = curBakeryStore;
				pButton.curRecipeItemId = pBtnData.itemId;
				pButton.parentPos = pBtnData.btnPos;
				pButton.lockType = pBtnData.lockType;
				pButton.itemPrice = pBtnData.btnPrice;
				pButton.InitButtonInfo ();
				pButton.ShowButton (pShowEffect);
			}
		}

		void HideButtons ()
		{
			foreach (MapBuildingDetailButton pButton in recipeButtons) {
				pButton.HideButton ();
			}
		}

		void OnUIButtonClick (TallenorUINormalButton pButton)
		{
			if (!pButton.transform.IsChildOf (transform))
				return;
			switch (pButton.ButtonKey) {
			case CloseKey:
				HideUiPanel ();
				break;
			case UnlockKey:
				mapData.createMapUiPopupSignal.Dispatch (GameMapData.buildingLockPopup);
				break;
			}
		}
	}
}
