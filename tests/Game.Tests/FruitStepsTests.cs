/*
 * Plays single fruit steps of a bakery recipe by simulated mouse and checks what each step's
 * controls do and when CakeStepFinishedSingal reports the step. EnterStep boots with scenes and
 * enters the bakery with the recipe's step list cut to one step. It then taps the order bubble and
 * waits for GameCakeStepControl to reach that step. Each test then swipes, circles or drags with
 * the helpers, waits fixed times for animations, and counts cut pieces with Pieces. Cut steps end
 * with Sweep, which drags the board's pieces into the bowl, and every test ends by checking that
 * Player.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>
    /// The fruit steps from the start's bakery: the recipe cut to the one step, the order bubble
    /// tapped, and the step chain starting the step, played by mouse.
    /// </summary>
    public class FruitStepsTests
    {
        static void Wait(float seconds) { Player.StepSeconds(seconds); }

        /// <summary>Enters the start's bakery at shop 1 for the recipe, its step list cut to the given steps.</summary>
        internal static void EnterBakery(RecipeItemID recipe, params CakeStep[] steps)
        {
            // Scenes are installed so the bakery can be entered from the main scene.
            GameWorld.BootMain(true);
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            TallenorRoot.GetInstance<GameRecordStateModel>().guideIndex = 1; // past the first visit's guide
            global.m_CurBakeryStore = BakeryStore.shop_1;
            global.m_CurRecipeItemID = recipe;
            // The recipe's stored step list is replaced by CakeStep.None followed by the chosen
            // steps.
            global.GetRecipeItemData(recipe).m_CakeSteps = new[] { CakeStep.None }.Concat(steps).ToList();
            TallenorMainController.EnterScene(TallenorSceneID.Bakery_Common);
            // Four seconds lets the switch into the bakery finish before anything is tapped.
            Player.StepSeconds(4f);
        }

        /// <summary>
        /// Enters the bakery for the recipe cut to the one step, taps the order bubble and steps
        /// until the step chain has started that step; returns the steps finished from then on.
        /// </summary>
        internal static List<CakeStep> EnterStep(RecipeItemID recipe, CakeStep step, System.Action inScene = null)
        {
            EnterBakery(recipe, step);
            // The optional callback runs in the scene before the bubble is tapped, letting a
            // caller change the scene first.
            inScene?.Invoke();
            var done = new List<CakeStep>();
            // The listener is added only now, so steps finished while entering are not recorded.
            TallenorRoot.GetInstance<CakeStepFinishedSingal>().AddListener(done.Add);
            Pointer.Click(GameObject.Find("CustomBubble"));
            // Stepping stops once the step control's current step is the one asked for; the assert
            // fails if that takes more than 300 frames.
            Assert.True(Player.StepUntil(() => Object.FindObjectOfType<GameCakeStepControl>().m_CurStep == step, 300));
            return done;
        }


        /// <summary>Presses at from, moves by delta in equal steps a frame apart, and releases.</summary>
        static void Swipe(Vector2 from, Vector2 delta, int moves, bool release = true)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            // Each move adds an equal share of delta. With delta (0, -160) and 4 moves, the mouse
            // sits 40, 80, 120 and 160 below from on successive frames.
            for (int i = 1; i <= moves; i++) { InputState.MoveMouse(from + delta * ((float)i / moves)); Player.Step(1); }
            // Without release the button stays pressed, so a caller can check state mid-drag and
            // release later.
            if (!release) return;
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        /// <summary>
        /// Shatter pieces already destroyed compare equal to null under Unity's equality and are
        /// left out of the count.
        /// </summary>
        static int Pieces(GameObject root) { return root.GetComponentsInChildren<ShatterTool>().Count(t => t != null); }

        /// <summary>The board a push part tilts and sweeps, with its marks and pusher.</summary>
        class Board { public GameObject Root, Pusher; public Transform Left, Finish; }

        /// <summary>
        /// Screen point of the board's touch area, where drags on the board start.
        /// </summary>
        static Vector2 Touch(Board b) { return BakeryVisitTests.OnScreen(b.Root.transform.Find("ChoppingBoard/Board/TouchBoard").position); }

        static Board FindBoard(Component cut)
        {
            Transform t = cut.transform.Find("Cutting");
            return new Board { Root = t.gameObject, Pusher = t.Find("Pusher").gameObject, Left = t.Find("Left"), Finish = t.Find("Finish") };
        }

        /// <summary>Sweeps the pieces off the board into the bowl with a leftward drag on the board.</summary>
        static void Sweep(Board b, Vector2 delta)
        {
            // Every piece must lie above the Finish mark before the sweep begins.
            Assert.All(b.Root.GetComponentsInChildren<ShatterTool>(), p => Assert.True(p.transform.position.y > b.Finish.position.y));
            Swipe(Touch(b), delta, 3);
            // The sweep counts as done when the pusher reaches the Left mark within 60 frames.
            Assert.True(Player.StepUntil(() => b.Pusher.transform.position == b.Left.position, 60));
        }

        // ---------------------------------------------------------------- banana

        [Fact]
        public void Banana_PeeledInFourSwipes_SlicedThreeTimes_PushedIntoTheBowl()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.StrawberryBananaSmoothie, CakeStep.Banana_Peel);
            var peel = Object.FindObjectOfType<GameCakeBananaPeel>();
            Wait(1.7f);
            Collider banana = peel.GetComponentInChildren<Collider>();
            // A swipe at the screen's corner, away from the banana, leaves its animation stopped.
            Swipe(new Vector2(60, 60), new Vector2(0, -160), 4);
            Assert.False(banana.GetComponent<Animation>().isPlaying);
            for (int i = 0; i < 4; i++)
            {
                // Each peel swipe starts 20 pixels above the banana's screen position and drags
                // 160 down. After four of them the peel control is destroyed.
                Swipe(BakeryVisitTests.OnScreen(banana.transform.position) + new Vector2(0, 20), new Vector2(0, -160), 4);
                Wait(0.3f);
            }
            Assert.True(peel == null);
            var cutControl = Object.FindObjectOfType<GameCakeBananaCutControl>();
            Wait(1f);

            // Three knife swipes, each followed by a short pause, cut the banana into four pieces.
            for (int i = 0; i < 3; i++) { Swipe(new Vector2(500, 500), new Vector2(0, -200), 5); Wait(0.3f); }
            Assert.Equal(4, Pieces(cutControl.gameObject));
            Wait(3f);

            Board b = FindBoard(cutControl);
            Assert.True(b.Root.transform.Find("Bowl").gameObject.activeSelf);
            Sweep(b, new Vector2(-120, 0));
            // Right after the sweep nothing is reported yet. The step finish arrives during the
            // next two seconds, and the cut control is gone a little after that.
            Assert.Empty(done);
            Wait(2f);
            Assert.Equal(new[] { CakeStep.Banana_Peel }, done);
            Wait(1.2f);
            Assert.True(cutControl == null);
            Assert.Empty(Player.Errors);
        }

        // ---------------------------------------------------------------- apple

        /// <summary>Circles the finger round the apple, clockwise on screen when step is negative.</summary>
        static void Circle(Component around, float step, int moves)
        {
            Vector2 centre = BakeryVisitTests.OnScreen(around.transform.position);
            // Maps an angle in degrees, counted from the positive x axis, to a point on a circle
            // of radius 100 around the screen centre.
            System.Func<float, Vector2> at = deg => centre + 100f * new Vector2(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad));
            // The finger starts at 90 degrees, straight above the centre. With step 30 and 14
            // moves it ends at 510 degrees, past one full turn.
            InputState.MoveMouse(at(90f));
            InputState.PressMouse();
            Player.Step(1);
            for (int i = 1; i <= moves; i++) { InputState.MoveMouse(at(90f + step * i)); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        [Fact]
        public void ApplePeel_ClockwiseCirclesPeel_AnticlockwiseOnlyTurnThePeeler()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.AppleYogurtSmoothie, CakeStep.Apple_Peel);
            var peel = Object.FindObjectOfType<GameCakeApplePeelControl>();
            Wait(1.1f);
            // With a positive step the angle grows, turning anticlockwise on screen, and the
            // peeler's frame animation must stay at zero.
            Circle(peel, 30f, 14);
            Assert.Equal(0f, peel.transform.Find("Peeler").GetComponent<CCFrameAniamtion>().GetPercent());
            Circle(peel, -30f, 14);
            // After the clockwise circle, the one enabled state of the apple's animation is its
            // end clip.
            Assert.Equal("end", peel.transform.Find("Apple").GetComponent<Animation>().Cast<AnimationState>().Single(s => s.enabled).name);
            Wait(1.8f);
            Assert.Equal(new[] { CakeStep.Apple_Peel }, done);
            Wait(0.6f);
            Assert.True(peel == null);
            Assert.Empty(Player.Errors);
        }

        static void KnifeCut() { Swipe(new Vector2(500, 500), new Vector2(0, -240), 6); }

        [Fact]
        public void AppleCut_FourCutsWithTurns_ThenThePiecesArePushedIn()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.AppleYogurtSmoothie, CakeStep.Apple_Cut);
            var cut = Object.FindObjectOfType<GameCakeAppleCutControl>();
            KnifeCut();
            // The first cut yields one shatter piece.
            Assert.Equal(1, Pieces(cut.gameObject));
            Wait(1.1f);
            for (int i = 0; i < 4; i++) { KnifeCut(); Wait(0.8f); }
            Assert.True(Pieces(cut.gameObject) >= 5);
            Wait(2f);
            Board b = FindBoard(cut);
            // A rightward drag on the board moves the pusher away from the Left mark instead of
            // sweeping.
            Swipe(Touch(b), new Vector2(120, 0), 3);
            Wait(1.2f);
            Assert.NotEqual(b.Left.position, b.Pusher.transform.position);
            Sweep(b, new Vector2(-120, 0));
            Wait(2f);
            Assert.Equal(new[] { CakeStep.Apple_Cut }, done);
            Assert.Empty(Player.Errors);
        }

        // ---------------------------------------------------------------- kiwi and mango

        static void Peel(Vector3 spot)
        {
            // A peel swipe starts 70 pixels above the spot and drags 180 down over six frames.
            Swipe(BakeryVisitTests.OnScreen(spot) + new Vector2(0, 70), new Vector2(0, -180), 6);
            Wait(0.5f);
        }

        static void SliceAndPush<T>(List<CakeStep> done, CakeStep step) where T : Component
        {
            Wait(1.3f);
            T cut = Object.FindObjectOfType<T>();
            // Six knife cuts leave ten pieces, for both kiwi and mango.
            for (int i = 0; i < 6; i++) { KnifeCut(); Wait(1f); }
            Assert.Equal(10, Pieces(cut.gameObject));
            Wait(1.5f);
            Sweep(FindBoard(cut), new Vector2(-120, 0));
            Wait(2f);
            Assert.Equal(new[] { step }, done);
            Wait(1.1f);
            // The cut control is destroyed after the step is reported.
            Assert.True(cut == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Kiwi_EightSegmentsPeeledFaceByFace_ThenSlicedAndPushedIn()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.AppleYogurtSmoothie, CakeStep.Kiwi_Peel);
            var peel = Object.FindObjectOfType<GameCakeKiwiControl>();
            Wait(1.6f);

            var segments = peel.GetComponentsInChildren<GameCakeKiwiAnimation>().OrderBy(a => a.index).ToList();
            // Peeling segment 2 before segment 0 leaves it unfinished, so the loop below peels the
            // segments in index order.
            Peel(segments[2].transform.position);
            Assert.False(segments[2].IsFinished);
            for (int n = 0; n < 8; n++)
            {
                Peel(segments[n].transform.position);
                // The last segment is not checked here; the peel control is instead expected to be
                // destroyed.
                if (n < 7) Assert.True(segments[n].IsFinished);
            }
            Assert.True(peel == null);
            SliceAndPush<GameCakeKiwiCutControl>(done, CakeStep.Kiwi_Peel);
        }

        [Fact]
        public void Mango_FiveFacesPeeled_ThenSlicedAndPushedIn()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.MangoBananaSmoothie, CakeStep.Mango_Peel);
            var peel = Object.FindObjectOfType<GameCakeMangoControl>();
            Wait(1.6f);

            Transform mango = peel.transform.Find("Fruit"), body = peel.transform.Find("Body");
            for (int n = 1; n <= 5; n++)
            {
                Peel(body.position);
                // After peel n the fruit's y rotation is 60, 110, 166 or 230 degrees for n from 1
                // to 4, to one decimal place. Index 0 is never read, and the fifth peel is checked
                // through the control's destruction instead.
                if (n < 5) Assert.Equal(new[] { 0f, 60f, 110f, 166f, 230f }[n], mango.localEulerAngles.y, 1);
            }
            Assert.True(peel == null);
            SliceAndPush<GameCakeMangoCutControl>(done, CakeStep.Mango_Peel);
        }

        // ---------------------------------------------------------------- strawberries and the fruit bowl

        [Fact]
        public void Strawberries_FiveCutInTurn_ThenTheStepEnds()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.StrawberryBirthdayCake, CakeStep.StrawBerry_Cut);
            var cut = Object.FindObjectOfType<GameCakeStrawberryControl>();
            Wait(2.1f);
            // After a short 60-pixel swipe and a pause, five pieces are counted.
            Swipe(new Vector2(500, 500), new Vector2(0, -60), 3);
            Wait(0.3f);
            Assert.Equal(5, Pieces(cut.gameObject));
            for (int i = 0; i < 5; i++)
            {
                Swipe(new Vector2(500, 500), new Vector2(0, -150), 3);
                // Right after each full swipe the count is 6, 5, 4, 3 and then 2; after the fifth
                // wait none are left.
                Assert.Equal(6 - i, Pieces(cut.gameObject));
                Wait(1.7f);
            }
            Assert.Equal(0, Pieces(cut.gameObject));
            Wait(1f);
            Assert.Equal(new[] { CakeStep.StrawBerry_Cut }, done);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Strawberries_ASecondSwipeBeforeTheNextOneIsIn_CutsNothing()
        {
            EnterStep(RecipeItemID.StrawberryBirthdayCake, CakeStep.StrawBerry_Cut);
            var cut = Object.FindObjectOfType<GameCakeStrawberryControl>();
            Wait(2.1f);
            Swipe(new Vector2(500, 500), new Vector2(0, -150), 3);
            Wait(0.3f);
            // The second swipe comes only 0.3 seconds after the first, well inside the 1.7-second
            // wait the other strawberry test leaves between cuts.
            Swipe(new Vector2(500, 500), new Vector2(0, -150), 3);
            // The knife stays up: nothing is cut until the next strawberry has slid in.
            Assert.Equal(0.07f, cut.transform.Find("Knife").localPosition.z, 3);
            Assert.Equal(6, Pieces(cut.gameObject));
            Wait(1.7f);
            // After the wait the count drops to four.
            Assert.Equal(4, Pieces(cut.gameObject));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void FruitBowl_DraggedToTheMixingBowlAndTipped_LeavesTheFruitThere()
        {
            List<CakeStep> done = EnterStep(RecipeItemID.BananaChocolateCupCake, CakeStep.Banana_Bowl);
            var bowl = Object.FindObjectOfType<GameCakeFourFruitControl>();
            Transform batter = Object.FindObjectOfType<GameCakePlantControl>().RotateRoot;
            GameObject holder = bowl.transform.Find("Holder").gameObject;
            GameObject fruit = holder.transform.Find("Fruit").gameObject;
            Wait(1.6f);
            Vector3 start = holder.transform.position;
            // An 80-pixel upward drag is held without release to see the holder follow the finger.
            Swipe(BakeryVisitTests.OnScreen(start), new Vector2(0, 80), 3, false);
            Assert.NotEqual(start, holder.transform.position);
            InputState.ReleaseMouse();
            Wait(0.4f);
            // Released short of the mixing bowl, the holder is back at its start within 0.4
            // seconds.
            Assert.Equal(start, holder.transform.position);

            // The target lies just off the bowl's DragTag marker.
            Vector3 tip = bowl.transform.Find("DragTag").position + new Vector3(0.08f, -0.08f, 0.04f);
            Swipe(BakeryVisitTests.OnScreen(start), BakeryVisitTests.OnScreen(tip) - BakeryVisitTests.OnScreen(start), 6);
            Wait(3.2f);
            Assert.Equal(new[] { CakeStep.Banana_Bowl }, done);
            // The fruit ends up parented to the batter's rotate root with a kinematic rigidbody,
            // and it outlives the destroyed bowl control.
            Assert.Same(batter, fruit.transform.parent);
            Assert.True(fruit.GetComponentInChildren<Rigidbody>().isKinematic);
            Assert.True(bowl == null && fruit != null);
            Assert.Empty(Player.Errors);
        }
    }
}
