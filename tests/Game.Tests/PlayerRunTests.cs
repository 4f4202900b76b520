/*
 * Plays the chocolate birthday cake from the map to payment with simulated mouse input, using the
 * step players and helpers imported statically from ProductionStepsTests and BakeryVisitTests.
 * After the shop click sends the game to the bakery, the test taps the order and feeds the
 * recipe's own step list through PlayStep up to decoration. It then checks that payment raises
 * coins and exp by exactly the maker's amounts, and that handing over the food returns to the map
 * with no game errors logged.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenmeNia;
using static Game.Tests.ProductionStepsTests;
using static Game.Tests.BakeryVisitTests;

namespace Game.Tests
{
    /// <summary>A player's run from the start's own scenes: map, shop, recipe, bakery, every step by mouse, decoration, payment, back to the map.</summary>
    public class PlayerRunTests
    {
        /// <summary>Plays the step the chain has started, by mouse.</summary>
        static void PlayStep(CakeStep step)
        {
            // Steps without a case go to DragPour, which needs a GameCakeDragPourControl whose
            // m_CakeStep matches, so a new step that needs another gesture has to get its own case
            // here.
            switch (step)
            {
                case CakeStep.Egg: Eggs(); break;
                case CakeStep.Sugar_Weight:
                case CakeStep.Cocoa_Weight:
                case CakeStep.BakingPowder_Weight: Weigh(step); break;
                case CakeStep.Butter_Melt: Melt(step); break;
                case CakeStep.Flour_Shake: Flour(); break;
                case CakeStep.Flour_Mix: MixElectric(); break;
                case CakeStep.Flour_Pour: PourBatter(1); break;
                case CakeStep.Baking: Bake(); break;
                default: DragPour(step); break;
            }
        }

        [Fact]
        public void ChocolateBirthdayCake_MapShopRecipeOrderEveryStep_DecoratePayAndBackToTheMap()
        {
            GameWorld.NewDataFolder();
            Scenes.Install();
            Scenes.BuildMain();
            // These map and record fields are set before any frame is stepped, so the map scene
            // starts with them already in place.
            GameMapData.needCheckUnlockBuilding = false;
            GameMapData.storyTimeCount = 1e6f;
            TallenorRoot.GetInstance<GameRecordStateModel>().guideIndex = 7;
            Player.StepSeconds(2.5f);
            Pointer.Click(GameObject.Find("Shop_1"));
            Player.StepSeconds(1.2f);
            var map = Object.FindObjectOfType<GameMapSceneManage>();
            // First throws unless an active recipe button for the birthday cake exists, so the
            // test fails at the shop rather than later.
            Pointer.Click(map.uiBuildingPanel.recipeButtons.First(b => b.parentUi.activeSelf && b.curRecipeItemId == RecipeItemID.ChocolateBirthdayCake).gameObject);
            Player.Step(2);
            Assert.Equal("Bakery_Common", Player.SceneRequests.Last());

            TapOrder();
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            var steps = global.GetRecipeItemData(global.m_CurRecipeItemID).m_CakeSteps;
            // Skip(1) drops the list's first entry, which TapOrder has already waited past.
            // TakeWhile stops at CakeDesign, which is played below by dragging frosting.
            foreach (CakeStep step in steps.Skip(1).TakeWhile(s => s != CakeStep.CakeDesign)) PlayStep(step);
            Assert.Equal(CakeStep.CakeDesign, StepControl.m_CurStep);
            Assert.True(Player.StepUntil(() => Live<GameCakeDecorationUIControl>() != null && Live<GameCakeDecorationUIControl>().gameObject.activeInHierarchy, 600));
            Player.StepSeconds(2f);

            // The first frosting dragged over the cake, then Next: the customer pays the recipe's price.
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            record.totalExpValue = 100000;
            int coins = record.GlodCount, exp = record.curExpValue;
            DragItem(Live<GameCakeDecorationUIControl>(), 1, OnScreen(Live<GameCakeDecorationControl>().m_RecipeObject.transform.position));
            Assert.Equal(new[] { 1 }, TallenorRoot.GetInstance<GameBakeryCommonData>().m_CakeFrostingCategory);
            Assert.True(Seen(Pointer.ScreenPositionOf(GameObject.Find("NextBtn"))));
            Click("NextBtn");
            // The finish slides Next off the screen with its panel, so it is not tapped for a second payment.
            Player.StepSeconds(1f);
            GameObject next = GameObject.Find("NextBtn");
            Assert.True(next == null || !Seen(Pointer.ScreenPositionOf(next)));
            // Payment arrives over time, so the coin count is polled for up to 900 frames.
            Assert.True(Player.StepUntil(() => record.GlodCount > coins, 900));
            Assert.True(global.MakerFoodCoins >= global.GetRecipeItemData(global.m_CurRecipeItemID).m_Coin);
            // Exact equality against the baselines read above: for example, 50 coins before and a
            // MakerFoodCoins of 30 must leave exactly 80.
            Assert.Equal(coins + global.MakerFoodCoins, record.GlodCount);
            Assert.Equal(exp + global.MakerFoodXP, record.curExpValue);
            Player.StepSeconds(20f);
            // Exactly one Custom_Food must exist, so the Find below cannot pick a different
            // object.
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Custom_Food");
            GameObject food = GameObject.Find("Custom_Food");
            Drag(OnScreen(food.transform.position), OnScreen(GameObject.Find("Customer").transform.position + Vector3.up));
            Assert.True(Entered("Map"));
            Assert.Empty(Player.Errors.Select(e => e.Message));
        }
    }
}
