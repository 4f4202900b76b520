using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>The bakery visit from EnterScene (order, production, decoration, payment, hand-over; task and contest runs), its coins, coin-star payout, experience and reward burst.</summary>
    public class BakeryVisitTests : IDisposable
    {
        /// <summary>
        /// Game output written to the console during a test is captured here instead of reaching
        /// the runner's console.
        /// </summary>
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so the redirect
        /// covers exactly one test, and Dispose puts the saved writer back.
        /// </summary>
        public BakeryVisitTests() { Console.SetOut(log); }

        public void Dispose() { Console.SetOut(console); }

        /// <summary>
        /// The record is looked up on every access rather than kept in a field, so it always reads
        /// the instance the root holds at that moment.
        /// </summary>
        static GameRecordStateModel Record { get { return TallenorRoot.GetInstance<GameRecordStateModel>(); } }

        /// <summary>Enters the bakery with the records set (see EnterBakery), waits for its customer, and returns the bakery's own coin counter.</summary>
        static GameGlodControl BakeryCoins(Action set = null)
        {
            EnterBakery(set);
            // Four seconds gives the customer time to arrive. The first counter found is returned,
            // so these tests assume the bakery has only one.
            Player.StepSeconds(4f);
            return UnityEngine.Object.FindObjectOfType<GameGlodControl>();
        }

        /// <summary>
        /// This reads the label, not the record. The label can lag behind Record.GlodCount while an
        /// effect is still running.
        /// </summary>
        static string GoldText(GameGlodControl counter) { return counter.transform.Find("GoldText").GetComponent<Text>().text; }

        [Fact]
        public void Coins_CounterShowsTheSavedGold_AndABuySpendsItCoinByCoinWithTouchOff()
        {
            GameGlodControl counter = BakeryCoins(() => Record.GlodCount = 500);
            Assert.Equal("500", GoldText(counter));

            bool released = false;
            // The listener is attached before the dispatch so that a release fired during the buy
            // is not missed.
            TallenorRoot.GetInstance<GoldReleaseLockSignal>().AddListener(() => released = true);
            TallenorRoot.GetInstance<GoldBuyItemSignal>().Dispatch(120, GameObject.Find("Skip").transform);
            Player.Step(1);

            // The saved total drops by the whole price after one frame (500 − 120 = 380), while
            // the label is still counting down and touch stays off.
            Assert.Equal(380, Record.GlodCount);
            Assert.False(TallenorMainController.Instance.TouchEnable);
            Assert.StartsWith("-", counter.transform.Find("FlyNumbers").GetComponentInChildren<Text>().text);
            // StepUntil gives up after 300 frames and returns false, which fails the test instead
            // of hanging it.
            Assert.True(Player.StepUntil(() => released, 300));
            Assert.Equal("380", GoldText(counter));
            Assert.True(TallenorMainController.Instance.TouchEnable);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Coins_SyncingDownByLessThanACoinAFrameReachesTheSavedTotal()
        {
            GameGlodControl counter = BakeryCoins(() => Record.GlodCount = 500);
            Record.GlodCount = 470;
            // The record has already been lowered by 30, and the sync is started by hand with 2f.
            // Stepping 3 seconds leaves a margin past that, and the label must land exactly on 470
            // even though the per-frame change can be a fraction of a coin.
            counter.StartCoroutine(counter.StartSyncGoldText(2f));
            Player.StepSeconds(3f);
            Assert.Equal("470", GoldText(counter));
        }

        [Fact]
        public void Coins_AFreeBuyReleasesAtOnceAndSpendsNothing()
        {
            GameGlodControl counter = BakeryCoins(() => Record.GlodCount = 50);
            bool released = false;
            TallenorRoot.GetInstance<GoldReleaseLockSignal>().AddListener(() => released = true);

            counter.BuyItemByPrice(0, counter.transform);

            // No frame is stepped here, so a price of 0 must fire the release inside the call
            // itself.
            Assert.True(released);
            Assert.Equal(50, Record.GlodCount);
            Assert.True(TallenorMainController.Instance.TouchEnable);
        }

        [Fact]
        public void Coins_TheOwnedCoinsPackPinsTheTotalAndShowsUnlimited()
        {
            GameGlodControl counter = BakeryCoins(() => Record.GlodCount = 50);

            ((InAppPurchaseService)TallenorRoot.GetInstance<IInAppPurchaseService>()).AnswerNextPaid();
            // The purchase service is primed first so this Coins purchase completes. Step(2) then
            // lets the result reach the counter.
            TallenorRoot.GetInstance<TallenorStoreControl>().Purchase(TallenorStoreID.Coins);
            Player.Step(2);

            // Owning the pack pins the record at int.MaxValue, and the label shows the fixed text
            // instead of the number.
            Assert.Equal("9999+", GoldText(counter));
            Assert.Equal(int.MaxValue, Record.GlodCount);
        }

        [Fact]
        public void Coins_CrossingTheCoinTargetWithFullExperienceRaisesTheUnlockFlagOnce()
        {
            GameGlodControl counter = BakeryCoins(() =>
            {
                Record.needCoinValue = 100;
                Record.totalExpValue = 10;
                Record.curExpValue = 10;
            });

            // The coins start at 0 and the experience bar is full. After the first call the total
            // is 60, still below the target of 100, so the flag stays down.
            counter.AddGoldToDB(60);
            Assert.False(GameMapData.needCheckUnlockBuilding);
            counter.AddGoldToDB(60);
            // The second call brings the total to 120, past the target, and the flag is raised.
            Assert.True(GameMapData.needCheckUnlockBuilding);

            GameMapData.needCheckUnlockBuilding = false;
            // Once the flag is cleared, 180 is already past the target, so the flag is not raised
            // again; it is raised only on the crossing. The final 180 is 3 × 60 from a start of 0.
            counter.AddGoldToDB(60);
            Assert.False(GameMapData.needCheckUnlockBuilding);
            Assert.Equal(180, Record.GlodCount);
        }

        /// <summary>The bakery's customer's hand, where the payment's stars start.</summary>
        static void CustomerHand()
        {
            // m_FlowTrans is static, so this start point stays set until something changes it.
            // First throws if the customer has no bone with this name.
            GoldAddStarControl.m_FlowTrans = GameObject.Find("Customer").GetComponentsInChildren<Transform>().First(t => t.name == "Bip001 L Hand");
        }

        [Fact]
        public void CoinStars_SixStarsFlyFromTheHandToTheCounterAddingTheWholePayment()
        {
            GameGlodControl counter = BakeryCoins();
            Transform starRoot = GameObject.Find("StarRoot").transform;
            CustomerHand();

            // As the bakery pays: the total goes to the record, the stars bring it to the label.
            var values = new List<int>();
            // The record gets the whole payment at once. The label only moves through the
            // AddGoldForEffect callbacks, which is why it still reads 0 half a second later.
            counter.AddGoldToDB(100);
            counter.goldAddSignal.Dispatch(6, 100, 0.4f, v => { values.Add(v); counter.AddGoldForEffect(v); });
            Player.StepSeconds(0.5f);
            Assert.Equal(6, starRoot.childCount);
            Assert.Equal("0", GoldText(counter));

            Assert.True(Player.StepUntil(() => values.Count == 6, 400));
            // The 100 coins are split across 6 stars: 100 / 6 rounds down to 16 for the first
            // five, and the last takes the rest, 100 − 5 × 16 = 20.
            Assert.Equal(new[] { 16, 16, 16, 16, 16, 20 }, values.ToArray());
            Assert.Equal("100", GoldText(counter));
            Assert.Equal(100, Record.GlodCount);
            Player.Step(1);
            // One frame after the last star pays, every star has left StarRoot.
            Assert.Equal(0, starRoot.childCount);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void CoinStars_DraggingOverAFallenStarCollectsItBeforeItsWait()
        {
            GameGlodControl counter = BakeryCoins();
            Transform starRoot = GameObject.Find("StarRoot").transform;
            CustomerHand();
            var values = new List<int>();
            counter.goldAddSignal.Dispatch(1, 30, 0.1f, v => values.Add(v));
            Player.StepSeconds(0.5f);

            // Stars live on the UI, so the UI camera converts the star's world position to a
            // screen point.
            Vector3 star = TallenorMainController.UICamera.WorldToScreenPoint(starRoot.GetComponentInChildren<GameMoveStar>().transform.position);
            InputState.MoveMouse(star.x - 40f, star.y);
            InputState.PressMouse();
            Player.Step(1);
            // The press starts 40 px to the left, and the moves go to −30, −20, −10 and 0 px, so
            // the last move sits right on the star.
            for (int i = 0; i < 4; i++) { InputState.MoveMouse(star.x - 30f + i * 10f, star.y); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.StepSeconds(0.7f);

            // Only one star was sent, carrying all 30 coins, so collecting it reports the single
            // value 30.
            Assert.Equal(new[] { 30 }, values.ToArray());
        }

        /// <summary>The bakery's own experience bar, at 40 of 100.</summary>
        static GameExpService ExpBar()
        {
            // The experience total and current value are set inside the action, which overrides
            // the 1000 that EnterBakery puts in the total.
            BakeryCoins(() =>
            {
                Record.totalExpValue = 100;
                Record.curExpValue = 40;
            });
            return UnityEngine.Object.FindObjectOfType<GameExpService>();
        }

        [Fact]
        public void Experience_TheBarFillsAsTheStarsLand_AndAFullBarRaisesTheUnlockFlag()
        {
            GameExpService exp = ExpBar();
            Assert.Equal("40/100", exp.expText.text);
            Assert.Equal(0.4f, exp.fillImage.fillAmount, 3);

            // The record rises at once from 40 by 60 to 100, which fills the bar and raises the
            // flag before any frame runs. The label still reads 40/100 a second later because the
            // stars have not landed yet.
            exp.addExpSignal.Dispatch(6, 60, null);
            Assert.Equal(100, Record.curExpValue);
            Assert.True(GameMapData.needCheckUnlockBuilding);
            Player.StepSeconds(1f);
            Assert.Equal("40/100", exp.expText.text);

            // The label reaches 100/100 only after the stars land, and the fill follows at 1.
            Assert.True(Player.StepUntil(() => exp.expText.text == "100/100", 600));
            Assert.Equal(1f, exp.fillImage.fillAmount, 3);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Experience_TheFinishCallsBackOnceWhenTheLastStarIsTakenIn()
        {
            GameExpService exp = ExpBar();
            var seen = new List<string>();
            exp.addExpSignal.Dispatch(6, 60, () => seen.Add(exp.expText.text));
            Assert.True(Player.StepUntil(() => exp.expText.text == "100/100", 600));
            // The extra second after the label fills shows that the finish callback is not called
            // a second time.
            Player.StepSeconds(1f);
            // The callback saw the label already at 100/100, so it runs after the last star has
            // updated the label.
            Assert.Equal(new[] { "100/100" }, seen);
        }

        [Fact]
        public void Experience_BelowTheTargetLeavesTheFlag_AndTheRecordStopsAtTheTotal()
        {
            GameExpService exp = ExpBar();

            // 40 + 30 = 70 stays below the total of 100, so the flag is untouched.
            exp.AddExpToDB(30);
            Assert.False(GameMapData.needCheckUnlockBuilding);
            exp.AddExpToDB(500);
            // 70 + 500 would be 570, but the record stops at the total of 100 and the flag is
            // raised.
            Assert.Equal(100, Record.curExpValue);
            Assert.True(GameMapData.needCheckUnlockBuilding);
        }

        static CommonIconAnimControl Burst(GameObject target, float waitFly, List<int> values, Action finished)
        {
            // Each burst splits 100 over 3 icons and creates them all at the point (0, 300). They
            // fall to an end area set by the two corners (−200, −100) and (200, −100), and each
            // flies for 0.6 s after waiting waitFly seconds. Every landed value is added to the
            // given list.
            CommonIconAnimControl burst = CommonIconAnimControl.CreateIcons(TallenorMainController.Canvas_UI.transform);
            burst.iconCount = 3;
            burst.totalValue = 100;
            burst.createArea1 = burst.createArea2 = new Vector3(0f, 300f, 0f);
            burst.endArea1 = new Vector3(-200f, -100f, 0f);
            burst.endArea2 = new Vector3(200f, -100f, 0f);
            burst.flyTarget = target;
            burst.flyTime = 0.6f;
            burst.waitFlyTime = waitFly;
            burst.flyOneIconFinished = values.Add;
            burst.flyFinished = finished;
            return burst;
        }

        [Fact]
        public void RewardBurst_IconsFallThenFlyToTheCounterReportingEachAndTheLast()
        {
            GameObject target = BakeryCoins().transform.Find("GoldIcon").gameObject;
            var values = new List<int>();
            bool fell = false, finished = false;
            CommonIconAnimControl burst = Burst(target, 1f, values, () => finished = true);
            burst.fallFinished = () => fell = true;

            // After 1.5 s with a 1 s wait, the icons have finished falling, but none has reached
            // the target yet.
            Player.StepSeconds(1.5f);
            Assert.True(fell);
            Assert.Empty(values);
            Assert.True(Player.StepUntil(() => finished, 200));
            // 100 / 3 rounds down to 33 for the first two icons, and the last takes 100 − 66 = 34.
            Assert.Equal(new[] { 33, 33, 34 }, values.ToArray());
            // Passing true to GetComponentsInChildren also returns inactive icons, so this checks
            // that every icon was switched off after landing.
            Assert.All(burst.GetComponentsInChildren<CommonIconEvent>(true), icon => Assert.False(icon.gameObject.activeSelf));
        }

        [Fact]
        public void RewardBurst_ATouchedIconFliesAtOnce_ButNotWhileFallingNorTwice()
        {
            GameObject target = BakeryCoins().transform.Find("GoldIcon").gameObject;
            var values = new List<int>();
            bool finished = false;
            // The 5 s wait is long enough that only touched icons can land within the steps below.
            CommonIconAnimControl burst = Burst(target, 5f, values, () => finished = true);
            Player.Step(2);
            GameObject first = burst.transform.GetChild(0).gameObject;

            // Two frames in, the icon is still falling. The empty list after 1.5 s shows this
            // click was ignored and did not queue a flight.
            Pointer.Click(first);
            Player.StepSeconds(1.5f);
            Assert.Empty(values);

            Pointer.Click(first);
            // The icon has landed by now, and two clicks in a row send it once. The single 33
            // shows the second click had no effect.
            Pointer.Click(first);
            Player.StepSeconds(0.7f);
            Assert.Equal(new[] { 33 }, values.ToArray());

            Assert.True(Player.StepUntil(() => finished, 400));
            // The other icons fly after their own wait, with values in the same order as the
            // untouched run.
            Assert.Equal(new[] { 33, 33, 34 }, values.ToArray());
        }

        static GameGlobalData Global { get { return TallenorRoot.GetInstance<GameGlobalData>(); } }

        static GameBakeryCommonData Bakery { get { return TallenorRoot.GetInstance<GameBakeryCommonData>(); } }

        /// <summary>Enters the bakery for the chocolate birthday cake at shop 1, the first visit done but not the guide: the customer asks for nothing, so the order's bonus is 50.</summary>
        static void EnterBakery(Action set = null)
        {
            GameWorld.BootMain(true);
            // The flag is static, so a value left by an earlier test is cleared before the scene
            // is entered.
            GameMapData.needCheckUnlockBuilding = false;
            Record.guideIndex = 1;
            // A total of 1000 keeps a visit's experience (120 in the full visit) below the cap, so
            // the record shows the whole amount.
            Record.totalExpValue = 1000;
            Record.SetData(BoughtCream, 1);
            Global.m_CurBakeryStore = BakeryStore.shop_1;
            Global.m_CurRecipeItemID = RecipeItemID.ChocolateBirthdayCake;
            // The caller's action runs after these defaults so it can override them, and before
            // EnterScene so the scene reads the changed values.
            set?.Invoke();
            TallenorMainController.EnterScene(TallenorSceneID.Bakery_Common);
            Player.Step(3);
        }

        /// <summary>
        /// Each click is followed by one frame so the scene can react before the next step.
        /// </summary>
        internal static void Click(string name) { Pointer.Click(GameObject.Find(name)); Player.Step(1); }

        /// <summary>
        /// The main camera maps world objects, and the implicit conversion to Vector2 drops the
        /// depth.
        /// </summary>
        internal static Vector2 OnScreen(Vector3 world) { return TallenorMainController.MainCamera.WorldToScreenPoint(world); }

        /// <summary>Whether the screen point is on the screen, where a player can tap it.</summary>
        internal static bool Seen(Vector2 point) { return new Rect(0f, 0f, Screen.width, Screen.height).Contains(point); }

        internal static void Drag(Vector2 from, Vector2 to)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            // The mouse moves in ten steps of a tenth each, one frame apiece. The last step, at i
            // = 10, lands exactly on the target before the release.
            for (int i = 1; i <= 10; i++) { InputState.MoveMouse(Vector2.Lerp(from, to, i / 10f)); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        const string BoughtCream = "RecipeType_BirthdayCake_Cake_Cream_003";

        /// <summary>Skips production, puts the bought top cream 3 on the cake through the decoration panel, and presses Done.</summary>
        static void SkipAndDecorate()
        {
            // Skipping production and then waiting 5 seconds brings up the decoration panel, which
            // the assert below requires to be showing.
            Click("Skip");
            Player.StepSeconds(5f);
            var ui = UnityEngine.Object.FindObjectOfType<GameCakeDecorationUIControl>();
            Assert.True(ui.gameObject.activeSelf);
            Pointer.Click(ui.transform.Find("CategoryPanel/Categories/Grid/Cake_Cream").gameObject);
            Player.StepSeconds(2f);
            // Item 3 of the cream strip is dropped 50 px right of and 50 px below the cake top's
            // screen point.
            DragItem(ui, 3, OnScreen(UnityEngine.Object.FindObjectOfType<CakeTopTag>().transform.position) + new Vector2(50, -50));
            Click("NextBtn");
        }

        /// <summary>Pulls the item of the index out of the decoration strip and drops it at the point.</summary>
        internal static void DragItem(GameCakeDecorationUIControl ui, int index, Vector2 to)
        {
            // First throws if the strip has no button with this index, for example while a
            // different category is shown.
            GameObject item = ui.m_CurItemButtons.First(b => b.ItemData.index == index).gameObject;
            Vector2 from = Pointer.ScreenPositionOf(item);
            InputState.MoveMouse(from);
            Pointer.Down(item, from);
            // Two drag points, one 40 px above the press and then the target, are each sent with a
            // mouse move and one frame before the release at the target.
            foreach (Vector2 p in new[] { from + new Vector2(0, 40), to }) { InputState.MoveMouse(p); Pointer.Drag(p); Player.Step(1); }
            Pointer.Up(to);
            // The item glides back to the strip.
            Player.StepSeconds(30f);
        }

        /// <summary>
        /// This compares only the newest scene request and waits up to 900 frames for it. Last
        /// throws if no request has been recorded yet.
        /// </summary>
        internal static bool Entered(string scene) { return Player.StepUntil(() => scene.Equals(Player.SceneRequests.Last()), 900); }

        [Fact]
        public void Visit_OrderMakeDecoratePayAndHandOver_ThenBackToTheMap()
        {
            EnterBakery(() =>
            {
                // Left from an earlier visit: each visit starts with a new order and record.
                Bakery.m_CakeFrostingCategory.Add(5);
                // These leftover entries would add to the new order if they were kept. The 50
                // bonus for an empty request counted below depends on their being cleared.
                Bakery.m_RequestSubIcons.Add(new CustomerRequestSubIcon(DecorationCategory.Cake_Topper, "topper", 4));
            });
            Player.StepSeconds(4f);
            GameObject customer = GameObject.Find("Customer");
            // The active bubble shows the customer's request. Clicking it starts production, whose
            // first step is Egg.
            Assert.True(GameObject.Find("CustomBubble").transform.Find("Bubble").gameObject.activeSelf);
            Click("CustomBubble");
            Player.StepSeconds(3f);
            Assert.Equal(CakeStep.Egg, UnityEngine.Object.FindObjectOfType<GameCakeStepControl>().m_CurStep);

            SkipAndDecorate();
            Player.StepSeconds(20f);
            // The chocolate birthday cake's 60 coins, 10 for the cream, 50 for the order met.
            Assert.Equal(120, Record.GlodCount);
            // Experience equals the coins for this visit, 120, which stays below the 1000 total
            // set in EnterBakery.
            Assert.Equal(120, Record.curExpValue);
            GameObject food = GameObject.Find("Custom_Food");
            // The food is dropped on the screen point one unit above the customer, which hands it
            // over and parents it to the customer.
            Drag(OnScreen(food.transform.position), OnScreen(customer.transform.position + Vector3.up));
            Assert.True(food.transform.IsChildOf(customer.transform));
            Assert.True(Entered("Map"));
            // One visit completes exactly one cake.
            Assert.Equal(1, Global.curCakeCompleteCount);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Visit_WithAVideoReady_TheDoubleCoinsOfferPaysTheFoodAgainWhenWatched()
        {
            EnterBakery(() => PSDKMgr.Instance.GetRewardedAdsService().SetAdReady(true));
            // This run waits 9 s before production instead of the shorter waits used elsewhere.
            Player.StepSeconds(9f);
            SkipAndDecorate();
            Player.StepSeconds(20f);
            // Before the offer is watched, the payment is the same 120 as in a visit without an
            // ad.
            Assert.Equal(120, Record.GlodCount);

            // The rewarded answer is primed before the watch button is pressed, so watching lifts
            // the record to 240.
            TallenorRoot.GetInstance<RequestRewardedAdsSignal>().AnswerNextRewarded();
            Click(DoubleCoinsPopup.WatchKey);
            Assert.True(Player.StepUntil(() => Record.GlodCount == 240, 300));
            // After the payment, the guide finger shows.
            Assert.True(Player.StepUntil(() => GameGenericSceneBase.Guide.Finger.activeInHierarchy, 300));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Visit_TaskRun_SavesTheDetailsMet_AndMarksTheTaskFinished()
        {
            // The task asks for cream 3 and topper 2. Only cream 3 is put on the cake below.
            var task = new GameTaskData { isSelect = true, playerIcon = "task_customer", taskDifficulty = 2 };
            task.decorationIcons.AddRange(new[] { "cream_icon", "topper_icon" });
            task.randomTaskDetailKeys.AddRange(new[] { DecorationCategory.Cake_Cream, DecorationCategory.Cake_Topper });
            task.randomTaskDetailValues.AddRange(new[] { 3, 2 });
            EnterBakery(() =>
            {
                // The task is saved and marked in progress before the scene is entered, so the
                // bakery runs it as a task.
                Record.AddRecordTaskData(task);
                Record.isProcessingTask = true;
            });
            Player.StepSeconds(2f);
            SkipAndDecorate();

            Assert.True(Entered("Map"));
            // Only the detail that was met, the cream, is saved as complete.
            Assert.Equal(new[] { DecorationCategory.Cake_Cream }, task.completeDetailList);
            Assert.True(Global.m_TaskFinished);
            Assert.True(Record.isProcessingTask);
            // The task run ends on the map without any coins added to the record.
            Assert.Equal(0, Record.GlodCount);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Visit_ContestRun_HandsTheDecoratedCakeToTheContest()
        {
            // Setting the return scene to the contest sends the finished dish there instead of to
            // the map.
            EnterBakery(() => Global.BackToSceneID = TallenorSceneID.Contest);
            Player.StepSeconds(2f);
            SkipAndDecorate();

            Assert.True(Entered("Contest"));
            Player.Step(3);
            // The contest found the dish and went on to its vote with it.
            Assert.Equal(TallenorSceneID.None, Global.BackToSceneID);
            Assert.NotNull(Global.VoteFood.GetComponentInChildren<CakeTopTag>());
            Assert.Equal(1, Global.curCakeCompleteCount);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Visit_SnackContestRun_FrostedAndToppedByDragThenNext_ReachesTheVote()
        {
            EnterBakery(() =>
            {
                Global.BackToSceneID = TallenorSceneID.Contest;
                Global.m_CurRecipeItemID = RecipeItemID.ChocolateDonut;
            });
            Player.StepSeconds(2f);
            Click("Skip");
            Player.StepSeconds(5f);
            var ui = UnityEngine.Object.FindObjectOfType<GameCakeDecorationUIControl>();
            GameSnacksCollider[] snacks = UnityEngine.Object.FindObjectsOfType<GameSnacksCollider>();
            // The donut recipe lays out four snacks, and Next stays hidden until each one is
            // frosted.
            Assert.Equal(4, snacks.Length);
            Assert.Null(GameObject.Find("NextBtn"));
            for (int i = 0; i < snacks.Length; i++)
            {
                // Frosting item 1 is dropped onto each snack in turn.
                DragItem(ui, 1, OnScreen(snacks[i].transform.position));
                Assert.True(snacks[i].IsFrosting());
                // Next shows once every snack is frosted.
                Assert.Equal(i == snacks.Length - 1, GameObject.Find("NextBtn") != null);
            }
            // After item 2 is dropped at the screen point (20, 700), the saved frosting list still
            // holds 1 for each of the four snacks.
            DragItem(ui, 2, new Vector2(20, 700));
            Assert.Equal(new[] { 1, 1, 1, 1 }, Bakery.m_DoughFrostingCategory);

            Pointer.Click(ui.transform.Find("CategoryPanel/Categories/Grid/Dough_Decoration3D").gameObject);
            Player.StepSeconds(2f);
            // The rewarded answer is primed before the first of two drags of decoration item 3
            // onto the first snack.
            TallenorRoot.GetInstance<RequestRewardedAdsSignal>().AnswerNextRewarded();
            DragItem(ui, 3, OnScreen(snacks[0].transform.position));
            DragItem(ui, 3, OnScreen(snacks[0].transform.position));
            Click("NextBtn");

            Assert.True(Entered("Contest"));
            Player.Step(3);
            // The vote dish carries all four frosted snacks, and one drain object hangs under the
            // particle clone named here.
            Assert.Equal(4, Global.VoteFood.GetComponentsInChildren<GameDoughnutFrostingControl>().Length);
            Assert.Equal("donuts_particles_003(Clone)", Global.VoteFood.GetComponentInChildren<GameDrainObject>().transform.parent.name);
            Assert.Empty(Player.Errors);
        }
    }
}
