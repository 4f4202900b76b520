/*
 * Builds a fixed map table in memory with one MapBuildingData per BakeryStore. It holds None at
 * level 0 and shop_1 through shop_12 at levels 1 to 12. Each entry holds a coin cost, an exp total
 * and a list of recipe buttons, each with a slot index, a local UI position, a lock type and a
 * price. Lookups by store or by level read this table, and isBuildingLockedByStore compares a
 * store's level with the player's curUserLevel. The rest of the class holds shared map-UI state:
 * flags, the current store, a scene manager reference, signals and popup name constants.
 */
using System.Collections.Generic;
using ZenmeNia;
using strange.extensions.signal.impl;

namespace Game
{
	public class GameMapData
	{
		/// <summary>
		/// The whole table is filled once here, so creating a GameMapData requires the TallenorRoot
		/// models to exist at that moment.
		/// </summary>
		public GameMapData ()
		{
			InitMapData ();
		}

		/// <summary>
		/// Both model lookups go through TallenorRoot, so they must be registered before this object is
		/// built. recordStateModel is read later by isBuildingLockedByStore.
		/// </summary>
		private void InitMapData ()
		{
			recordStateModel = TallenorRoot.GetInstance<GameRecordStateModel>();
			globalData = TallenorRoot.GetInstance<GameGlobalData>();
			// Dictionary.Add throws ArgumentException on a repeated key, so each BakeryStore may
			// be added only once in this method.
			buildingDataDic = new Dictionary<BakeryStore, MapBuildingData> ();

			// The None entry has level 0 and no buttons. GetBuildingDataByLevel(0) finds it, and
			// isBuildingLockedByStore(None) returns false whenever curUserLevel is 0 or more.
			MapBuildingData starterData = new MapBuildingData ();
			starterData.targetStore = BakeryStore.None;
			starterData.userLevel = 0;
			starterData.needCoin = 0;
			starterData.totalExp = 0;
			buildingDataDic.Add (BakeryStore.None, starterData);

			//1
			MapBuildingData buildingData = new MapBuildingData ();
			// Every entry follows the same pattern: userLevel equals the shop number, and needCoin
			// and totalExp rise with it. For example, shop_3 needs 350 coin and 1000 exp, and
			// shop_12 needs 30000 coin and 15000 exp. The levels are all distinct; if two shared a
			// level, GetBuildingDataByLevel would return whichever entry the dictionary enumerates
			// first.
			buildingData.userLevel = 1;
			buildingData.needCoin = 0;
			buildingData.totalExp = 0;
			buildingData.targetStore = BakeryStore.shop_1;
			// Buttons are placed by btnIdex 0, 1 or 2 with a hand-set local position. shop_1 fills
			// only slot 2 and shop_2 fills slots 0 and 2. Every shop from shop_3 to shop_12 fills
			// all three slots, and no shop repeats a slot index.
			MapDetailBtnData detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateBirthdayCake;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (329, -45, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_1, buildingData);

			//2
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 2;
			buildingData.needCoin = 0;
			buildingData.totalExp = 25;
			buildingData.targetStore = BakeryStore.shop_2;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryBirthdayCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-355, -257, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryBananaSmoothie;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (329, -45, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_2, buildingData);

			//3
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 3;
			buildingData.needCoin = 350;
			buildingData.totalExp = 1000;
			buildingData.targetStore = BakeryStore.shop_3;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.PrincessCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-310, 5, 0);
			// Only four buttons in the table are IAP-locked: PrincessCake in shop_3 (50),
			// BananaChocolateCupCake in shop_4 (100), RainbowDonut in shop_5 (200) and
			// CheeseWeddingCake in shop_6 (300).
			detailBtn.lockType = TallenorLockType.IAP;
			detailBtn.btnPrice = 50;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ClassicCookie;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (344, -104, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.AppleYogurtSmoothie;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-289, -236, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_3, buildingData);

