/*
 * Plays the contest from start to finish in the running game: the challenge popup with its slot
 * locks, the bakery trip a chosen slot starts, the five voting rounds, the skip button, and the
 * result with its grade and rewards. Tests either enter the contest from the map through
 * EnterForChallenge, or fake a finished bakery visit with BackFromBakery. BackFromBakery fills
 * GameGlobalData and the static ContestData before it enters the contest. Progress is awaited with
 * Player.StepUntil on visible state, such as the vote CanvasGroup taking raycasts. LastScene reads
 * the newest scene request to tell where the game went, and several tests end by asserting that
 * Player.Errors is empty.
 */
using System;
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
    /// <summary>The contest (choosing a challenge, the voting rounds, the result).</summary>
    public class ContestTests : IDisposable
    {
        /// <summary>
        /// Console output is captured for each test. Dispose puts the original writer back, and
        /// xUnit calls it after every test on that test's own instance.
        /// </summary>
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;

        public ContestTests() { Console.SetOut(log); }

        public void Dispose() { Console.SetOut(console); }

        /// <summary>
        /// Both lookups go through TallenorRoot.GetInstance on every read instead of being cached
        /// in fields.
        /// </summary>
        static GameGlobalData Global { get { return TallenorRoot.GetInstance<GameGlobalData>(); } }
        static GameRecordStateModel Record { get { return TallenorRoot.GetInstance<GameRecordStateModel>(); } }

        /// <summary>A fresh game: scene 1 up, the map entered, the map tutorial over.</summary>
        static void MainScene()
        {
            GameWorld.BootMain(true);
            Record.guideIndex = 8;
        }

        /// <summary>
        /// Waits until the contest scene has put a ContestSpecialPopup under Canvas_UI, and the
        /// test fails if StepUntil gives up. It then steps half a second more and looks the popup
        /// up again before returning it.
        /// </summary>
        static ContestSpecialPopup EnterForChallenge()
        {
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Assert.True(Player.StepUntil(() => TallenorMainController.Canvas_UI.GetComponentInChildren<ContestSpecialPopup>() != null));
            Player.StepSeconds(0.5f);
            return TallenorMainController.Canvas_UI.GetComponentInChildren<ContestSpecialPopup>();
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so the named object must be showing. The
        /// single step lets the click take effect before the caller asserts.
        /// </summary>
        static void Click(string name)
        {
            Pointer.Click(GameObject.Find(name));
            Player.Step(1);
        }

        /// <summary>What the bakery hands back after a contest dish (its PlayEnd and price step), then the contest entered.</summary>
        static ContestSceneManager BackFromBakery(int rvUses, int decorationTypes)
        {
            // Slot 2 gets a strawberry birthday cake and becomes the current contest button, so
            // the contest scene sees a birthday cake contest coming back from the bakery.
            ContestBtnData slot = Record.GetContestBtnByIndex(2);
            slot.recipeItemID = RecipeItemID.StrawberryBirthdayCake;
            ContestData.curContestType = RecipeType.RecipeType_BirthdayCake;
            ContestData.curContestBtnData = slot;
            Global.m_CurRecipeItemID = slot.recipeItemID;
            Global.BackToSceneID = TallenorSceneID.Contest;
            // These two counts decide the outcome: the result tests pass 10 and 10 for a win with
            // grade 1, and 0 and 0 for third place.
            Global.useRvCountForContest = rvUses;
            Global.useDecorationTypesForContest = decorationTypes;
            // The player's dish is a named empty object kept across the scene load. The vote test
            // later finds it as PlayerCake on a result plate, and the win test expects VoteFood to
            // be cleared after Ok.
            var food = new GameObject("PlayerCake");
            UnityEngine.Object.DontDestroyOnLoad(food);
            Global.VoteFood = food;
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Player.Step(3);
            return UnityEngine.Object.FindObjectOfType<ContestSceneManager>();
        }

        /// <summary>
        /// Reads the last entry of Player.SceneRequests, the most recent scene the game asked to
        /// load.
        /// </summary>
        static object LastScene { get { return Player.SceneRequests[Player.SceneRequests.Count - 1]; } }

        [Fact]
        public void Challenge_PopupShowsTheSlotsAndAChosenSlotEntersTheBakeryToComeBack()
        {
            MainScene();
            EnterForChallenge();
            // Slot 3 starts behind a lock with no countdown, and slot 0's Exp label reads +2000.
            GameObject slot3 = GameObject.Find("Slot3");
            Assert.True(slot3.transform.Find("Lock").gameObject.activeSelf);
            Assert.False(slot3.transform.Find("Time").gameObject.activeSelf);
            Assert.Equal("+2000", GameObject.Find("Slot0").transform.Find("Exp").GetComponent<Text>().text);

            Click("Slot0");
            Player.StepSeconds(1f);

            // Choosing slot 0 sends the game to the bakery with the contest as the return scene,
            // and copies the slot's recipe, bakery store and recipe type into the globals.
            Assert.Equal("Bakery_Common", LastScene);
            Assert.Equal(TallenorSceneID.Contest, Global.BackToSceneID);
            RecipeItemID chosen = ContestData.curContestBtnData.recipeItemID;
            Assert.Equal(chosen, Global.m_CurRecipeItemID);
            Assert.Equal(Global.GetBakeryStoreById(chosen), Global.m_CurBakeryStore);
            Assert.Equal(Global.GetRecipeItemData(chosen).m_RecipeType, ContestData.curContestType);
            // The chosen slot is now time-locked to more than 700 minutes from now.
            Assert.True(Record.GetContestBtnByIndex(0).recordTimeLock > DateTime.Now.AddMinutes(700));
            Assert.Empty(Player.Errors);
        }

        /// <summary>A rival dish that the game's own code built on a plate or podium: a birthday cake
        /// recoloured, its topper and 3D decorations on it, or doughnuts each frosted and sprinkled.</summary>
        static void AssertRivalDish(Transform plate, RecipeType type)
        {
            // Only the birthday cake type gets the cake checks; every other type falls through to
            // the doughnut checks below.
            if (type == RecipeType.RecipeType_BirthdayCake)
            {
                var cake = plate.GetComponentInChildren<ContestRandomCakeControl>();
                Assert.StartsWith("vote_birthday_cake_colormat_", cake.cakeModels[0].GetComponent<Renderer>().sharedMaterial.name);
                Assert.StartsWith("vote_birthday_decoration_2d_", cake.cakeDecorations[0].GetComponent<Renderer>().sharedMaterial.name);
                Assert.Contains(cake.topModel.transform.Cast<Transform>(), t => t.name.StartsWith("birthday_decoration_topper_"));
                // A cake counts as decorated when it has between four and nine direct children
                // named as 3D decorations.
                Assert.InRange(cake.transform.Cast<Transform>().Count(t => t.name.StartsWith("birthday_decoration_3d_")), 4, 9);
                return;
            }
            GameSnacksCollider[] doughnuts = plate.GetComponentsInChildren<GameSnacksCollider>();
            // A snack dish must hold exactly four doughnuts, each showing its final frosting
            // effect and carrying a particle child.
            Assert.Equal(4, doughnuts.Length);
            foreach (GameSnacksCollider doughnut in doughnuts)
            {
                Assert.True(doughnut.GetComponentInChildren<GameDoughnutFrostingControl>().showFinalEffect);
                Assert.Contains(doughnut.transform.Cast<Transform>(), t => t.name.StartsWith("donuts_particles_"));
            }
        }

        [Theory]
        [InlineData(7, "Slot1", RecipeType.RecipeType_BirthdayCake)] // the first contest's cake
        [InlineData(8, "Slot0", RecipeType.RecipeType_Donuts)] // a drawn snack
        public void Contest_ChooseBakeVoteResultThenTheMap(int guide, string slot, RecipeType type)
        {
            MainScene();
            // The case's guide index replaces the one MainScene set, which changes the recipe the
            // chosen slot offers, as the type assertion below checks.
            Record.guideIndex = guide;
            EnterForChallenge();
            Click(slot);
            // The check is written as "Name".Equals(LastScene) so that it stays false, instead of
            // throwing, when the entry is null or not a string.
            Assert.True(Player.StepUntil(() => "Bakery_Common".Equals(LastScene)));
            Assert.Equal(type, ContestData.curContestType);
            Player.StepSeconds(2f);
            // Skip cuts the bakery's production short and leaves the dish at the decoration stage.
            Click("Skip");
            Player.StepSeconds(5f);
            // The dish is frosted first (each snack of a snack dish): Next waits for it.
            var ui = UnityEngine.Object.FindObjectOfType<GameCakeDecorationUIControl>();
            GameSnacksCollider[] snacks = UnityEngine.Object.FindObjectsOfType<GameSnacksCollider>();
            // When the scene holds snack colliders, each snack is frosted; otherwise the single
            // cake's recipe object is. In both cases item 1 is dragged to the food's screen
            // position.
            foreach (Transform food in snacks.Length > 0 ? snacks.Select(s => s.transform) : new[] { UnityEngine.Object.FindObjectOfType<GameCakeDecorationControl>().m_RecipeObject.transform })
                BakeryVisitTests.DragItem(ui, 1, BakeryVisitTests.OnScreen(food.position));
            Click("NextBtn");
            Assert.True(Player.StepUntil(() => "Contest".Equals(LastScene), 600));
            Player.Step(3);
            var manager = UnityEngine.Object.FindObjectOfType<ContestSceneManager>();
            // A vote round is ready once the vote step's CanvasGroup blocks raycasts again, and
            // the rival dish is then on the left plate.
            Assert.True(Player.StepUntil(() => manager.voteStepManager.GetComponent<CanvasGroup>().blocksRaycasts));
            AssertRivalDish(manager.voteStepManager.leftPlate.transform, type);
            // ContestNext skips the remaining rounds and goes straight to the result.
            Click("ContestNext");
            Assert.True(Player.StepUntil(() => GameObject.Find("Ok") != null && GameObject.Find("Ok").activeSelf));
            // Plates 0 and 2 hold the rivals; plate 1 is where the player's dish ends up, as the
            // vote test shows.
            AssertRivalDish(manager.resultPlates[0].transform, type);
            AssertRivalDish(manager.resultPlates[2].transform, type);
            Click("ContestResultOk");
            Assert.True(Player.StepUntil(() => "Map".Equals(LastScene)));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Challenge_ATimeLockedSlotShowsItsCountdownAndRefusesTheClick()
        {
            MainScene();
            Record.GetContestBtnByIndex(1).isReady = true;
            // A lock 90 minutes ahead reads as 01:29:xx by the time the popup draws it, because
            // some time has passed since it was set. Clicking the slot leaves the game in the
            // contest.
            Record.GetContestBtnByIndex(1).recordTimeLock = DateTime.Now.AddMinutes(90);
            EnterForChallenge();

            Assert.StartsWith("01:29:", GameObject.Find("Slot1").transform.Find("Time/TimeText").GetComponent<Text>().text);
            Click("Slot1");
            Player.StepSeconds(1f);
            Assert.Equal("Contest", LastScene);
        }

        [Fact]
        public void Challenge_PurchaseLockOpensTheMiniStoreAndAnUnwatchedVideoKeepsTheLock()
        {
            MainScene();
            EnterForChallenge();
            Click("Slot3");
            // Clicking the purchase-locked slot requests the MiniStorePopup resource.
            Assert.Contains("MiniStorePopup", ResourceStore.Requests);

            // Once a rewarded video is ready and the status signal is dispatched, the slot offers
            // GetFree. Clicking it without a watched video keeps the game in the contest.
            PSDKMgr.Instance.GetRewardedAdsService().SetAdReady(true);
            TallenorRoot.GetInstance<UpdateRvStatusSignal>().Dispatch();
            Assert.True(GameObject.Find("Slot3").transform.Find("GetFree").gameObject.activeSelf);
            Click("Slot3");
            Player.StepSeconds(1f);
            Assert.Equal("Contest", LastScene);
        }

        [Fact]
        public void Challenge_AWatchedVideoUnlocksTheSlotAndEntersTheBakery()
        {
            MainScene();
            // The video is made ready before the popup opens, and AnswerNextRewarded makes the
            // next rewarded request count as watched. The click therefore unlocks slot 3 and goes
            // to the bakery.
            PSDKMgr.Instance.GetRewardedAdsService().SetAdReady(true);
            EnterForChallenge();
            TallenorRoot.GetInstance<RequestRewardedAdsSignal>().AnswerNextRewarded();

            Click("Slot3");
            Player.StepSeconds(1f);

            Assert.Equal("Bakery_Common", LastScene);
            Assert.Equal(3, ContestData.curContestBtnData.btnIndex);
        }

        [Fact]
        public void Challenge_BackLeadsToTheMapWithoutAReturn()
        {
            MainScene();
            EnterForChallenge();
            // Setting a return scene first shows that Back clears it to None on the way to the
            // map.
            Global.BackToSceneID = TallenorSceneID.Contest;

            Click("ContestBackToMapBtn");
            Player.StepSeconds(1f);

            Assert.Equal("Map", LastScene);
            Assert.Equal(TallenorSceneID.None, Global.BackToSceneID);
        }

        [Fact]
        public void Vote_BackFromTheBakeryFiveRoundsOfTwoDishesWithTheirSharesThenTheResult()
        {
            MainScene();
            ContestSceneManager manager = BackFromBakery(0, 0);
            ContestVoteStepManager vote = manager.voteStepManager;
            var group = vote.GetComponent<CanvasGroup>();
            // Each share label is the first Text, inactive ones included, under the vote button's
            // grandparent.
            Text left = vote.voteLeftBtn.transform.parent.parent.GetComponentInChildren<Text>(true);
            Text right = vote.voteRightBtn.transform.parent.parent.GetComponentInChildren<Text>(true);
            bool ended = false;
            vote.voteStepEndSignal.AddListener(() => ended = true);

            for (int round = 0; round < 5; round++)
            {
                // Each round waits for input to open before checking both rivals' dishes.
                Assert.True(Player.StepUntil(() => group.blocksRaycasts));
                AssertRivalDish(vote.leftPlate.transform, RecipeType.RecipeType_BirthdayCake);
                AssertRivalDish(vote.rightPlate.transform, RecipeType.RecipeType_BirthdayCake);
                // Even rounds vote left and odd rounds vote right, so both buttons are used.
                Pointer.Click(round % 2 == 0 ? vote.voteLeftBtn.gameObject : vote.voteRightBtn.gameObject);
                Player.Step(1);
                // Labels read like 42% and are parsed after the percent sign is trimmed. The
                // shares sum to 100 and the left stays within 35 to 64, so with 42 on the left the
                // right reads 58.
                int l = int.Parse(left.text.TrimEnd('%')), r = int.Parse(right.text.TrimEnd('%'));
                Assert.Equal(100, l + r);
                Assert.InRange(l, 35, 64);
                // The round's completion marker is at full scale once its vote is counted.
                Assert.Equal(Vector3.one, vote.voteCompleteUis[round].transform.localScale);
            }
            Assert.True(Player.StepUntil(() => ended));
            Transform food = GameObject.Find("PlayerCake").transform;
            // After the rounds, the player's dish is moved under a child of result plate 1, so its
            // grandparent is that plate.
            Assert.True(Player.StepUntil(() => food.parent != null && food.parent.parent == manager.resultPlates[1].transform));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Vote_SkipStopsTheRoundsAndGoesToTheResult()
        {
            MainScene();
            ContestSceneManager manager = BackFromBakery(0, 0);
            // The Next button shows and a round becomes votable before the skip, so the skip
            // interrupts a live round.
            Assert.True(Player.StepUntil(() => manager.nextButtonUi.activeSelf));
            Assert.True(Player.StepUntil(() => manager.voteStepManager.GetComponent<CanvasGroup>().blocksRaycasts));

            Click("ContestNext");

            Assert.False(manager.nextButtonUi.activeSelf);
            Assert.False(manager.voteStepManager.GetComponent<CanvasGroup>().blocksRaycasts);
            // The result step comes up within a StepUntil limit of 30, and a second later the vote
            // canvas itself is off.
            Assert.True(Player.StepUntil(() => manager.resultStepUiParent.activeSelf, 30));
            Player.StepSeconds(1f);
            Assert.False(manager.voteStepManager.selfCanvas.enabled);
        }

        [Fact]
        public void Vote_SkipWhileTheSecondRoundComesInStopsThatRound()
        {
            MainScene();
            ContestVoteStepManager vote = BackFromBakery(0, 0).voteStepManager;
            var group = vote.GetComponent<CanvasGroup>();
            Assert.True(Player.StepUntil(() => group.blocksRaycasts));
            Pointer.Click(vote.voteLeftBtn.gameObject);
            // After the first vote, the left plate passes x 2.2 on its way out. It drops back
            // below that value while the second round's dish comes in, and the skip is made at
            // that moment.
            Assert.True(Player.StepUntil(() => vote.leftPlate.transform.localPosition.x >= 2.2f));
            Assert.True(Player.StepUntil(() => vote.leftPlate.transform.localPosition.x < 2.2f));

            Click("ContestNext");
            Player.StepSeconds(2f);

            // Two seconds after the skip, the round takes no input, its left button is shrunk to
            // zero, and the plate sits at x 2.22 to three decimals.
            Assert.False(group.blocksRaycasts);
            Assert.Equal(Vector3.zero, vote.voteLeftBtn.transform.localScale);
            Assert.Equal(2.22f, vote.leftPlate.transform.localPosition.x, 3);
        }

        [Fact]
        public void Result_AWinRaisesThePodiumsSavesTheGradeCountsTheWinAndTheRewardsReachTheRecord()
        {
            MainScene();
            Record.totalExpValue = 5000;
            int gold = Record.GlodCount, exp = Record.curExpValue;
            // With 10 rewarded-video uses and 10 decoration types the player wins: grade 1 is
            // saved, one contest win is counted, and plate 1 shows its highest score model.
            ContestSceneManager manager = BackFromBakery(10, 10);
            Assert.True(Player.StepUntil(() => manager.voteStepManager.GetComponent<CanvasGroup>().blocksRaycasts));
            Click("ContestNext");

            bool ok = Player.StepUntil(() => GameObject.Find("Ok") != null && GameObject.Find("Ok").activeSelf);
            Assert.True(ok);
            Assert.Equal(1, Record.lastContestGrade);
            Assert.Equal(1, TallenorRoot.GetInstance<GameCenterRecordModel>().curWinContestCount);
            Assert.True(manager.resultPlates[1].scoreModels[2].activeSelf);
            // Plate 1 is raised to a height between 0.4 + 0.7 × 0.8 = 0.96 and 1.1.
            Assert.InRange(manager.resultPlates[1].transform.localPosition.y, 0.4f + 0.7f * 0.8f, 1.1f);
            // The win pays 350 coins and 700 experience into the record, and the coin label shows
            // the same 350.
            Assert.Equal(gold + 350, Record.GlodCount);
            Assert.Equal(exp + 700, Record.curExpValue);
            Assert.Equal("350", GameObject.Find("Coins").transform.Find("Text").GetComponent<Text>().text);

            Click("ContestResultOk");
            Player.StepSeconds(0.5f);
            Assert.Equal("Map", LastScene);
            // Leaving with Ok clears the kept player dish from the globals.
            Assert.Null(Global.VoteFood);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Result_WithNothingInItsFavourThePlayerIsThirdWithoutAWin()
        {
            MainScene();
            ContestSceneManager manager = BackFromBakery(0, 0);
            Assert.True(Player.StepUntil(() => manager.voteStepManager.GetComponent<CanvasGroup>().blocksRaycasts));
            Click("ContestNext");

            Assert.True(Player.StepUntil(() => TallenorMainController.isPopupShowing));
            // With nothing in the player's favour, the record stores grade 3 while
            // ContestData.playerGrade stays 0. No win is counted, and plate 1 shows its lowest
            // score model.
            Assert.Equal(3, Record.lastContestGrade);
            Assert.Equal(0, TallenorRoot.GetInstance<ContestData>().playerGrade);
            Assert.Equal(0, TallenorRoot.GetInstance<GameCenterRecordModel>().curWinContestCount);
            Assert.True(manager.resultPlates[1].scoreModels[0].activeSelf);
        }
    }
}
