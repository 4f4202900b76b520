/*
 * Runs the map scene through its real entry to check its guide, shops and their unlock, recipe
 * choice, story invites, customer orders and cars. Boot starts a fresh data folder and scenes,
 * then writes the guide step, level, experience and coins into the shared record before any frame
 * runs; EnterMap also waits the 2.5 seconds it takes the map to take input. The static accessors
 * find scene objects or singletons on every read, so they reflect the current scene, and Click
 * asserts its target exists before clicking and stepping one frame. Tests read state afterwards
 * through the record, the global data, scene requests and the player's error log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>The map (start/MapScene.cs, entered as the game enters it), its guide, shops, recipes, story invites, customer orders and cars.</summary>
    public class MapTests
    {
        static GameMapSceneManage Map { get { return Object.FindObjectOfType<GameMapSceneManage>(); } }
        static GameRecordStateModel Record { get { return TallenorRoot.GetInstance<GameRecordStateModel>(); } }
        static GameGlobalData Global { get { return TallenorRoot.GetInstance<GameGlobalData>(); } }
        static GameMapData MapData { get { return TallenorRoot.GetInstance<GameMapData>(); } }

        /// <summary>Scene 1 enters the map; the record says the guide step, level, experience and coins first.</summary>
        static void Boot(int guideIndex = 7, int level = 1, bool expFull = false, int coins = 0, float storyTime = 1e6f)
        {
            GameWorld.NewDataFolder();
            Scenes.Install();
            Scenes.BuildMain();
            // Off by default, so the lock panel only opens where a test turns it on.
            GameMapData.needCheckUnlockBuilding = false;
            // A large value keeps the story invite from appearing; the story tests pass 0 to make
            // it due.
            GameMapData.storyTimeCount = storyTime;
            GameRecordStateModel r = Record;
            r.guideIndex = guideIndex;
            r.curUserLevel = level;
            // Total experience indexed by level, with entry 0 unused; for example level 2 needs
            // 1000 and level 3 needs 1750, which the unlock test expects after moving from 2 to 3.
            // The table has entries up to level 12 only.
            r.totalExpValue = new[] { 0, 25, 1000, 1750, 2750, 4250, 5500, 6750, 8000, 9250, 11000, 15000, 15000 }[level];
            // A full bar (current equal to total) is the condition shop unlocking checks.
            r.curExpValue = expFull ? r.totalExpValue : 0;
            r.GlodCount = coins;
        }

        static void EnterMap(int guideIndex = 7, int level = 1, bool expFull = false, int coins = 0, float storyTime = 1e6f)
        {
            Boot(guideIndex, level, expFull, coins, storyTime);
            // 2.5 seconds is the delay after which the event system exists.
            Player.StepSeconds(2.5f);
        }

        static GameObject Find(string name) { return GameObject.Find(name); }

        static void Click(string name)
        {
            GameObject target = Find(name);
            Assert.NotNull(target);
            Pointer.Click(target);
            Player.Step(1);
        }

        /// <summary>
        /// True while the building panel's content is shown.
        /// </summary>
        static bool PanelOpen { get { return Map.uiBuildingPanel.panelContent.activeSelf; } }
        static TalkDialogManager Dialog { get { return Object.FindObjectOfType<TalkDialogManager>(); } }
        /// <summary>
        /// Guards against reading the hand tip before the map exists.
        /// </summary>
        static bool HandShown { get { return Map != null && Map.handTip.activeSelf; } }

        // ---- J1: the map ----

        [Fact]
        public void Entering_ScrollsToTheNextShopAndEnablesInput_ExpButtonOpensItsLockedPanel()
        {
            Boot(level: 2, expFull: true);
            // Four frames in, the event system is not yet present, so input stays off for the
            // scroll-in.
            Player.Step(4);
            Assert.Null(EventSystem.current);
            Player.StepSeconds(2.5f);
            Assert.NotNull(EventSystem.current);
            // The building row is shifted by minus the x of shop 3, which brings the next shop
            // into view.
            Assert.Equal(-Scenes.ShopX(3), Map.mapBuildingParent.transform.localPosition.x, 0);

            Click("MapExpButton");
            Player.StepSeconds(1f);
            Assert.True(PanelOpen);
            Assert.Equal(BakeryStore.shop_3, MapData.curBakeryStore);
            Assert.True(Map.uiBuildingPanel.lockBgUis.activeSelf);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Buttons_OpenTheStoreTheOrdersAndTheContest()
        {
            EnterMap();
            Click("MapStore");
            Assert.NotNull(Find("MainStorePopup(Clone)"));
            Player.StepSeconds(0.5f);
            Click("NoAds");
            // Clicking the no-ads item must not count as a purchase.
            Assert.False(TallenorRoot.GetInstance<TallenorStoreControl>().IsPurchased(TallenorStoreID.NoAds));
            Click("Close");
            Player.StepSeconds(0.5f);
            Assert.Null(Find("MainStorePopup(Clone)"));
            Assert.False(TallenorMainController.isPopupShowing);
            Click("MapPhone");
            Assert.NotNull(Find("Tasks_popup(Clone)"));
            Click("MapTrophy");
            Player.Step(2);
            // The trophy only requests the contest scene; the last request is checked, not a
            // loaded scene.
            Assert.Equal("Contest", Player.SceneRequests.Last());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void RateUs_AfterTwoCakes_OncePerRun()
        {
            Boot();
            // Two finished cakes make the map open the rate-us popup; it resets the count to 0 and
            // sets the shown flag.
            Global.curCakeCompleteCount = 2;
            Player.StepSeconds(2.5f);
            GameObject rateUs = Find("Panel_RateUSPop(Clone)");
            Assert.NotNull(rateUs);
            Assert.Equal(0, Global.curCakeCompleteCount);
            Assert.True(Global.rateUsShowed);
            Pointer.Click(rateUs.transform.Find("Close").gameObject);
            Player.Step(1);
            Assert.False(TallenorMainController.isPopupShowing);

            // With the flag still set, more cakes and a new map entry must not show the popup
            // again in this run.
            Global.curCakeCompleteCount = 3;
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            Player.StepSeconds(2.5f);
            Assert.Null(Find("Panel_RateUSPop(Clone)"));
        }

        // ---- J2: the first-time guide ----

        [Fact]
        public void Guide_TalksScrollsToTheFirstShopAndLeadsIntoItsChocolateBirthdayCake()
        {
            Boot(guideIndex: 0);
            // Another shop and recipe are set first, so the checks below show the guide overwrote
            // them.
            Global.m_CurBakeryStore = BakeryStore.shop_5;
            Global.m_CurRecipeItemID = RecipeItemID.RainbowDonut;
            Assert.True(Player.StepUntil(() => Dialog != null));
            GameObject dialog = Dialog.gameObject;
            // The dialog text is the key itself, as the lookup returns it.
            Assert.Equal("txt_tutorial_1_1_player", dialog.GetComponent<TalkDialogManager>().contentText.text);
            Player.StepSeconds(0.5f);
            Pointer.Click(dialog);
            Assert.True(Player.StepUntil(() => HandShown));
            Assert.Null(Dialog);
            // The guide scrolls so that shop 1 lines up at the origin.
            Assert.Equal(-Scenes.ShopX(1), Map.mapBuildingParent.transform.localPosition.x, 0);

            Click("Shop_1");
            Player.Step(2);
            Assert.Equal(BakeryStore.shop_1, Global.m_CurBakeryStore);
            Assert.Equal(RecipeItemID.ChocolateBirthdayCake, Global.m_CurRecipeItemID);
            Assert.Equal("Bakery_Common", Player.SceneRequests.Last());
        }

        [Fact]
        public void Guide_SecondShopStep_UnlocksItThenInvitesToTheOrdersAndTheFirstOrderIsStep6()
        {
            // Guide step 2, level 1 with a full bar puts the guide on the second shop.
            Boot(guideIndex: 2, level: 1, expFull: true);
            Assert.True(Player.StepUntil(() => HandShown));
            Click("Shop_2");
            Assert.True(Player.StepUntil(() => Find("MapBuildingLockPopup(Clone)") != null));
            // Opening the lock popup moves the guide to step 3.
            Assert.Equal(3, Record.guideIndex);

            Player.Step(1);
            Click(MapBuildingLockPopup.UnlockKey);
            Assert.Equal(2, Record.curUserLevel);
            // After the unlock, the guide reaches step 5, makes one order for shop 2 and shows the
            // hand again.
            Assert.True(Player.StepUntil(() => Record.guideIndex == 5 && Record.GetRecordTaskDataList.Count == 1 && HandShown));
            GameTaskData order = Record.GetRecordTaskDataList[0];
            Assert.Equal(BakeryStore.shop_2, order.bakeryStore);
            Assert.Equal(RecipeItemID.StrawberryBananaSmoothie, order.recipeItemId);

            Player.StepSeconds(4f);
            Click("MapPhone");
            // The go buttons are named by prefix plus list index; index 0 is the guide's first
            // order.
            Click(GameTasksPopup.GoKeyPrefix + 0);
            Player.Step(2);
            // Starting that order moves the guide to step 6, marks a task in progress and enters
            // the bakery with its recipe.
            Assert.Equal(6, Record.guideIndex);
            Assert.True(Record.isProcessingTask);
            Assert.Equal(RecipeItemID.StrawberryBananaSmoothie, Global.m_CurRecipeItemID);
            Assert.Equal("Bakery_Common", Player.SceneRequests.Last());
            Assert.Empty(Player.Errors);
        }

        // ---- J3: unlocking a shop ----

        static void OpenShop3Lock(int coins)
        {
            Boot(level: 2, expFull: true, coins: coins);
            // Set after Boot but before any frame runs, so the map still opens the lock panel on
            // entry.
            GameMapData.needCheckUnlockBuilding = true;
            Assert.True(Player.StepUntil(() => Map != null && Map.uiBuildingPanel.lockBgUis.activeInHierarchy));
            // A short wait lets the panel settle before its unlock button is clicked.
            Player.StepSeconds(0.5f);
            Click(MapBuildingDetailPanel.UnlockKey);
            Assert.NotNull(Find("MapBuildingLockPopup(Clone)"));
        }

        [Fact]
        public void ShopUnlock_PaysTheCoinsRaisesTheLevelPlaysTheEffectAndOpensTheShop()
        {
            OpenShop3Lock(500);
            Click(MapBuildingLockPopup.UnlockKey);
            Assert.Null(Find("MapBuildingLockPopup(Clone)"));
            // Shop 3 costs 350, so 500 coins leave 150; the level rises to 3, the bar resets to 0
            // and its total becomes level 3's 1750.
            Assert.Equal(150, Record.GlodCount);
            Assert.Equal(3, Record.curUserLevel);
            Assert.Equal(1750, Record.totalExpValue);
            Assert.Equal(1000, Record.needCoinValue);
            Assert.Equal(0, Record.curExpValue);
            // The unlocked building is stored so the map can play its effect on return.
            Assert.Same(Find("Shop_3").GetComponent<GameEnterSceneButton>(), MapData.curUnlockBuilding);

            // After four seconds the colour effect plays and the lock view gives way to the shop's
            // three recipes.
            Player.StepSeconds(4f);
            Assert.True(Map.changeColorParticle.isPlaying);
            Assert.False(Map.uiBuildingPanel.lockBgUis.activeSelf);
            Assert.Equal(3, Map.uiBuildingPanel.recipeButtons.Count(b => b.parentUi.activeSelf));
            Assert.True(Map.uiBuildingPanel.buttonsGroup.blocksRaycasts);
            // The unlocked house is drawn in plain white.
            Assert.Equal(Color.white, Find("MapScene/MapCanvas/BuildingScroll/MapBuildings/Shop_3/Images/House").GetComponent<Image>().color);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ShopUnlock_WithTooFewCoins_TheNeedCoinPopupShowsTheShopsPriceAndGetNowOpensTheStore()
        {
            OpenShop3Lock(100);
            Click(MapBuildingLockPopup.UnlockKey);
            GameObject needCoin = Find("MapNeedCoinPopup(Clone)");
            Assert.NotNull(needCoin);
            // The popup names the shop's full price of 350, not the 250 still missing, and nothing
            // is spent.
            Assert.Equal("350", needCoin.GetComponent<MapNeedCoinPopup>().coinText.text);
            Assert.Equal(2, Record.curUserLevel);
            Assert.Equal(100, Record.GlodCount);

            TextWriter console = System.Console.Out;
            var log = new StringWriter();
            // Console output is captured so the analytics line written on the click can be
            // checked; the original writer is put back right after.
            System.Console.SetOut(log);
            Player.StepSeconds(0.5f);
            Click("GetNow");
            System.Console.SetOut(console);
            Assert.Contains("analytics: Not_Enough_Coins_PopUp_GetNow", log.ToString());
            // Get Now opens the main store under the UI canvas.
            Assert.NotNull(TallenorMainController.Canvas_UI.GetComponentInChildren<GameMainStorePopManager>());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ShopUnlock_NeedsAFullExperienceBar()
        {
            OpenShop3Lock(500);
            // One short of the 1000 total for level 2; the unlock then does nothing at all, with
            // no coins taken and no need-coin popup.
            Record.curExpValue = 999;
            Click(MapBuildingLockPopup.UnlockKey);
            Assert.Equal(2, Record.curUserLevel);
            Assert.Equal(500, Record.GlodCount);
            Assert.Null(Find("MapNeedCoinPopup(Clone)"));
        }

        // ---- J4: choosing a recipe ----

        static MapBuildingDetailButton OpenRecipe(string shop, RecipeItemID recipe)
        {
            Click(shop);
            // 1.2 seconds lets the panel open before its recipe buttons are searched.
            Player.StepSeconds(1.2f);
            // Only buttons whose parent is shown count, so a recipe hidden at this level is not
            // found.
            return Map.uiBuildingPanel.recipeButtons.First(b => b.parentUi.activeSelf && b.curRecipeItemId == recipe);
        }

        [Fact]
        public void Recipe_EntersTheBakeryWithTheStoreAndRecipe()
        {
            EnterMap(level: 3);
            Pointer.Click(OpenRecipe("Shop_3", RecipeItemID.ClassicCookie).gameObject);
            Player.Step(2);
            Assert.Equal(BakeryStore.shop_3, Global.m_CurBakeryStore);
            Assert.Equal(RecipeItemID.ClassicCookie, Global.m_CurRecipeItemID);
            Assert.Equal("Bakery_Common", Player.SceneRequests.Last());
        }

        [Fact]
        public void Recipe_WithACoinPrice_SpendsTheCoinsOnceAndIsSavedUnlocked()
        {
            EnterMap(level: 7, coins: 1000);
            MapBuildingDetailButton donut = OpenRecipe("Shop_7", RecipeItemID.FunfettiDonut);
            // The price tag shows while the recipe is still for sale.
            Assert.True(donut.priceText.transform.parent.gameObject.activeSelf);
            Pointer.Click(donut.gameObject);
            Player.StepSeconds(2f);
            // The donut costs 400, so 1000 becomes 600. The purchase is saved under the key of
            // store and recipe, and the player stays on the map.
            Assert.Equal(600, Record.GlodCount);
            Assert.True(Record.isMapRecipePurchased("shop_7_FunfettiDonut"));
            Assert.Equal("Map", Player.SceneRequests.Last());
            // After the purchase the price tag is hidden and the flying price text is gone.
            Assert.False(donut.priceText.transform.parent.gameObject.activeSelf);
            Assert.Null(Find("Text_FlyPrice(Clone)"));
            Assert.Empty(Player.Errors);

            // A second click on a bought recipe costs nothing and enters the bakery.
            Pointer.Click(donut.gameObject);
            Player.Step(2);
            Assert.Equal(600, Record.GlodCount);
            Assert.Equal("Bakery_Common", Player.SceneRequests.Last());
        }

        [Fact]
        public void Recipe_ShortOfCoins_OpensTheMiniStoreAndSpendsNothing()
        {
            // 300 coins is less than the 400 price, so the mini store opens and nothing is spent.
            EnterMap(level: 7, coins: 300);
            Pointer.Click(OpenRecipe("Shop_7", RecipeItemID.FunfettiDonut).gameObject);
            Player.Step(1);
            Assert.NotNull(Find("MiniStorePopup(Clone)"));
            Assert.Equal(300, Record.GlodCount);
            Assert.Equal("Map", Player.SceneRequests.Last());
        }

        // ---- J5: story invites ----

        [Fact]
        public void StoryInvite_AfterTheGuide_DeclinedWaitsFiveMinutes()
        {
            EnterMap(storyTime: 0f);
            // Waits up to 300 steps for the invite with its no button.
            Assert.True(Player.StepUntil(() => Dialog != null && Dialog.noButton.gameObject.activeSelf, 300));
            Pointer.Click(Dialog.noButton.gameObject);
            Player.StepSeconds(1f);
            Assert.Null(Dialog);
            // Declining pushes the next invite about 300 seconds (five minutes) past now; the
            // lower bound allows for the second stepped since.
            Assert.InRange(GameMapData.storyTimeCount - Time.time, 295f, 300f);

            // Entering the map again within that wait must not bring the dialog back.
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            Player.StepSeconds(5f);
            Assert.Null(Dialog);
            Assert.Equal("Map", Player.SceneRequests.Last());
        }

        [Fact]
        public void StoryInvite_Accepted_LeadsToTheDressUpOrTheContest()
        {
            EnterMap(storyTime: 0f);
            Assert.True(Player.StepUntil(() => Dialog != null && Dialog.yesButton.gameObject.activeSelf, 300));
            Pointer.Click(Dialog.yesButton.gameObject);
            // Accepting is expected to request one of two scenes; which one is not fixed, so both
            // are allowed.
            Assert.True(Player.StepUntil(() => Player.SceneRequests.Last() as string != "Map", 150));
            Assert.Contains(Player.SceneRequests.Last(), new object[] { "Dressup", "Contest" });
        }

        [Fact]
        public void StoryInvite_NotAfterTheContest()
        {
            EnterMap();
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Player.Step(3);
            // The invite is made due only after coming back from the contest, yet it must not
            // show, and the wait is pushed to over 290 seconds ahead.
            GameMapData.storyTimeCount = 0f;
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            Player.StepSeconds(5f);
            Assert.Null(Dialog);
            Assert.True(GameMapData.storyTimeCount > Time.time + 290f);
        }

        // ---- J6: customer orders ----

        [Fact]
        public void Orders_AreMadeOnATimerSavedWithTheirPortraitAndCountedOnThePhone()
        {
            EnterMap();
            // The first order appears on a timer, within up to 400 steps.
            Assert.True(Player.StepUntil(() => Record.GetRecordTaskDataList.Count == 1, 400));
            GameTaskData order = Record.GetRecordTaskDataList[0];
            Assert.Equal(BakeryStore.shop_1, order.bakeryStore);
            Assert.Equal(RecipeItemID.ChocolateBirthdayCake, order.recipeItemId);
            Assert.Equal(1, order.taskDifficulty);
            Assert.Equal(100, order.goldValue);
            // The order's portrait file is written to the data folder and its name is saved in the
            // game database.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, order.playerIcon)));
            Assert.Contains(order.playerName, File.ReadAllText(Path.Combine(Application.persistentDataPath, "DB", "game.db")));
            // The phone shows the order count and lights up.
            Assert.Equal("1", Map.taskManager.tipText.text);
            Assert.True(Map.taskManager.lightImage.activeSelf);
            Assert.NotNull(Map.taskManager.phoneAvatarImage.texture);

            // Sixty more seconds give three orders, each with a different name.
            Player.StepSeconds(60f);
            Assert.Equal(3, Record.GetRecordTaskDataList.Count);
            Assert.Equal(3, Record.GetRecordTaskDataList.Select(t => t.playerName).Distinct().Count());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Orders_AtLevel2_AskForDecorations_VideoLockedOnesAtDifficulty3()
        {
            EnterMap(level: 2);
            Assert.True(Player.StepUntil(() => Record.GetRecordTaskDataList.Count == 3, 1500));
            // At level 2 the first three orders are expected to come in difficulty order 2, 1, 3.
            Assert.Equal(new[] { 2, 1, 3 }, Record.GetRecordTaskDataList.Select(t => t.taskDifficulty));
            foreach (GameTaskData order in Record.GetRecordTaskDataList)
            {
                // Difficulty 1 asks for no decoration, any higher difficulty asks for one.
                Assert.Equal(order.taskDifficulty == 1 ? 0 : 1, order.randomTaskDetailKeys.Count);
                foreach (DecorationCategory category in order.randomTaskDetailKeys)
                {
                    var lockType = Global.GetRecipeItemData(order.recipeItemId).m_DecorationCategorys.First(c => c.m_DecorationCategory == category).m_LockType;
                    // A decoration is video-locked exactly when the order is difficulty 3.
                    Assert.Equal(order.taskDifficulty == 3, lockType == TallenorLockType.RV);
                }
            }
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Orders_BackWithAFinishedOrder_ThePhoneListPaysItAndRemovesIt()
        {
            Boot();
            var order = new GameTaskData { isSelect = true, playerName = "Emma", bakeryStore = BakeryStore.shop_1, goldValue = 125, expValue = 20 };
            Record.AddRecordTaskData(order);
            Record.isProcessingTask = true;
            // A selected order, a task in progress and the finished flag together make the map
            // settle that order when it is entered.
            Global.m_TaskFinished = true;
            Player.StepSeconds(2.5f);
            Assert.NotNull(Find("Tasks_popup(Clone)"));
            // The order is paid (125 coins, 20 experience), removed, the in-progress flag cleared
            // and the phone list left open as a map popup.
            Assert.Empty(Record.GetRecordTaskDataList);
            Assert.Equal(125, Record.GlodCount);
            Assert.Equal(20, Record.curExpValue);
            Assert.False(Record.isProcessingTask);
            Assert.True(MapData.isMapPopupShowing);
        }

        // ---- J7: cars ----

        [Fact]
        public void Cars_DriveInTwoLanesAndWrapAround()
        {
            EnterMap();
            Transform up = Map.transform.parent.Find("MapCanvas/CarsUp");
            Transform down = Map.transform.parent.Find("MapCanvas/CarsDown");
            // The upper lane holds seven cars and the lower lane six.
            Assert.Equal(7, up.childCount);
            Assert.Equal(6, down.childCount);
            Transform car = up.GetChild(0);
            float x = car.localPosition.x;
            Player.Step(3);
            // The bounds are speeds of 250 to 350 multiplied by 0.1, with half a unit of slack.
            Assert.InRange(Mathf.Abs(car.localPosition.x - x), 250f * 0.1f - 0.5f, 350f * 0.1f + 0.5f);

            car.GetComponent<MapCarControl>().SetCarSpeed(300f, true);
            // Five units short of the lane end at 300 speed, one step carries the car past 4500,
            // and it is put back at -4500.
            car.localPosition = new Vector3(4495f, 0f, 0f);
            Player.Step(1);
            Assert.Equal(-4500f, car.localPosition.x, 0);
        }

        // ---- the shop table ----

        [Fact]
        public void ShopTable_NeedsAndUnlocksByLevel()
        {
            EnterMap(level: 2);
            GameMapData data = MapData;
            MapBuildingData shop3 = data.GetBuildingDataByLevel(3);
            Assert.Equal(BakeryStore.shop_3, shop3.targetStore);
            // Shop 3 is looked up by level, costs 350 and needs 1000 experience; shop 12 costs
            // 30000.
            Assert.Equal(350, shop3.needCoin);
            Assert.Equal(1000, shop3.totalExp);
            Assert.Equal(30000, data.GetBuildingDataByStore(BakeryStore.shop_12).needCoin);
            // There is no level 13, so the lookup returns null.
            Assert.Null(data.GetBuildingDataByLevel(13));
            Assert.False(data.isBuildingLockedByStore(BakeryStore.shop_2));
            Assert.True(data.isBuildingLockedByStore(BakeryStore.shop_3));
            // At level 2 shop 2 is open and shop 3 is locked; None counts as not locked.
            Assert.False(data.isBuildingLockedByStore(BakeryStore.None));
            // A store value outside the table throws a missing-key error instead of returning
            // null.
            Assert.Throws<KeyNotFoundException>(() => data.GetBuildingDataByStore((BakeryStore)13));

            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Player.Step(2);
            // Once the contest scene is entered, the map data is no longer registered, so asking
            // for it throws.
            Assert.Throws<System.InvalidOperationException>(() => TallenorRoot.GetInstance<GameMapData>());
        }
    }
}