			//4
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 4;
			buildingData.needCoin = 1000;
			buildingData.totalExp = 1750;
			buildingData.targetStore = BakeryStore.shop_4;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.MangoBananaSmoothie;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-360, -75, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.BananaChocolateCupCake;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (364, -84, 0);
			detailBtn.lockType = TallenorLockType.IAP;
			detailBtn.btnPrice = 100;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryCookie;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-289, -256, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_4, buildingData);

			//5
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 5;
			buildingData.needCoin = 2000;
			buildingData.totalExp = 2750;
			buildingData.targetStore = BakeryStore.shop_5;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateChipCookie;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-380, 15, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryVanillaCupCake;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (334, -125, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.RainbowDonut;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-324, -210, 0);
			detailBtn.lockType = TallenorLockType.IAP;
			detailBtn.btnPrice = 200;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_5, buildingData);

			//6
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 6;
			buildingData.needCoin = 3500;
			buildingData.totalExp = 4250;
			buildingData.targetStore = BakeryStore.shop_6;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.CheeseWeddingCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-395, 70, 0);
			detailBtn.lockType = TallenorLockType.IAP;
			detailBtn.btnPrice = 300;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.CarrotBirthdayCake;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (394, -29, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateDonut;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-323, -199, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_6, buildingData);

			//7
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 7;
			buildingData.needCoin = 5000;
			buildingData.totalExp = 5500;
			buildingData.targetStore = BakeryStore.shop_7;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateWeddingCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-285, 105, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.FunfettiDonut;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (334, -29, 0);
			detailBtn.lockType = TallenorLockType.Non;
			// From shop_7 on, each shop has one button with a nonzero price but lockType Non. The
			// prices are 400, 500, 600, 700, 800 and 1000 for shops 7 to 12, so price and lock
			// type are set independently of each other.
			detailBtn.btnPrice = 400;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			// Recipes repeat across shops: StrawberryBirthdayCake appears in shop_2 and shop_7,
			// and PrincessCake in shop_3 and shop_8. An itemId alone therefore does not identify a
			// button, but the store together with btnIdex does.
			detailBtn.itemId = RecipeItemID.StrawberryBirthdayCake;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-243, -149, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_7, buildingData);

			//8
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 8;
			buildingData.needCoin = 7500;
			// needCoin and totalExp are separate columns that do not keep a fixed ratio. From
			// shop_8 onward the coin cost is higher than the exp total, for example 7500 against
			// 6750.
			buildingData.totalExp = 6750;
			buildingData.targetStore = BakeryStore.shop_8;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.PrincessCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-295, 25, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 500;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.MangoBananaSmoothie;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (334, -200, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateChipCookie;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-268, -210, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_8, buildingData);

			//9
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 9;
			buildingData.needCoin = 10000;
			buildingData.totalExp = 8000;
			buildingData.targetStore = BakeryStore.shop_9;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ClassicCookie;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-295, 10, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.BananaDonut;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (334, -94, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 600;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.AppleYogurtSmoothie;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-268, -174, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_9, buildingData);

			//10
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 10;
			buildingData.needCoin = 15000;
			buildingData.totalExp = 9250;
			buildingData.targetStore = BakeryStore.shop_10;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateBirthdayCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-370, 60, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryVanillaCupCake;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (334, -79, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.RainbowDonut;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-308, -158, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 700;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_10, buildingData);

			//11
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 11;
			buildingData.needCoin = 20000;
			buildingData.totalExp = 11000;
			buildingData.targetStore = BakeryStore.shop_11;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.BananaChocolateCupCake;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-385, 25, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 800;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryBananaSmoothie;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (304, -9, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.CarrotBirthdayCake;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-308, -168, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_11, buildingData);

			//12
			buildingData = new MapBuildingData ();
			buildingData.userLevel = 12;
			buildingData.needCoin = 30000;
			buildingData.totalExp = 15000;
			buildingData.targetStore = BakeryStore.shop_12;
			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.StrawberryCookie;
			detailBtn.btnIdex = 0;
			detailBtn.btnPos = new UnityEngine.Vector3 (-290, 131, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.CheeseWeddingCake;
			detailBtn.btnIdex = 2;
			detailBtn.btnPos = new UnityEngine.Vector3 (279, 31, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 1000;
			buildingData.allBtnList.Add (detailBtn);

			detailBtn = new MapDetailBtnData ();
			detailBtn.itemId = RecipeItemID.ChocolateDonut;
			detailBtn.btnIdex = 1;
			detailBtn.btnPos = new UnityEngine.Vector3 (-243, -77, 0);
			detailBtn.lockType = TallenorLockType.Non;
			detailBtn.btnPrice = 0;
			buildingData.allBtnList.Add (detailBtn);
			buildingDataDic.Add (BakeryStore.shop_12, buildingData);
		}

		GameRecordStateModel recordStateModel;
		GameGlobalData globalData;

		/// <summary>
		/// Returns the live dictionary rather than a copy, so any change a caller makes to it or
		/// its entries is seen by every other lookup in this class.
		/// </summary>
		public Dictionary<BakeryStore, MapBuildingData> GetBuildingDatasDic
		{
			get
			{
				return buildingDataDic;
			}
		}

		private Dictionary<BakeryStore, MapBuildingData> buildingDataDic;
			
		/// <summary>
		/// The indexer throws KeyNotFoundException for any BakeryStore not added in InitMapData,
		/// and it does not return null.
		/// </summary>
		public MapBuildingData GetBuildingDataByStore (BakeryStore pStore)
		{
			return buildingDataDic [pStore];
		}

		/// <summary>
		/// Scans all values in a loop and returns the first entry whose userLevel matches. A level
		/// outside 0 to 12 matches nothing, so GetBuildingDataByLevel(13) returns null and callers
		/// need to check for that.
		/// </summary>
		public MapBuildingData GetBuildingDataByLevel (int pLevel)
		{
			foreach (MapBuildingData item in buildingDataDic.Values) {
				if (item.userLevel == pLevel) {
					return item;
				}
			}
			return null;
		}

		public BakeryStore curBakeryStore { get; set;}

		/// <summary>
		/// A building counts as locked only when its userLevel is above curUserLevel. With
		/// curUserLevel 4, shop_4 (level 4) is unlocked and shop_5 (level 5) is locked. A store
		/// with no entry throws here just as it does in GetBuildingDataByStore.
		/// </summary>
		public bool isBuildingLockedByStore (BakeryStore pStore)
		{
			MapBuildingData data = buildingDataDic [pStore];
			if (data.userLevel <= recordStateModel.curUserLevel) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// needCheckUnlockBuilding and storyTimeCount are static, so every GameMapData instance
		/// shares them and they keep their values when a new instance is built. The instance fields
		/// around them start over with each new instance.
		/// </summary>
		public static bool needCheckUnlockBuilding = true;
		public GameEnterSceneButton curUnlockBuilding = null;
		public bool hasNewBuilding { get; set;}
		public bool isMapPopupShowing { get; set;}
		public GameMapSceneManage mapSceneManager{ get; set;}
		public static float storyTimeCount = 0;
		/// <summary>
		/// The signals are created with each instance, so listeners added to one GameMapData do not
		/// carry over to a replacement instance.
		/// </summary>
		public Signal updateMapBuildingBtnSignal = new Signal ();
		/// <summary>
		/// These popup and panel names are compile-time string constants, so their values are
		/// copied into any code that refers to them.
		/// </summary>
		public const string buildingLockPopup = "MapBuildingLockPopup";
		public const string taskPopup="Tasks_popup";
		public Signal<string> createMapUiPopupSignal = new Signal<string>();
		public const string buildingDetailPanel="MapBuildingDetailPanel";
		public bool inveteButtonClicked;
	}
}
