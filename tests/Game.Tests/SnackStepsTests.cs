/*
 * Plays the snack production stages and the decoration stage with simulated mouse input. Each test
 * checks which step a stage reports finished, which choices it saves into GameBakeryCommonData and
 * what it leaves in the scene. Enter delegates to FruitStepsTests.EnterStep and keeps the returned
 * list in finished, read after input. Line makes evenly spaced screen points and Swipe plays them
 * one a frame with the mouse held. DragObject and CutPiece shape paths for Swipe, DragOnto pulls
 * panel buttons out and Hold presses in place. Screen points come from BakeryVisitTests.OnScreen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>
    /// The drink, cupcake, doughnut and cookie steps from the start's bakery: the recipe cut to the
    /// one step, the order bubble tapped, the step chain starting the step, played by mouse.
    /// </summary>
    public class SnackStepsTests
    {
        /// <summary>
        /// Replaced by each Enter, and only meaningful after it. Tests expect it to stay empty
        /// until the stage completes, then hold exactly that one step.
        /// </summary>
        List<CakeStep> finished;

        void Enter(RecipeItemID recipe, CakeStep step, System.Action inScene = null)
        {
            finished = FruitStepsTests.EnterStep(recipe, step, inScene);
        }

        /// <summary>
        /// Clone suffixes are stripped, so instantiated objects compare by their prefab name.
        /// </summary>
        static string[] Names(Transform parent) { return parent.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray(); }

        /// <summary>Pulls the panel's button of the choice out, holds it for the given time, drops it where
        /// the scene point is then seen, and (when back) waits for it to be back.</summary>
        static void DragOnto(int choice, Vector3 world, float settle = 0f, float hold = 0f, bool back = true)
        {
            // First throws when no button named Button plus the choice exists, failing the test.
            // home records where the button rests so its return can be detected.
            GameObject button = Object.FindObjectsOfType<TallenorScrollDragButton>().First(b => b.name == "Button" + choice).gameObject;
            Vector3 home = button.transform.localPosition;
            // Pressed at (900, 100) and dragged 60 pixels up to pull the button out of the panel.
            // hold then passes time while it is still held.
            Pointer.Down(button, new Vector2(900, 100));
            Pointer.Drag(new Vector2(900, 160));
            Player.StepSeconds(hold);
            Vector2 target = BakeryVisitTests.OnScreen(world);
            InputState.MoveMouse(target);
            Pointer.Drag(target);
            Pointer.Up(target);
            // The drop is done once the button is destroyed, or once touch is enabled again and
            // the button sits exactly at home. If StepUntil gives up, the assert fails. With back
            // false no wait is made at all.
            if (back) Assert.True(Player.StepUntil(() => button == null || (TallenorMainController.Instance.TouchEnable && button.transform.localPosition == home)));
            Player.StepSeconds(settle);
        }

        /// <summary>A finger drag in the scene through the screen points, one a frame.</summary>
        static void Swipe(params Vector2[] path)
        {
            // The press happens at the first point, then one frame passes per further point. Two
            // frames are stepped after release before the caller goes on.
            InputState.MoveMouse(path[0]);
            InputState.PressMouse();
            Player.Step(1);
            foreach (Vector2 p in path.Skip(1)) { InputState.MoveMouse(p); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(2);
        }

        static Vector2[] Line(Vector2 from, Vector2 to, int steps)
        {
            // Gives steps + 1 points, both ends included. The Rolling path, 20 steps from x 400 to
            // 600, is 21 points 10 pixels apart.
            return Enumerable.Range(0, steps + 1).Select(i => Vector2.Lerp(from, to, (float)i / steps)).ToArray();
        }

        /// <summary>Drags the scene object from where it is seen to the screen point.</summary>
        static void DragObject(Transform obj, Vector2 to)
        {
            Vector2 from = BakeryVisitTests.OnScreen(obj.position);
            // The path presses on the object, jumps 6 pixels up, then runs five segments (six
            // points) to the target. That is seven points in all.
            Swipe(new[] { from }.Concat(Line(from + new Vector2(0f, 6f), to, 5)).ToArray());
        }

        static void Hold(Vector3 world, float seconds)
        {
            // The mouse is pressed without moving for the given seconds, then released with two
            // frames to follow.
            InputState.MoveMouse(BakeryVisitTests.OnScreen(world));
            InputState.PressMouse();
            Player.StepSeconds(seconds);
            InputState.ReleaseMouse();
            Player.Step(2);
        }

        /// <summary>The start's cupcake stage with the first cups placed, each of paper cup 3.</summary>
        GameCupCakeOverControl CupcakeStage(int cups)
        {
            // Cups are placed only after 2.5 s, once the stage has appeared.
            Enter(RecipeItemID.StrawberryVanillaCupCake, CakeStep.FillTheCups);
            var stage = Object.FindObjectOfType<GameCupCakeOverControl>();
            Player.StepSeconds(2.5f);
            // Paper cup 3 goes onto the first cups spots of Scenes.CupSpots in order, waiting for
            // the button to return each time.
            foreach (Vector3 spot in Scenes.CupSpots.Take(cups)) DragOnto(3, spot);
            return stage;
        }

        [Fact]
        public void Cupcake_FourCupsPlacedAndPipedWhileHeld_SavesTheCupsAndFinishesFillTheCups()
        {
            var stage = CupcakeStage(4);
            // Each placed cup must save its choice 3 and get a GameButterPourItem in its pour
            // slot.
            Assert.Equal(new[] { 3, 3, 3, 3 }, TallenorRoot.GetInstance<GameBakeryCommonData>().m_CupCakeSelectIndex);
            Assert.All(stage.m_CupCakePourItems, s => Assert.NotNull(s.GetComponentInChildren<GameButterPourItem>()));

            Transform piping = stage.transform.Find("Bag");
            // Each of the four 0.8 s holds on the bag pipes one cup; finished must stay empty
            // before every hold, so completion comes only after the fourth.
            for (int i = 0; i < 4; i++)
            {
                Player.StepSeconds(1.2f);
                Assert.Empty(finished);
                Hold(piping.position, 0.8f);
            }
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.FillTheCups }, finished);
            Player.StepSeconds(1.2f);
            // Another 1.2 s later the stage must be destroyed.
            Assert.True(stage == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Cupcake_TheBagPressedAgainAfterTheFourthCupIsFull_PipesNoFifth()
        {
            Transform piping = CupcakeStage(4).transform.Find("Bag");
            for (int i = 0; i < 4; i++) { Player.StepSeconds(1.2f); Hold(piping.position, 0.8f); }
            // A fifth, shorter press after every cup is full must not pipe again or report the
            // step a second time.
            Hold(piping.position, 0.3f);
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.FillTheCups }, finished);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Cupcake_ACupDroppedOnTheComingPipingBag_IsNotLeftInTheScene()
        {
            CupcakeStage(3);
            // The fourth cup is dropped without waiting for its button to return, so the next pull
            // starts while the stage moves on.
            DragOnto(3, Scenes.CupSpots[3], back: false);
            // Pulled out as the panel leaves, dropped on the bag as it hovers over the first cup.
            DragOnto(1, Scenes.CupSpots[0] + new Vector3(0f, 0.08f, 0f), hold: 0.4f);
            // No pour item may be left at the scene root: a cup dropped on the bag must end up
            // parented or destroyed.
            Assert.DoesNotContain(Object.FindObjectsOfType<GameButterPourItem>(), c => c.transform.parent == null);
            Assert.Empty(Player.Errors);
        }

        /// <summary>The fruit mix: the camera moves to the juicer corner, then the choice is tapped.</summary>
        GameCakeJuiceWaterControl Juicer(string choice)
        {
            // 1.2 s passes before the juicer choice named Electric or Manual is clicked; one frame
            // later the water control is read from the step control.
            Enter(RecipeItemID.AppleYogurtSmoothie, CakeStep.Mix_Fruit);
            Player.StepSeconds(1.2f);
            Pointer.Click(GameObject.Find(choice));
            Player.Step(1);
            return Object.FindObjectOfType<GameCakeStepControl>().waterControl;
        }

        /// <summary>Taps the object where it is seen, which must be on the screen.</summary>
        static void TapOnScreen(GameObject target)
        {
            // The tap fails the test if the target's screen point is not seen, so an off-camera
            // object can't be tapped by chance.
            Assert.True(BakeryVisitTests.Seen(Pointer.ScreenPositionOf(target)));
            Pointer.Click(target);
        }

        [Fact]
        public void FruitMix_Electric_FruitAndMilkIn_TwoSwitchTapsBlend_FourGlassesPoured_FinishesMixFruit()
        {
            GameCakeJuiceWaterControl water = Juicer("Electric");
            GameCakeJuiceControl juicer = Object.FindObjectOfType<GameCakeJuiceControl>();
            Transform fruit = juicer.transform.Find("Fruit");

            // After 11 s the fruit holder must hold two Pour children and cake_juice_milk, while
            // the water is still hidden.
            Player.StepSeconds(11f);
            Assert.Equal(new[] { "Pour", "Pour", "cake_juice_milk" }, Names(fruit));
            Assert.False(water.gameObject.activeSelf);
            // The first switch tap shows the water and hides the fruit.
            TapOnScreen(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(1f);
            Assert.True(water.gameObject.activeSelf);
            Assert.False(fruit.gameObject.activeSelf);
            Player.StepSeconds(4.5f);
            // 4.5 s later no drink stage exists yet; it needs the second tap.
            Assert.Null(Object.FindObjectOfType<GameDrinkOverControl>());
            TapOnScreen(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(4.5f);
            var stage = Object.FindObjectOfType<GameDrinkOverControl>();
            // After the second tap and 4.5 s the juicer is destroyed and the water hidden.
            Assert.True(juicer == null);
            Assert.False(water.gameObject.activeSelf);

            Player.StepSeconds(2f);
            // Glass 2 is dropped on each cup spot, saving 2 four times.
            foreach (Vector3 spot in Scenes.CupSpots) DragOnto(2, spot);
            Assert.Equal(new[] { 2, 2, 2, 2 }, TallenorRoot.GetInstance<GameBakeryCommonData>().m_DrinkSelectIndex);
            // For this recipe the stage's Butter renderer must show a material starting with
            // juice_002_green.
            Assert.StartsWith("juice_002_green", stage.transform.Find("Butter").GetComponent<Renderer>().sharedMaterial.name);
            Transform jug = stage.transform.Find("Juicer");
            for (int i = 0; i < 4; i++)
            {
                Player.StepSeconds(1f);
                Assert.Empty(finished);
                // Each short hold on the jug pours one glass. finished stays empty until all four
                // are poured.
                Hold(jug.position, 0.1f);
                Player.StepSeconds(0.5f);
            }
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.Mix_Fruit }, finished);
            Assert.True(stage == null);
            // No drink item UI may remain once the step is done.
            Assert.Null(Object.FindObjectOfType<GameDrinkItemUIControl>());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void FruitMix_Manual_ClockwiseCrankTurnsFillTheBar_AnticlockwiseDoNot()
        {
            GameCakeJuiceWaterControl water = Juicer("Manual");
            GameCakeJuiceControl juicer = Object.FindObjectOfType<GameCakeJuiceControl>();
            Player.StepSeconds(11f);
            // The crank's screen point is the centre the turns circle around, and it must be on
            // screen.
            Vector2 centre = BakeryVisitTests.OnScreen(juicer.transform.Find("Crank").position);
            Assert.True(BakeryVisitTests.Seen(centre));

            // Ten anticlockwise points must leave the fill at 0.
            Turn(centre, -1, 10);
            Assert.Equal(0f, water.GetPercent());
            // Ten clockwise points must fill part of the bar, between 0.1 and 0.99.
            Turn(centre, 1, 10);
            Assert.InRange(water.GetPercent(), 0.1f, 0.99f);
            Assert.True(water.gameObject.activeSelf);
            // Twenty more clockwise points must fill it to exactly 1. The drink stage then follows
            // within 5 s.
            Turn(centre, 1, 20);
            Assert.Equal(1f, water.GetPercent());
            Player.StepSeconds(5f);
            Assert.NotNull(Object.FindObjectOfType<GameDrinkOverControl>());
            Assert.True(juicer == null);
            Assert.Empty(Player.Errors);
        }

        /// <summary>Drags the finger round the centre: clockwise on screen (1) or anticlockwise (-1).</summary>
        static void Turn(Vector2 centre, int direction, int steps)
        {
            // Angles start at π/2, straight above the centre, and move 0.3 rad a point on a radius
            // of 80 pixels. Direction 1 lowers the angle, which is clockwise with screen y
            // pointing up. Ten steps cover 3 rad, a little under half a turn.
            Swipe(Enumerable.Range(0, steps + 1).Select(i => Mathf.PI / 2f - direction * i * 0.3f)
                .Select(a => centre + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 80f).ToArray());
        }

        /// <summary>
        /// Shared by the cookie and doughnut tests: 21 points across 200 pixels at y 300.
        /// </summary>
        static readonly Vector2[] Rolling = Line(new Vector2(400, 300), new Vector2(600, 300), 20);

        [Fact]
        public void Cookies_RolledByDragging_SixCutWithTheMoulds_SavesTheMouldsAndFinishesFlattenTheCookies()
        {
            Enter(RecipeItemID.ClassicCookie, CakeStep.FlattenTheCookies);
            var control = Object.FindObjectOfType<GameFlattenTheCokiesControl>();
            Player.StepSeconds(1.5f);
            // The bowl must show before rolling; 2.5 s after the swipe the Roll object must be
            // gone.
            Assert.True(control.transform.Find("Bowl").gameObject.activeSelf);
            Swipe(Rolling);
            Player.StepSeconds(2.5f);
            Assert.Null(control.transform.Find("Roll"));
            // Mould 1 is dropped on each cookie spot, with 1.5 s after each drop for the cut to
            // play.
            foreach (Transform spot in control.m_CookieTrans) DragOnto(1, spot.position, 1.5f);
            Player.StepUntil(() => finished.Count > 0);

            Assert.Equal(new[] { CakeStep.FlattenTheCookies }, finished);
            // Six cookies, each saved with mould 1.
            Assert.Equal(Enumerable.Repeat(1, 6), TallenorRoot.GetInstance<GameBakeryCommonData>().m_CookieSelectIndex);
            Assert.All(control.m_CookieTrans, t => Assert.Contains("cake@dough_cookie001", Names(t)));
            // Every plate slot must hold exactly one child.
            Assert.All(control.transform.Find("Plate").Cast<Transform>(), t => Assert.Equal(1, t.childCount));
            // The mould control must be gone once the step is done.
            Assert.Null(Object.FindObjectOfType<GameCookieMouleControl>());
            Player.StepSeconds(1.2f);
            Assert.True(control == null);
            Assert.Empty(Player.Errors);
        }

        /// <summary>The start's doughnut dough stage, rolled out by dragging.</summary>
        GameFlattenTheDoughControl RolledDough()
        {
            Enter(RecipeItemID.ChocolateDonut, CakeStep.FlattenTheDough);
            var control = Object.FindObjectOfType<GameFlattenTheDoughControl>();
            Player.StepSeconds(1.5f);
            Swipe(Rolling);
            Player.StepSeconds(2.5f);
            return control;
        }

        /// <summary>Drags the cutter from where it is seen onto the piece.</summary>
        static void CutPiece(GameFlattenTheDoughControl control, int i)
        {
            // Along the cutter's own row, then straight onto the piece, so no other piece is crossed.
            Vector2 from = BakeryVisitTests.OnScreen(control.transform.Find("Tools/Cutter").position), to = BakeryVisitTests.OnScreen(control.transform.Find("Cut/Piece" + i).position), turn = new Vector2(to.x, from.y);
            // The path has 11 points: the press point, five points to the turn starting 8 pixels
            // above the press, then five more to the piece. The turn point appears twice.
            Swipe(new[] { from }.Concat(Line(from + new Vector2(0f, 8f), turn, 4)).Concat(Line(turn, to, 4)).ToArray());
        }

        [Fact]
        public void Doughnuts_RolledByDragging_FourRingsCutWithTheCutter_FinishFlattenTheDough()
        {
            var control = RolledDough();
            // The dough shown must be the chocolate one for the ChocolateDonut recipe.
            Assert.StartsWith("dough_chocolate", control.transform.Find("Cut/Piece0").GetComponent<Renderer>().sharedMaterial.name);
            for (int i = 0; i < 4; i++)
            {
                CutPiece(control, i);
                Player.StepSeconds(3f);
            }
            Assert.Equal(new[] { CakeStep.FlattenTheDough }, finished);
            // After four cuts every piece is hidden and every plate ring is shown.
            Assert.All(control.transform.Find("Cut").Cast<Transform>(), p => Assert.False(p.gameObject.activeSelf));
            Assert.All(control.transform.Find("Plate").Cast<Transform>(), r => Assert.True(r.gameObject.activeSelf));
            Player.StepSeconds(1f);
            Assert.True(control == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Doughnuts_TheCutterTakenAgainWhileACutPlays_CutsNoSecondRingUntilItIsBack()
        {
            var control = RolledDough();
            CutPiece(control, 0);
            Player.StepSeconds(0.2f);
            // The second cut starts 0.2 s after the first, while the first cut's animation is
            // still running.
            CutPiece(control, 1);
            Player.StepSeconds(3f);
            // That early cut must leave Piece1 uncut.
            Assert.True(control.transform.Find("Cut/Piece1").gameObject.activeSelf);
            // Pieces 1 to 3 are then cut at the normal pace. The step must still end once, with
            // every ring plated.
            for (int i = 1; i < 4; i++) { CutPiece(control, i); Player.StepSeconds(3f); }
            Assert.Equal(new[] { CakeStep.FlattenTheDough }, finished);
            Assert.All(control.transform.Find("Plate").Cast<Transform>(), r => Assert.True(r.gameObject.activeSelf));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void FriedDoughnuts_StoveOn_FourRingsFriedThenPlated_StoveOff_FinishesFriedDough()
        {
            Enter(RecipeItemID.BananaDonut, CakeStep.FriedDough);
            var control = Object.FindObjectOfType<GameFriedDoughControl>();
            Player.StepSeconds(2f);
            // The guide touch turns the stove on; 4 s later the oil must be shown.
            Pointer.Click(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(4f);
            Assert.True(control.transform.Find("Oil").gameObject.activeSelf);

            Transform plate = control.transform.Find("Plan");
            // Rings are found by GameDoughColliderTag under the plate and oil slots by
            // GameOilColliderTag, both in GetComponentsInChildren order.
            Transform[] ringsNow = plate.GetComponentsInChildren<GameDoughColliderTag>().Select(t => t.transform).ToArray();
            Transform[] slots = control.transform.Find("Oil").GetComponentsInChildren<GameOilColliderTag>().Select(t => t.transform).ToArray();
            for (int i = 0; i < 4; i++)
            {
                // Ring i goes to slot 3 - i, so ring 0 lands in slot 3 and ring 3 in slot 0. Each
                // must become that slot's child.
                DragObject(ringsNow[i], BakeryVisitTests.OnScreen(slots[3 - i].position));
                Player.StepSeconds(1f);
                Assert.Same(slots[3 - i], ringsNow[i].parent);
            }
            // Ring 2 is dropped at screen point (20, 20), away from any slot. It must return to
            // slot 1, its earlier slot, at local zero.
            DragObject(ringsNow[2], new Vector2(20f, 20f));
            Player.StepSeconds(0.5f);
            Assert.Same(slots[1], ringsNow[2].parent);
            Assert.Equal(Vector3.zero, ringsNow[2].localPosition);
            for (int i = 0; i < 4; i++)
            {
                DragObject(ringsNow[i], BakeryVisitTests.OnScreen(plate.position));
                Player.StepSeconds(1f);
                // A plated ring ends under a child of the plate, so its grandparent is the plate.
                Assert.Same(plate, ringsNow[i].parent.parent);
            }
            Player.StepSeconds(1f);
            // finished stays empty after plating until the guide touch turns the stove off; then
            // FriedDough is reported.
            Assert.Empty(finished);
            Pointer.Click(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.FriedDough }, finished);
            Assert.True(control == null);
            Assert.Empty(Player.Errors);
        }

        /// <summary>The start's bakery for the recipe, the steps' choices made, the order taken and production skipped: the decoration stage's snacks.</summary>
        static GameSnacksCollider[] Decorated(RecipeItemID recipe, System.Action<GameBakeryCommonData> choose = null)
        {
            FruitStepsTests.EnterBakery(recipe);
            // choose edits the step choices before the order bubble is clicked, so the decoration
            // builds from the edited values.
            choose?.Invoke(TallenorRoot.GetInstance<GameBakeryCommonData>());
            Pointer.Click(GameObject.Find("CustomBubble"));
            Player.StepSeconds(3f);
            // Skip jumps over production to the decoration stage, 5 s later.
            Pointer.Click(GameObject.Find("Skip"));
            Player.StepSeconds(5f);
            Assert.Empty(Player.Errors);
            // Snacks come back in child order, so an index here is the same index as in the select
            // lists.
            return Object.FindObjectOfType<GameCakeDecorationControl>().GetComponentsInChildren<GameSnacksCollider>();
        }

        [Fact]
        public void Snacks_TheBaseIsBuiltForTheRecipeType_FromTheChoicesOfTheSteps()
        {
            // Drink 1 set to glass 4 must show juice_cup_04, have its pour finished and carry no
            // frosting.
            GameSnacksCollider drink = Decorated(RecipeItemID.AppleYogurtSmoothie, b => b.m_DrinkSelectIndex[1] = 4)[1];
            Assert.Contains("cake@juice_cup_04", Names(drink.transform));
            Assert.True(drink.GetComponentInChildren<GameButterPourItem>().IsBakingEnd);
            Assert.False(drink.IsFrosting());

            // Cupcake 2 set to paper cup 3 must show baking_cupcake_cake_03 with its batter at
            // full height 1.
            GameSnacksCollider cup = Decorated(RecipeItemID.StrawberryVanillaCupCake, b => b.m_CupCakeSelectIndex[2] = 3)[2];
            Assert.Contains("cake@baking_cupcake_cake_03", Names(cup.transform));
            Assert.Equal(1f, cup.GetComponentInChildren<GameCakeBakingItem>().transform.Find("batter").localScale.y);

            // Cookie 2 set to mould 6 must show bake_cookie_006 with fully opaque batter.
            GameSnacksCollider cookie = Decorated(RecipeItemID.ClassicCookie, b => b.m_CookieSelectIndex[2] = 6)[2];
            Assert.Contains("cake@bake_cookie_006", Names(cookie.transform));
            Assert.Equal(1f, cookie.GetComponentInChildren<GameCookieBakingItem>().transform.Find("batter").GetComponent<Renderer>().material.color.a);

            // With no choice made, doughnut 2 must show the baked chocolate material, fully
            // opaque.
            Material baked = Decorated(RecipeItemID.ChocolateDonut)[2].GetComponent<Renderer>().material;
            Assert.StartsWith("doughnut_chocolate_bake_002", baked.name);
            Assert.Equal(1f, baked.color.a);
        }

        [Fact]
        public void Snacks_FrostingThenToppingDropIn_ANewFrostingRebuildsTheTopping_TheSameOneIsRefused()
        {
            GameSnacksCollider donut = Decorated(RecipeItemID.ChocolateDonut)[0];
            // The frosting name pads i to three digits, so 1 gives donuts_frosting_001.
            GameObject Frosting(int i) { return TallenorLoad.Instantiate(string.Format("donuts_frosting_{0:D3}", i)); }
            GameObject first = Frosting(1);
            donut.SetDoughnutFrosting(first, 1);
            Assert.Same(donut.transform, first.transform.parent);
            Assert.True(donut.IsFrosting());
            Player.StepSeconds(0.6f);
            // During the topping drop touch is off and the bits sit at height 0.1; after another
            // 0.6 s they rest at 0 and touch is back on.
            donut.SetDoughnutDecoration3d("donuts_particles", 3);
            Transform bit = donut.GetComponentInChildren<GameDrainObject>().transform;
            Assert.False(TallenorMainController.Instance.TouchEnable);
            Assert.Equal(0.1f, bit.localPosition.y, 3);
            Player.StepSeconds(0.6f);
            Assert.True(TallenorMainController.Instance.TouchEnable);
            Assert.Equal(0f, bit.localPosition.y, 3);

            GameObject again = Frosting(1);
            // Frosting 1 applied again is refused: the new object is destroyed and the first is
            // kept.
            donut.SetDoughnutFrosting(again, 1);
            Player.Step(1);
            Assert.True(again == null);
            // A different frosting destroys the first one and clears the topping at once. After
            // 0.7 s the topping is rebuilt as a single piece.
            donut.SetDoughnutFrosting(Frosting(2), 2);
            Player.Step(1);
            Assert.True(first == null);
            Assert.Empty(donut.GetComponentsInChildren<GameDrainObject>());
            Player.StepSeconds(0.7f);
            Assert.Single(donut.GetComponentsInChildren<GameDrainObject>());

            GameSnacksCollider cup = Decorated(RecipeItemID.StrawberryVanillaCupCake)[0];
            cup.SetCupCakeFrosting("papercup_cream", 8);
            Player.Step(1);
            cup.SetCupCakeTopper("Papercup_decoration", 5);
            Transform top = cup.transform.Find("Top");
            // Frosting 8 and topper 5 must give these two child names under Top, in this order.
            Assert.Equal(new[] { "papercup_cream_002_002", "Papercup_decoration_005" }, Names(top));
            // Placed at the frosting row's spot, then dropped onto the frosting's top.
            Vector3 spot = GameSnacksCollider.getTopLocalPos(2, 5);
            Assert.True(new Vector3(spot.x, 0.04f, spot.z) == top.GetChild(1).localPosition);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Cookies_StrawberryAndChocolateChip_ReachTheDecorationInTheirRecipesDoughAndBakedLook_ShownBaked()
        {
            // Each recipe is paired with the dough material prefix and the baked look prefix it
            // must reach the decoration with.
            foreach (var (recipe, dough, baked) in new[] {
                (RecipeItemID.StrawberryCookie, "dough_strawberry", "baked_cookies_strawberry_003"),
                (RecipeItemID.ChocolateChipCookie, "dough_chocolate_chocolate_002", "baked_cookies_chocolate_003") })
            {
                Transform cookie = Cookie(recipe);
                Assert.StartsWith(dough, cookie.Find("dough").GetComponent<Renderer>().sharedMaterial.name);
                Material look = cookie.Find("batter").GetComponent<Renderer>().sharedMaterial;
                Assert.StartsWith(baked, look.name);
                // The baked look must be fully opaque, so the cookie shows as baked.
                Assert.Equal(1f, look.color.a);
            }
            // A plain cookie keeps the kit's materials.
            Transform plain = Cookie(RecipeItemID.ClassicCookie);
            Assert.DoesNotContain("dough_", plain.Find("dough").GetComponent<Renderer>().sharedMaterial.name);
            Assert.DoesNotContain("baked_cookies_", plain.Find("batter").GetComponent<Renderer>().sharedMaterial.name);
        }

        /// <summary>The first baked cookie (cutter 3) of the recipe as the decoration shows it.</summary>
        static Transform Cookie(RecipeItemID recipe)
        {
            // Cookie 0 is set to cutter 3 before the order is taken.
            return Decorated(recipe, b => b.m_CookieSelectIndex[0] = 3)[0].GetComponentInChildren<GameCookieBakingItem>().transform;
        }

        [Fact]
        public void Smoothies_TakeTheirMilkInTheJuicer_AndEndInTheDecoration()
        {
            GameWorld.Start();
            var data = TallenorRoot.GetInstance<GameGlobalData>();
            foreach (var id in new[] { RecipeItemID.StrawberryBananaSmoothie, RecipeItemID.AppleYogurtSmoothie, RecipeItemID.MangoBananaSmoothie })
            {
                GameRecipeItemData recipe = data.GetRecipeItemData(id);
                // Each smoothie's last two steps must be Mix_Fruit then CakeDesign.
                Assert.Equal(new[] { CakeStep.Mix_Fruit, CakeStep.CakeDesign }, recipe.m_CakeSteps.Skip(recipe.m_CakeSteps.Count - 2));
                // No smoothie may have a separate Milk step, since the milk goes in at the juicer.
                Assert.DoesNotContain(CakeStep.Milk, recipe.m_CakeSteps);
            }
        }
    }
}
