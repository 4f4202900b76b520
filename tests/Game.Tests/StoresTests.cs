/*
 * Tests drive the game's store popups, age gate and debug tools with simulated pointer clicks and
 * frame steps, and check results mostly through text the game writes to the console. The
 * constructor sends Console output into a StringWriter, so each test can search its log for in-app
 * purchase, analytics and store lines. Dispose puts the first writer back and clears the
 * skip-rewarded-video debug flag that one test turns on. Most tests boot the main scene, open a
 * popup, click named objects and step the player in frames or seconds so animations and callbacks
 * finish before asserting on popup state, saved state or the log.
 */
using System;
using System.IO;
using TabTale;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>The stores, the age gate and the debug tools.</summary>
    public class StoresTests : IDisposable
    {
        /// <summary>
        /// Collects everything written to Console during one test, and the asserts search the whole
        /// text, so lines logged by earlier steps of the same test stay visible.
        /// </summary>
        readonly StringWriter log = new StringWriter();
        /// <summary>
        /// Read when the field is set, before the constructor swaps the writer, so it holds the
        /// writer that Dispose restores.
        /// </summary>
        readonly TextWriter console = Console.Out;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts with an empty log.
        /// </summary>
        public StoresTests() { Console.SetOut(log); }

        public void Dispose()
        {
            Console.SetOut(console);
            // The settings Instance is static, so without this reset the flag set by the
            // skip-rewarded-video test would stay on for the tests that run after it.
            TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled = false;
        }

        /// <summary>Scene 1 as the start builds it, the first scene entered.</summary>
        static void MainScene() { GameWorld.BootMain(); }

        /// <summary>
        /// Clicks the first object found under that name, then steps one frame so click handlers
        /// have run before the caller asserts.
        /// </summary>
        static void Click(string name)
        {
            Pointer.Click(GameObject.Find(name));
            Player.Step(1);
        }

        [Fact]
        public void MainStore_OpensFromItsButtonLogsClicksAndAnUnpaidPurchaseUnlocksNothing()
        {
            MainScene();
            int updates = 0;
            // Counts store-update signals; a failed purchase must leave this at zero.
            TallenorRoot.GetInstance<TallenorStoreUpdateStateSignal>().AddListener(() => updates++);

            TallenorMainController.Instance.ShowMainStorePopup(new Vector3(200f, 150f, 0f));
            // Half a second lets the opening animation finish, after which the content scale must
            // be exactly Vector3.one.
            Player.StepSeconds(0.5f);
            Assert.True(TallenorMainController.isPopupShowing);
            Assert.Equal(Vector3.one, GameObject.Find("Content").transform.localScale);

            Click("NoAds");
            // With no paid answer armed, the purchase comes back failed, yet the click is still
            // logged for analytics and no On_Purchase line appears.
            Assert.Contains("in-app purchase: com.zenmenia.sweetbakery.noads IAPPurchaseResultFailed", log.ToString());
            Assert.Contains("analytics: Map_MainStore_ButtonStore {Clicks=NoAds", log.ToString());
            Assert.DoesNotContain("On_Purchase", log.ToString());
            Assert.False(TallenorRoot.GetInstance<TallenorStoreControl>().IsPurchased(TallenorStoreID.NoAds));
            Assert.Equal(0, updates);

            Click("Close");
            Player.StepSeconds(0.5f);
            Assert.Contains("analytics: Map_MainStore_ButtonStore {Clicks=Close", log.ToString());
            Assert.False(TallenorMainController.isPopupShowing);
        }

        [Fact]
        public void MiniStore_OpensForItsProductAndAnUnpaidBuyLeavesItLockedAndOpen()
        {
            MainScene();

            // The Makers mini store asks for the allitems product, as the log line below shows,
            // and after a failed answer the popup stays open.
            TallenorMainController.Instance.ShowMiniStorePopup(TallenorStoreID.Makers, TallenorMiniStoreOpenType.ItemClickMiniStore);
            Player.StepSeconds(0.5f);
            Click("Buy");
            Player.StepSeconds(0.5f);

            Assert.Contains("in-app purchase: com.zenmenia.sweetbakery.allitems IAPPurchaseResultFailed", log.ToString());
            Assert.Contains("analytics: Map_MiniStore_ButtonStore {Clicks=Buy", log.ToString());
            Assert.False(TallenorRoot.GetInstance<TallenorStoreControl>().IsPurchased(TallenorStoreID.Makers));
            Assert.True(TallenorMainController.isPopupShowing);
        }

        [Fact]
        public void Store_APaidAnswerIsKeptInTheStoreLoggedAsAPurchaseAndClosesTheMiniStore()
        {
            MainScene();
            TallenorMainController.Instance.ShowMiniStorePopup(TallenorStoreID.Coins, TallenorMiniStoreOpenType.ItemClickMiniStore);
            Player.StepSeconds(0.5f);

            ((InAppPurchaseService)TallenorRoot.GetInstance<IInAppPurchaseService>()).AnswerNextPaid();
            Click("Buy");
            Player.StepSeconds(0.5f);

            Assert.Contains("analytics: On_Purchase {Session_Number=1, Game_Duration=0, SceneName=Map_MiniStore_ButtonStore}", log.ToString());
            Assert.False(TallenorMainController.isPopupShowing);
            // A separately injected TallenorStoreControl reads Coins as bought and NoAds as not,
            // so the purchase is kept beyond the running store instance.
            var reread = new TallenorStoreControl();
            strange.extensions.injector.impl.InjectionBinder.Instance.Inject(reread);
            Assert.True(reread.IsPurchased(TallenorStoreID.Coins));
            Assert.False(reread.IsPurchased(TallenorStoreID.NoAds));

            // A bought product is not asked for again.
            TallenorMainController.Instance.ShowMiniStorePopup(TallenorStoreID.Coins, TallenorMiniStoreOpenType.ItemClickMiniStore);
            Player.StepSeconds(0.5f);
            Click("Buy");
            // The second Buy for an owned product only logs that there is nothing to buy.
            Assert.Contains("store: nothing to buy for Coins", log.ToString());
        }

        [Fact]
        public void Store_OnlyOneStoreOpensAtATime()
        {
            MainScene();

            // Three opens in one frame, main then mini then main; after one step exactly one main
            // store and no mini store remain.
            TallenorMainController.Instance.ShowMainStorePopup(Vector3.zero);
            TallenorMainController.Instance.ShowMiniStorePopup(TallenorStoreID.Coins, TallenorMiniStoreOpenType.ItemClickMiniStore);
            TallenorMainController.Instance.ShowMainStorePopup(Vector3.zero);
            Player.Step(1);

            Assert.Single(TallenorMainController.Canvas_UI.GetComponentsInChildren<GameMainStorePopManager>());
            Assert.Empty(TallenorMainController.Canvas_UI.GetComponentsInChildren<GameMiniStorePopManager>());
        }

        [Fact]
        public void StoreItem_BreathesGrowsWhilePressedAndBreathesAgainAfterRelease()
        {
            MainScene();
            TallenorMainController.Instance.ShowMainStorePopup(Vector3.zero);
            Player.Step(1);
            GameObject item = GameObject.Find("Coins");
            // Traced breathing scale: 0.9 right after opening, 1.0 after 0.8 s, 1.1 after one more
            // second, compared to two decimals.
            Assert.Equal(0.9f, item.transform.localScale.x, 2);
            Player.StepSeconds(0.8f);
            Assert.Equal(1f, item.transform.localScale.x, 2);
            Player.StepSeconds(1f);
            Assert.Equal(1.1f, item.transform.localScale.x, 2);

            // While held for a second the item stays at 1.1; 0.8 s after release it is back at
            // 1.0.
            Pointer.Down(item, Pointer.ScreenPositionOf(item));
            Player.StepSeconds(1f);
            Assert.Equal(1.1f, item.transform.localScale.x, 2);
            Pointer.Up(Pointer.ScreenPositionOf(item));
            Player.StepSeconds(0.8f);
            Assert.Equal(1f, item.transform.localScale.x, 2);
        }

        /// <summary>The age gate opened from its path.</summary>
        static GameAgeGateManagerView OpenAgeGate()
        {
            // Waits half a second for the popup to open, then returns the first age gate view
            // found under the UI canvas.
            TallenorMainController.ShowPopup("GameAgeGatePopup");
            Player.StepSeconds(0.5f);
            return TallenorMainController.Canvas_UI.GetComponentInChildren<GameAgeGateManagerView>();
        }

        [Fact]
        public void AgeGate_TurningTheWheelToAnAgeAndOkHandsTheBirthYearOnAndCloses()
        {
            MainScene();
            GameAgeGateManagerView view = OpenAgeGate();
            // OK stays hidden until a real age sits in the centre of the wheel.
            Assert.False(view.m_UIOkButton.gameObject.activeSelf);

            // A 180-pixel drag of the handle, from y 300 to 480, lands the wheel on age 8, so the
            // audience birth year becomes the current year minus 8.
            Pointer.DragFromTo(GameObject.Find("Handle"), new Vector2(512f, 300f), new Vector2(512f, 480f));
            Player.StepSeconds(1f);
            Assert.Equal(8, view.curAge);
            Click("AgeGateOK");
            Player.StepSeconds(0.5f);

            Assert.Equal(DateTime.Now.Year - 8, ((PsdkAudience)PSDKMgr.Instance.GetAudience()).BirthYear);
            Assert.Equal(8, TallenorGcGpgsService.Instance.AgeGateAge);
            Assert.False(TallenorGcGpgsService.Instance.AgeGateSkipped);
            Assert.Contains("analytics: FirstTimeFlow_2_AgeGate_completed", log.ToString());
            Assert.False(TallenorMainController.isPopupShowing);
        }

        [Fact]
        public void AgeGate_ArrowsStepOneAgeAndSkipStoresElevenAsSkipped()
        {
            MainScene();
            GameAgeGateManagerView view = OpenAgeGate();
            // Each arrow click moves one age: two Down clicks reach 2, one Up returns to 1.
            Click("AgeGateDown");
            Player.StepSeconds(1f);
            Click("AgeGateDown");
            Player.StepSeconds(1f);
            Assert.Equal(2, view.curAge);
            Click("AgeGateUp");
            Player.StepSeconds(1f);
            Assert.Equal(1, view.curAge);

            // Skip ignores the wheel's age 1 and stores age 11 with the skipped flag set.
            Click("age_skip");
            Player.StepSeconds(0.5f);
            Assert.Equal(DateTime.Now.Year - 11, ((PsdkAudience)PSDKMgr.Instance.GetAudience()).BirthYear);
            Assert.Equal(11, TallenorGcGpgsService.Instance.AgeGateAge);
            Assert.True(TallenorGcGpgsService.Instance.AgeGateSkipped);
            Assert.Contains("analytics: FirstTimeFlow_2a_AgeGate_skipped", log.ToString());
            Assert.False(TallenorMainController.isPopupShowing);
        }

        [Fact]
        public void AgeGate_BackWithTheEmptyRowCentredQuitsAndSavesNothing()
        {
            MainScene();
            GameAgeGateManagerView view = OpenAgeGate();
            // Down then Up brings the wheel back to the empty row, so OK is hidden again.
            Click("AgeGateDown");
            Player.StepSeconds(1f);
            Click("AgeGateUp");
            Player.StepSeconds(1f);
            Assert.False(view.m_UIOkButton.gameObject.activeSelf);

            // Escape on the empty row asks the device to quit, leaves the birth year null and
            // keeps the popup showing.
            InputState.PressKey(KeyCode.Escape);
            Player.Step(1);
            Assert.True(Device.QuitRequested);
            Assert.Null(((PsdkAudience)PSDKMgr.Instance.GetAudience()).BirthYear);
            Assert.True(TallenorMainController.isPopupShowing);
        }

        static GameDebugSkipRVPopup OpenSkipRVPopup()
        {
            TallenorMainController.ShowPopup("DebugSkipRVPopup");
            // Passing true lets the search include inactive children, so the popup is found even
            // while not yet active.
            return TallenorMainController.Canvas_UI.GetComponentInChildren<GameDebugSkipRVPopup>(true);
        }

        /// <summary>
        /// FindObjectOfType skips inactive objects by default, so this turns false once the popup
        /// is hidden or destroyed.
        /// </summary>
        static bool SkipRVPopupOpen { get { return UnityEngine.Object.FindObjectOfType<GameDebugSkipRVPopup>() != null; } }

        [Fact]
        public void DebugSkipRV_OnTheContestsVideoSlotNoAsksForTheVideoYesSkipsIt_AndThePopupGoesOnceHidden()
        {
            // Sets guide step 8, a ready rewarded ad and the skip flag, enters the Contest scene
            // and waits until Slot3 exists.
            GameWorld.BootMain(true);
            TallenorRoot.GetInstance<GameRecordStateModel>().guideIndex = 8;
            PSDKMgr.Instance.GetRewardedAdsService().SetAdReady(true);
            TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled = true;
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Assert.True(Player.StepUntil(() => GameObject.Find("Slot3") != null));
            Player.StepSeconds(0.5f);

            Click("Slot3");
            Player.StepSeconds(0.5f);
            // Right after No the popup is still there and no rewarded video is logged; half a
            // second later it is gone, the video request is logged and the last scene request is
            // still Contest.
            Click("No");
            Assert.True(SkipRVPopupOpen);
            Assert.DoesNotContain("rewarded video:", log.ToString());
            Player.StepSeconds(0.5f);
            Assert.False(SkipRVPopupOpen);
            Assert.Contains("rewarded video: ", log.ToString());
            Assert.Equal("Contest", Player.SceneRequests[Player.SceneRequests.Count - 1]);

            Click("Slot3");
            Player.StepSeconds(0.5f);
            // Yes skips the video, and the last scene request becomes Bakery_Common.
            Click("Yes");
            Player.StepSeconds(1f);
            Assert.False(SkipRVPopupOpen);
            Assert.Equal("Bakery_Common", Player.SceneRequests[Player.SceneRequests.Count - 1]);
        }

        [Fact]
        public void DebugSkipRV_ClicksBeforeItIsShownAreIgnored()
        {
            MainScene();
            GameDebugSkipRVPopup popup = OpenSkipRVPopup();
            int answers = 0;
            // Counts answers from the popup; a Yes clicked one frame after opening must add none
            // and leave the popup showing.
            popup.onButtonClicked += skip => answers++;
            Player.Step(1);

            Click("Yes");
            Player.StepSeconds(1f);
            Assert.Equal(0, answers);
            Assert.True(TallenorMainController.isPopupShowing);
        }

        [Fact]
        public void StoreReset_WipesThePrefsAndTheGameStoreAndAsksForARestart()
        {
            MainScene();
            // Sets a pref key and 500 gold and checks the store file exists before the reset.
            PlayerPrefs.SetString("seen", "1");
            TallenorRoot.GetInstance<GameRecordStateModel>().GlodCount = 500;
            Assert.True(File.Exists(StateModel<object>.StorePath));
            Click("StoreResetButton");
            Assert.False(PlayerPrefs.HasKey("seen"));
            Assert.False(File.Exists(StateModel<object>.StorePath));
            // A freshly built model reads 0 gold, so the wipe reaches the saved data and not just
            // the live record.
            Assert.Equal(0, new GameRecordStateModel().GlodCount);
            Assert.StartsWith("please restart", GameObject.Find("PopMsg").GetComponent<Text>().text);
            // The restart message is gone after 3.1 seconds.
            Player.StepSeconds(3.1f);
            Assert.Null(GameObject.Find("PopMsg"));
        }

        [Fact]
        public void GodButton_SetsLevelThirteenAndFullExperience()
        {
            MainScene();
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            record.totalExpValue = 100;
            Click("TempGodButton");
            // A freshly built model reads level 13 and 50000 for both experience values, so the
            // earlier 100 was overwritten in saved state.
            var reread = new GameRecordStateModel();
            Assert.Equal(13, reread.curUserLevel);
            Assert.Equal(50000, reread.totalExpValue);
            Assert.Equal(50000, reread.curExpValue);
        }
    }
}
