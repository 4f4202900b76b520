/*
 * Tests each bakery production step on its own: the current recipe's step list is replaced, the
 * bakery scene is entered, the order is tapped, and the step is played with simulated drags and
 * taps. The constructor boots the main scene and subscribes the instance's done list to
 * CakeStepFinishedSingal, so each test can assert which steps finished and in what order. Dispose
 * fails the test if any game error was logged. The static helpers are shared with PlayerRunTests,
 * which calls them in recipe order. Game fields are read by name through reflection, so renaming
 * one breaks these tests only at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;
using Object = UnityEngine.Object;
using Pointer = UnityEngine.StandIn.Pointer;

namespace Game.Tests
{
    /// <summary>Production steps: each step started by the bakery's step chain, played by mouse, on the start's kits.</summary>
    public class ProductionStepsTests : IDisposable
    {
        /// <summary>
        /// Filled by the finish signal with each step as it ends, in signal order.
        /// </summary>
        readonly List<CakeStep> done = new List<CakeStep>();

        /// <summary>
        /// Looks the field up on the object's runtime type; GetField does not return private fields
        /// declared on a base class. A wrong name gives a null FieldInfo and a
        /// NullReferenceException, and a wrong T gives an InvalidCastException.
        /// </summary>
        internal static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }

        /// <summary>
        /// FindObjectOfType returns an active object of the type, or null when there is none, so
        /// Assert.Null(Live&lt;T&gt;()) checks that a step's object was destroyed or disabled.
        /// </summary>
        internal static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }

        static GameGlobalData Global { get { return TallenorRoot.GetInstance<GameGlobalData>(); } }

        /// <summary>The bakery's step control.</summary>
        internal static GameCakeStepControl StepControl { get { return Live<GameCakeStepControl>(); } }

        /// <summary>Scene 1 with the start's scenes, past the first visit's guide.</summary>
        public ProductionStepsTests()
        {
            GameWorld.BootMain(true);
            TallenorRoot.GetInstance<GameRecordStateModel>().guideIndex = 1;
            // The method group done.Add is the listener, so every reported step is appended for
            // the lifetime of this test instance.
            TallenorRoot.GetInstance<CakeStepFinishedSingal>().AddListener(done.Add);
        }

        /// <summary>No game message threw.</summary>
        public void Dispose() { Assert.Empty(Player.Errors.Select(e => e.Message)); }

        /// <summary>Enters the bakery for the current recipe holding these steps, and taps the order bubble.</summary>
        void Play(params CakeStep[] steps)
        {
            // CakeStep.None is placed first so the given steps follow a leading placeholder. For
            // example, Play(Egg) sets the list to [None, Egg]. This overwrites the recipe data
            // before the scene is entered.
            Global.GetRecipeItemData(Global.m_CurRecipeItemID).m_CakeSteps = new[] { CakeStep.None }.Concat(steps).ToList();
            TallenorMainController.EnterScene(TallenorSceneID.Bakery_Common);
            TapOrder();
        }

        /// <summary>In the bakery being entered, waits for the customer's bubble and taps it: the step chain starts.</summary>
        internal static void TapOrder()
        {
            // A fixed wait gives the bubble time to appear; GameObject.Find returns null if it has
            // not appeared yet.
            Player.StepSeconds(4f);
            Pointer.Click(GameObject.Find("CustomBubble"));
            // StepUntil gives false after 300 frames without a started step, which fails the
            // assert.
            Assert.True(Player.StepUntil(() => StepControl.m_CurStep != CakeStep.None, 300));
        }

        /// <summary>Waits until the chain starts the step, then a frame.</summary>
        internal static void Begin(CakeStep step)
        {
            // Up to 600 frames for the chain to reach this step; the extra frame follows before
            // input is sent.
            Assert.True(Player.StepUntil(() => StepControl.m_CurStep == step, 600));
            Player.Step(1);
        }

        /// <summary>Steps until the chain has gone past the step.</summary>
        internal static void Ended(CakeStep step) { Assert.True(Player.StepUntil(() => StepControl.m_CurStep != step, 600)); }

        /// <summary>
        /// The z of the screen point is dropped when it is converted to Vector2.
        /// </summary>
        internal static Vector2 Screen(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

        /// <summary>Presses at from, moves by each offset a frame, then releases unless hold.</summary>
        internal static void Drag(Vector2 from, IEnumerable<Vector2> moves, bool hold = false)
        {
            // The press gets a frame of its own before any movement.
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            // Offsets accumulate on from: starting at (500,400) with moves (6,0),(6,0), the mouse
            // goes to (506,400) and then (512,400), one frame each.
            foreach (Vector2 m in moves) { from += m; InputState.MoveMouse(from); Player.Step(1); }
            // With hold set, the button stays down and the caller must call Release.
            if (!hold) Release();
        }

        /// <summary>A drag by the offset in n even moves after a start of 6 pixels.</summary>
        static void Flick(Vector2 from, Vector2 by, int n = 5)
        {
            // The first move is 6 pixels along the direction, and the rest is split evenly. For
            // example, by (306,0) with n 2 gives (6,0), (150,0), (150,0), for a total of (306,0).
            Vector2 first = by.normalized * 6;
            Drag(from, new[] { first }.Concat(Repeat(n, (by - first) / n)));
        }

        /// <summary>
        /// The cycle repeats to n entries, so Repeat(4, a, b) is a, b, a, b. An empty cycle yields
        /// n zero moves, which Weigh uses to hold the mouse still for n frames.
        /// </summary>
        static IEnumerable<Vector2> Repeat(int n, params Vector2[] cycle) { return Enumerable.Range(0, n).Select(i => cycle.Length == 0 ? Vector2.zero : cycle[i % cycle.Length]); }

        static void Release() { InputState.ReleaseMouse(); Player.Step(1); }

        internal static void TapGuide()
        {
            // Fails the test if the guide's touch object is not active when a tap is expected.
            Assert.True(GameGenericSceneBase.Guide.Touch.activeInHierarchy);
            Pointer.Click(GameGenericSceneBase.Guide.Touch, Vector2.zero);
        }

        /// <summary>Each egg flicked against the bowl, cracked by a tap and poured.</summary>
        internal static void Eggs(Action<GameCakeEggItem> poured = null)
        {
            Begin(CakeStep.Egg);
            Player.StepSeconds(2.6f);
            // The egg list is read from the control's private field after the wait, so every egg
            // it holds is played in list order.
            foreach (GameCakeEggItem egg in Get<List<GameCakeEggItem>>(Live<GameCakeEggControl>(), "m_EggList"))
            {
                Flick(Screen(egg.Collider.transform), new Vector2(306, 0), 2);
                Player.StepSeconds(1f);
                // After the flick and a second's wait, each egg must report index 3 before the
                // guide tap.
                Assert.Equal(3, egg.m_Index);
                TapGuide();
                Player.StepSeconds(1.6f);
                poured?.Invoke(egg);
            }
            Ended(CakeStep.Egg);
        }

        /// <summary>The container dragged past the tag pours; atStart first runs on the container.</summary>
        internal static void DragPour(CakeStep step, Action<Transform> atStart = null)
        {
            Begin(step);
            Player.StepSeconds(1.6f);
            // First throws if no drag-pour control carries this step, which is how an unplayable
            // step fails.
            GameCakeDragPourControl cup = Object.FindObjectsOfType<GameCakeDragPourControl>().First(c => c.m_CakeStep == step);
            // The drag starts on the transform of the control's m_DragAnimation, not on the
            // control itself.
            Transform container = Get<Animation>(cup, "m_DragAnimation").transform;
            atStart?.Invoke(container);
            // The same (250,-75) flick is used for the batter bowl and the piping-bag cup.
            Flick(Screen(container), new Vector2(250, -75));
            Player.StepSeconds(2f);
            Ended(step);
        }

        /// <summary>Held on the container until the scale shows forty; atStart first runs on the scale.</summary>
        internal static void Weigh(CakeStep step, Action<GameCakeWeighSugar> atStart = null)
        {
            Begin(step);
            Player.StepSeconds(2.9f);
            // The same GameCakeWeighSugar control is expected for every weighing step played
            // through this method.
            var live = Live<GameCakeWeighSugar>();
            atStart?.Invoke(live);
            // Seventy-five zero moves keep the button down on the collider for 75 frames; after
            // release, the scale text must read "40".
            Drag(Screen(Get<Collider>(live, "m_Collider")), Repeat(75), hold: true);
            Release();
            Assert.Equal("40", Get<Text>(live, "m_Text").text);
            Ended(step);
        }

        /// <summary>Stove on, the pieces stirred until melted, stove off, poured; stirred runs after the stirring.</summary>
        internal static void Melt(CakeStep step, Action stirred = null)
        {
            Begin(step);
            Player.StepSeconds(1.6f);
            TapGuide();
            Player.StepSeconds(2.8f);
            // The stir is at a fixed screen point: 20 moves of 6 pixels, 120 pixels in all.
            Drag(new Vector2(500, 400), Repeat(20, new Vector2(6, 0)));
            stirred?.Invoke();
            Player.StepSeconds(4.1f);
            TapGuide();
            Ended(step);
        }

        /// <summary>The sieve shaken over the bowl until the bar is full.</summary>
        internal static void Flour()
        {
            Begin(CakeStep.Flour_Shake);
            Player.StepSeconds(1.2f);
            var flour = Live<GameCakeFlourControl>();
            // After 5 pixels, 151 moves alternate -10 and +10. Seventy-six left moves and 75 right
            // moves leave the mouse 5 pixels left of where it started.
            Drag(Screen(Get<Collider>(flour, "m_DragCollider")), new[] { new Vector2(5, 0) }.Concat(Repeat(151, new Vector2(-10, 0), new Vector2(10, 0))));
            Ended(CakeStep.Flour_Shake);
        }

        /// <summary>The mixer chosen on the chooser by its button.</summary>
        static void ChooseMixer(string button)
        {
            Begin(CakeStep.Flour_Mix);
            Player.StepSeconds(1.1f);
            // The button is read from the chooser by field name; the chooser must be gone a second
            // after the click.
            Pointer.Click(Get<CCButton>(Live<GameCakeStirrerUIControl>(), button).gameObject, Vector2.zero);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeStirrerUIControl>());
        }

        /// <summary>The electric mixer: switched on, moved about the bowl, switched off.</summary>
        internal static void MixElectric()
        {
            ChooseMixer("m_ButtonElectric");
            TapGuide();
            Player.StepSeconds(0.3f);
            Drag(new Vector2(500, 400), Repeat(110, new Vector2(10, 0)));
            Player.StepSeconds(0.5f);
            TapGuide();
            Ended(CakeStep.Flour_Mix);
        }

        /// <summary>The bowl dragged past the tag 'pours' times into the tin; afterPour runs on the tin after each but the last.</summary>
        internal static void PourBatter(int pours, Action<int, Transform> afterPour = null)
        {
            Begin(CakeStep.Flour_Pour);
            Player.StepSeconds(1.8f);
            var live = Live<GameCakePourControl>();
            // A single pour uses m_PourAnimation_01; two or more use m_PourAnimation_02.
            var bowl = Get<Animation>(live, pours == 1 ? "m_PourAnimation_01" : "m_PourAnimation_02");
            // The tin is the parent of the plant animation's transform; afterPour receives it.
            Transform tin = Get<Animation>(live, "m_PlantAnimation").transform.parent;
            for (int i = 0; i < pours; i++)
            {
                Flick(Screen(bowl), new Vector2(250, -75));
                Player.StepSeconds(3.2f);
                // With pours 3, afterPour runs with i 0 and then 1, but not after the third pour.
                if (i < pours - 1) afterPour?.Invoke(i, tin);
            }
            Ended(CakeStep.Flour_Pour);
        }

        /// <summary>
        /// A vertical flick from a fixed point: 6 pixels, then the rest in two equal moves.
        /// </summary>
        static void Swipe(float dy) { Flick(new Vector2(500, 400), new Vector2(0, dy), 2); }

        /// <summary>The oven opened, each layer's pan in, closed, switched on; once baked (atBaked) opened and the pans out.</summary>
        internal static void Bake(int layers = 1, Action<GameCakeOvenControl> atBaked = null)
        {
            Begin(CakeStep.Baking);
            Player.StepSeconds(1.1f);
            // For one layer, this sequence is one swipe down, two swipes up, a guide tap, the bake
            // wait, then two swipes down. More layers add one swipe up before the tap and one
            // swipe down after baking.
            Swipe(-60f);
            Player.StepSeconds(0.8f);
            for (int i = 0; i < layers; i++) { Swipe(60f); Player.StepSeconds(0.8f); }
            Swipe(60f);
            Player.StepSeconds(1.3f);
            TapGuide();
            Player.StepSeconds(9.2f);
            // atBaked sees the oven before the pans are taken out.
            atBaked?.Invoke(Live<GameCakeOvenControl>());
            for (int i = 0; i <= layers; i++) { Swipe(-60f); Player.StepSeconds(0.5f); }
            Ended(CakeStep.Baking);
        }

        [Fact]
        public void Eggs_FlickedCrackedAndPoured_TwoForThisRecipe()
        {
            Play(CakeStep.Egg);
            // Each egg's collider must be off once it has been poured.
            Eggs(egg => Assert.False(egg.Collider.activeSelf));
            Assert.Equal(new[] { CakeStep.Egg }, done);
            // A comparison with == null uses Unity's equality, so a destroyed plate counts as
            // null.
            Assert.True(Get<GameObject>(Live<GameCakeEggControl>(), "m_Plate") == null);
        }

        [Fact]
        public void DragPour_ShortDragGoesBack_PastTheTagPoursMilk_TheCupStaysOnTheBowl()
        {
            Play(CakeStep.Milk);
            Transform cup = null;
            DragPour(CakeStep.Milk, container =>
            {
                cup = container;
                // A 60-pixel flick is short of the tag, so the cup must return to local x -0.2,
                // checked to 3 decimals.
                Flick(Screen(container), new Vector2(60, 0), 3);
                Player.StepSeconds(0.4f);
                Assert.Equal(-0.2f, container.localPosition.x, 3);
            });
            Assert.Equal(new[] { CakeStep.Milk }, done);
            // After a real pour, the cup is back at its local origin with its collider off, and
            // the control hangs under the bowl's RotateRoot.
            Assert.Equal(Vector3.zero, cup.localPosition);
            Assert.False(cup.GetComponentInChildren<Collider>(true).gameObject.activeSelf);
            Assert.Same(StepControl.PlantControl.RotateRoot, Live<GameCakeDragPourControl>().transform.parent);
        }

        [Fact]
        public void DragPour_BakingPowderAndTheDoughnutsRainbowColoursAndSprinkles()
        {
            // Three drag-pour steps share one chain and must finish in this order.
            var steps = new[] { CakeStep.BakingPowder_Pour, CakeStep.RainbowFoodColors_Pour, CakeStep.RainbowSprinkles_Pour };
            Play(steps);
            foreach (CakeStep step in steps) DragPour(step);
            Assert.Equal(steps, done);
        }

        [Fact]
        public void WeighBakingPowder_HoldOnTheContainerPoursToForty_ReleaseTiltsBack()
        {
            Play(CakeStep.BakingPowder_Weight);
            Weigh(CakeStep.BakingPowder_Weight, live =>
            {
                Vector2 on = Screen(Get<Collider>(live, "m_Collider"));
                Func<float> angle = () => Get<float>(live, "m_CurAngel");
                // Holding 200 pixels to the right of the collider must not tilt the container.
                Drag(on + new Vector2(200, 0), Repeat(10), hold: true);
                Release();
                Assert.Equal(0f, angle());
                Drag(on, Repeat(10), hold: true);
                Release();
                // Holding on the collider tilts it to between -70 and -40 degrees, and it returns
                // to 0 within ten frames of release.
                Assert.InRange(angle(), -70f, -40f);
                Player.Step(10);
                Assert.Equal(0f, angle());
            });
            Assert.Equal(new[] { CakeStep.BakingPowder_Weight }, done);
            Player.StepSeconds(2f);
            // Two seconds after the step ends, the weighing control must be gone.
            Assert.Null(Live<GameCakeWeighSugar>());
        }

        [Fact]
        public void Flour_SieveShakenOverTheBowl_FillsTheBar_AndTheSieveGoes()
        {
            Play(CakeStep.Flour_Shake);
            Flour();
            Player.StepSeconds(2f);
            var flour = Live<GameCakeFlourControl>();
            Assert.Equal(new[] { CakeStep.Flour_Shake }, done);
            Assert.True(Get<Animation>(flour, "m_Animation_Sieve") == null);
        }

        /// <summary>The batter shows its last mixing texture (the recipe is brown).</summary>
        static void AssertBatterMixed()
        {
            var flour = Live<GameCakeFlourControl>();
            // Assert.Same compares references: the renderer must use the fifth texture of the
            // brown list.
            Assert.Same(Get<List<Texture>>(flour, "m_BrownTextureList")[4], Get<MeshRenderer>(flour, "m_RotateRender").sharedMaterial.mainTexture);
        }

        [Fact]
        public void MixBatter_Electric_SwitchOn_MoveTheMixer_SwitchOff()
        {
            Play(CakeStep.Flour_Mix);
            MixElectric();
            Assert.Equal(new[] { CakeStep.Flour_Mix }, done);
            AssertBatterMixed();
        }

        /// <summary>Stirs round the centre on the screen, 12 degrees a frame.</summary>
        static void Stir(Vector2 center, int moves)
        {
            // Points on a circle of 120 pixels at 12 degrees a step, so 30 moves make a full turn.
            // Drag takes offsets, so each move is the difference between consecutive points.
            Func<int, Vector2> at = i => center + 120f * new Vector2(Mathf.Cos(i * 12f * Mathf.Deg2Rad), Mathf.Sin(i * 12f * Mathf.Deg2Rad));
            Drag(at(0), Enumerable.Range(1, moves).Select(i => at(i) - at(i - 1)));
        }

        [Fact]
        public void MixBatter_ByHand_StirringSpinsTheBatter_ItSlowsWhenLeft_TurnsFillTheBar()
        {
            Play(CakeStep.Flour_Mix);
            ChooseMixer("m_ButtonManual");
            var flour = Live<GameCakeFlourControl>();
            var bar = Live<CakeStirrerProcess>();
            Vector2 center = Screen(Live<GameCakeManuallyControl>());

            // Fifty moves, about 1.7 turns, must start the spin above 400. Without stirring, the
            // spin drops to 0 within 2 seconds and the bar holds between 5% and 50%.
            Stir(center, 50);
            Assert.True(flour.MixInitFinished);
            Assert.True(flour.RotateSpeed > 400);
            Player.StepSeconds(2f);
            Assert.Equal(0f, flour.RotateSpeed);
            float filled = Get<float>(bar, "m_Persent");
            Assert.InRange(filled, 0.05f, 0.5f);
            Player.StepSeconds(1f);
            Assert.Equal(filled, Get<float>(bar, "m_Persent"));

            // 150 more moves, five turns, must fill the bar and end the step.
            Stir(center, 150);
            Player.StepSeconds(2.1f);
            Assert.False(flour.InManually);
            Assert.Equal(new[] { CakeStep.Flour_Mix }, done);
            AssertBatterMixed();
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeStirrerControl>());
        }

        [Fact]
        public void HeavyMix_BowlDraggedUnder_SwitchOnUntilMixed_SwitchOff_BowlGoes()
        {
            Play(CakeStep.Mix_Heavy);
            Begin(CakeStep.Mix_Heavy);
            Player.StepSeconds(1.2f);
            // The bowl is flicked 126 pixels to the right, from a fixed point, before the
            // switch-on tap.
            Flick(new Vector2(300, 300), new Vector2(126, 0), 2);
            Player.StepSeconds(0.8f);
            TapGuide();
            Player.StepSeconds(4.6f);
            TapGuide();
            Player.StepSeconds(1.4f);
            Assert.Equal(new[] { CakeStep.Mix_Heavy }, done);
            AssertBatterMixed();
            Player.StepSeconds(0.6f);
            Assert.Null(Live<GameCakePlantControl>());
            Assert.Null(Live<GameCakeStirrerHeavyControl>());
        }

        [Fact]
        public void PourBatter_OneLayerCake_OnePourIntoTheTin()
        {
            Play(CakeStep.Flour_Pour);
            PourBatter(1);
            Assert.Equal(new[] { CakeStep.Flour_Pour }, done);
            Assert.Null(Live<GameCakePourControl>());
        }

        [Fact]
        public void PourBatter_WeddingCakeHasTwoLayers_ThreePours_TinShrinks()
        {
            Global.m_CurRecipeItemID = RecipeItemID.ChocolateWeddingCake;
            Play(CakeStep.Flour_Pour);
            var scales = new List<float>();
            PourBatter(3, (i, tin) => scales.Add(tin.localScale.x));
            // After the first and second of three pours, the tin's x scale, rounded to 3 decimals,
            // must be 0.8 and then 0.6.
            Assert.Equal(new[] { 0.8f, 0.6f }, scales.Select(s => (float)Math.Round(s, 3)));
            Assert.Equal(new[] { CakeStep.Flour_Pour }, done);
        }

        /// <summary>The vanilla cupcake's own order: a new bowl, the fragrance poured on it, mixed, the
        /// bowl gone and the batter poured from its cup into the piping bag.</summary>
        [Fact]
        public void StepChain_CupCakeBowlMadeFragrancedMixedAndTaken_BatterPouredIntoThePipingBag()
        {
            Global.m_CurRecipeItemID = RecipeItemID.StrawberryVanillaCupCake;
            var steps = new[] { CakeStep.Bowl_Create, CakeStep.FragranceBottle, CakeStep.Flour_Mix, CakeStep.Bowl_Destory, CakeStep.Flour_Pour_PipingBag };
            // Where keeps the recipe's own order, so this checks that the real cupcake recipe
            // holds these steps in this sequence.
            Assert.Equal(steps, Global.GetRecipeItemData(Global.m_CurRecipeItemID).m_CakeSteps.Where(steps.Contains));
            Play(steps);
            // Bowl_Create finishes during TapOrder with no input, leaving a bowl with no parent.
            Assert.Equal(new[] { CakeStep.Bowl_Create }, done);
            GameCakePlantControl bowl = Live<GameCakePlantControl>();
            Assert.Null(bowl.transform.parent);

            DragPour(CakeStep.FragranceBottle);
            Assert.Same(bowl.RotateRoot, Live<GameCakeDragPourControl>().transform.parent);
            MixElectric();
            Assert.Equal(steps.Take(4), done);
            // After the mix, the first four steps are done and the bowl is destroyed, so Unity's
            // == null holds.
            Assert.True(bowl == null);

            Begin(CakeStep.Flour_Pour_PipingBag);
            Player.StepSeconds(1.6f);
            var cup = Live<CakeFlourcupPourControl>();
            Flick(Screen(Get<Animation>(cup, "m_DragAnimation")), new Vector2(250, -75));
            Player.StepSeconds(2.5f);
            Assert.Equal(steps, done);
            // The cup's render must show the fifth flour texture from the step control.
            Assert.Same(StepControl.GetFlourTexture(5), Get<MeshRenderer>(cup, "m_FlourRender").material.mainTexture);
            Player.StepSeconds(0.6f);
            Assert.Null(Live<CakeFlourcupPourControl>());
        }

        [Fact]
        public void Salt_ShakenOverTheBowl_UntilTheClipEnds()
        {
            Play(CakeStep.Salt);
            Begin(CakeStep.Salt);
            Player.StepSeconds(2f);
            // Thirty-three moves alternating 30 pixels right and left end 30 pixels right of the
            // start.
            Drag(new Vector2(500, 400), Repeat(33, new Vector2(30, 0), new Vector2(-30, 0)));
            Player.StepSeconds(2f);
            Assert.Null(Live<GameCakeSaltControl>());
            Assert.Equal(new[] { CakeStep.Salt }, done);
        }

        /// <summary>Rubs the fruit or cheese to and fro between the edges 'moves' times; then the step ends.</summary>
        void Rub<T>(CakeStep step, int moves) where T : CCDragGameView
        {
            Play(step);
            Begin(step);
            Player.StepSeconds(1.6f);
            var live = Live<T>();
            // The rub starts midway between the two edge transforms, moves 6 pixels, then
            // alternates 40 pixels left and right.
            Vector2 mid = (Screen(Get<Transform>(live, "m_EdgeLeft")) + Screen(Get<Transform>(live, "m_EdgeRight"))) / 2;
            Drag(mid, new[] { new Vector2(6, 0) }.Concat(Repeat(moves, new Vector2(-40, 0), new Vector2(40, 0))));
            Player.StepSeconds(2.5f);
            Assert.Equal(new[] { step }, done);
            Player.StepSeconds(1f);
            Assert.Null(Live<T>());
        }

        [Fact]
        public void ZestCarrot_RubbedAcross200Times_ThenPutAway()
        {
            Rub<GameCakeLemonControl>(CakeStep.Carrot_Zest, 205);
        }

        [Fact]
        public void GrateCheese_OneFrameEachMove_UntilTheClipEnds()
        {
            Rub<GameGrateCheeseControl>(CakeStep.Cheese_Grate, 30);
        }

        [Fact]
        public void MeltChocolate_StoveOn_StirUntilMelted_StoveOff_Poured()
        {
            Play(CakeStep.Chocolate_Melt);
            // Every melt item must be gone from the list once the stirring is done.
            Melt(CakeStep.Chocolate_Melt, () => Assert.Empty(Get<List<GameCakeMeltItem>>(Live<GameCakeButterMelt>(), "m_List")));
            Assert.Equal(new[] { CakeStep.Chocolate_Melt }, done);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeButterMelt>());
        }

        [Fact]
        public void Bake_OpenPanInClose_SwitchOn_Baked_OpenPanOut()
        {
            Play(CakeStep.Baking);
            Bake(1, oven =>
            {
                var batter = Get<Renderer>(Live<GameCakeBakingItem>(), "m_Render");
                // When baked, the oven's timer reads "00:00" and the batter has full height and
                // the baking texture.
                Assert.Equal("00:00", Get<Text>(oven, "m_TimeText").text);
                Assert.Equal(1f, batter.transform.localScale.y);
                Assert.Same(StepControl.TextureControl.GetBakingTexture(), batter.material.mainTexture);
            });
            Assert.Equal(new[] { CakeStep.Baking }, done);
            Player.StepSeconds(3f);
            Assert.Null(Live<GameCakeBakingControl>());
        }

        [Fact]
        public void Bake_Cookies_TheirBakedLookFadesIn()
        {
            Global.m_CurRecipeItemID = RecipeItemID.ClassicCookie;
            Play(CakeStep.Baking);
            // The cookie's baked renderer must be fully opaque once baking ends.
            Bake(1, oven => Assert.Equal(1f, Get<Renderer>(Live<GameCookieBakingItem>(), "m_BakeRenderer").material.color.a));
            Assert.Equal(new[] { CakeStep.Baking }, done);
        }

        [Fact]
        public void StirrerSelect_ModelDraggedOntoTheBowl_ReportsTheMixer_PanelSlidesOut()
        {
            // No chain step shows this chooser (Flour_Mix shows GameCakeStirrerUIControl): scene 1 alone.
            GameWorld.BootMain();
            // Only the bakery kits are placed; the bowl with its whisk and mixer children is built
            // by hand at a fixed world position.
            Scenes.PutBakeryKits();
            var bowl = new GameObject("Bowl").transform;
            bowl.position = new Vector3(-0.95f, 0.2f, -0.689f);
            GameObject whisk = new GameObject("Whisk"), mixer = new GameObject("Mixer");
            whisk.transform.SetParent(bowl, false);
            mixer.transform.SetParent(bowl, false);
            var live = CakeStirrerSelectControl.Create();
            live.SetMoveGameobject(whisk, mixer);
            var chosen = new List<CakeMakeType>();
            live.onFinished = chosen.Add;
            Player.StepSeconds(0.9f);
            Assert.False(Get<GameObject>(live, "m_Mask").activeSelf);

            Vector2 over = Camera.main.WorldToScreenPoint(bowl.position + new Vector3(0.04f, 0.29f, 0));
            // The press starts on the manual button 300 pixels below the drop point, then moves,
            // drags and releases over the bowl.
            Pointer.Down(Get<CakeStirrerDragButton>(live, "m_ManualButton").gameObject, over + new Vector2(0, -300));
            InputState.MoveMouse(over);
            Pointer.Drag(over);
            Pointer.Up(over);
            // onFinished must fire exactly once, with Manual.
            Assert.Equal(new[] { CakeMakeType.Manual }, chosen);
            Player.StepSeconds(0.4f);
            Assert.Equal(new Vector3(0, 0.236f, 0.03f), whisk.transform.localPosition);
            Assert.Null(Live<CakeStirrerSelectControl>());
            // After the chooser is gone, touch input must be enabled again.
            Assert.True(TallenorMainController.Instance.TouchEnable);
        }
    }
}
