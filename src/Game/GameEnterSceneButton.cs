using System;
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A building on the map. Its store is a shop (shop_1..12) or None for the dress-up building.
	/// A tap first tells buildingClickEvent (the guide's hook), then, while handleClickEvent is on,
	/// opens the building's detail panel. A locked shop's pictures are grey until it unlocks.
	/// </summary>
	public class GameEnterSceneButton : GameView, IPointerClickHandler
	{
		public BakeryStore bakeryStore;
		public RecipeType buildingRecipeType;
		public float scaleFactor = 1f;
		/// <summary>The parent of the building's pictures.</summary>
		public GameObject allImage;

		public bool handleClickEvent = true;
		public Action<BakeryStore> buildingClickEvent;

		static readonly Color LockedColor = new Color (0.5f, 0.5f, 0.5f, 1f);

		[Inject]
		public GameMapData mapData { get; set; }

		protected override void Start ()
		{
			base.Start ();
			SetImageColor (mapData.isBuildingLockedByStore (bakeryStore) ? LockedColor : Color.white);
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			TallenorAudio.PlaySound (TallenorAudioID.Button_Click_01);
			if (buildingClickEvent != null) {
				buildingClickEvent (bakeryStore);
			}
			if (handleClickEvent) {
				ClickBuildingUi ();
			}
		}

		/// <summary>
		/// Opens this building's detail panel: the shop's recipes, its lock, or the way into the
		/// dress-up scene.
		/// </summary>
		public void ClickBuildingUi ()
		{
			mapData.curBakeryStore = bakeryStore;
			MapBuildingDetailPanel pPanel = mapData.mapSceneManager.uiBuildingPanel;
			pPanel.curBuilding = gameObject;
			pPanel.enterSceneId = bakeryStore == BakeryStore.None ? TallenorSceneID.Dressup : TallenorSceneID.Bakery_Common;
			pPanel.curBakeryStore = bakeryStore;
			pPanel.curRecipeType = buildingRecipeType;
			pPanel.scaleFactor = scaleFactor;
			pPanel.ShowUiPanel ();
		}

		/// <summary>
		/// The building comes to colour with a bounce, over 0.6 s.
		/// </summary>
		public IEnumerator ShowUnlockEffect ()
		{
			LeanTween.value (gameObject, 0f, 1f, 0.5f).setOnUpdate ((float f) => {
				SetImageColor (Color.Lerp (LockedColor, Color.white, f));
			});
			LeanTween.scale (allImage, Vector3.one * 1.15f, 0.25f).setOnComplete (() => {
				LeanTween.scale (allImage, Vector3.one, 0.25f).setEase (LeanTweenType.easeOutBack);
			});
			yield return new WaitForSeconds (0.6f);
			SetImageColor (Color.white);
		}

		void SetImageColor (Color pColor)
		{
			foreach (Image pImage in allImage.GetComponentsInChildren<Image> (true)) {
				pImage.color = pColor;
			}
		}
	}
}
