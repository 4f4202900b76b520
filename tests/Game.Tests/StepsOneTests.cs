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
    /// <summary>Production steps I: each step started by the step chain as the bakery starts it.</summary>
    public class StepsOneTests : IDisposable
    {
        readonly List<CakeStep> done = new List<CakeStep>();
        GameCakeStepControl sc;

        static GameObject Obj(string name, Transform parent, Vector3 local = default, bool ui = false)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = local;
            return go;
        }

        /// <summary>Fills each unset serialized engine field (and texture) with a new child named after it, as the prefab holds.</summary>
        static T Wire<T>(T c) where T : Component
        {
            for (Type t = c.GetType(); t.Assembly == c.GetType().Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null) continue;
                    if (ft == typeof(List<Texture>)) f.SetValue(c, Enumerable.Range(0, 6).Select(i => (Texture)new Texture2D(4, 4)).ToList());
                    else if (ft == typeof(Texture)) f.SetValue(c, new Texture2D(4, 4));
                    else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(GameObject).Assembly)
                    {
                        GameObject go = Obj(f.Name, c.transform, default, ft == typeof(RectTransform) || typeof(Graphic).IsAssignableFrom(ft));
                        object v = ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform
                            : (object)go.AddComponent(ft == typeof(Collider) ? typeof(BoxCollider) : ft == typeof(Renderer) ? typeof(MeshRenderer) : ft);
                        if (v is Renderer r) r.sharedMaterial = new Material(Shader.Find("Standard"));
                        f.SetValue(c, v);
                    }
                }
            return c;
        }

        static MeshRenderer Mesh(Transform parent)
        {
            var r = Obj("Mesh", parent).AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Standard"));
            return r;
        }

        static Collider Grip(Transform parent)
        {
            var c = Obj("Grip", parent).AddComponent<BoxCollider>();
            c.transform.localScale = Vector3.one * 0.1f;
            return c;
        }

        static T Prefab<T>(string path) where T : Component { return ResourceStore.NewPrefab(path).AddComponent<T>(); }

        static Animation Clips(Component on, float length, params string[] names)
        {
            Animation a = on.GetComponent<Animation>() ?? on.gameObject.AddComponent<Animation>();
            foreach (string n in names) a.AddClip(new AnimationClip { name = n, length = length }, n);
            return a;
        }

        static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }

        static void Set(object o, string field, object v) { Player.SetField(o, field, v); }

        static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }

        static GameGlobalData Global { get { return TallenorRoot.GetInstance<GameGlobalData>(); } }

        /// <summary>Camera marks looking down at the step from above and behind.</summary>
        static void Look(Component c, params string[] marks)
        {
            foreach (string m in marks)
            {
                Get<Transform>(c, m).localPosition = new Vector3(0, 0.5f, 0.5f);
                Get<Transform>(c, m).localEulerAngles = new Vector3(45, 180, 0);
            }
        }

        /// <summary>Drag-and-pour marks: cameras a unit back, the container in from the left, the tag right and low.</summary>
        static void Place(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Transform) && f.GetValue(c) != null))
                ((Transform)f.GetValue(c)).localPosition = f.Name.StartsWith("m_Camera") ? new Vector3(0, 0, -1) : f.Name.Contains("Init") ? new Vector3(-0.3f, 0, 0)
                    : f.Name.Contains("Tag") ? new Vector3(0.1f, -0.05f, 0) : new Vector3(-0.2f, 0, 0);
        }

        /// <summary>The kitchen: main scene, hint and bar prefabs, the bowl, the stove and oven switches.</summary>
        public StepsOneTests()
        {
            GameWorld.BootMain();
            Wire(Prefab<CakeGuide>("cake_guide"));
            Wire(Prefab<CakeStirrerProcess>("cake_stirrer_bar")).gameObject.AddComponent<RectTransform>();
            Wire(Prefab<GameCakeColorTextureControl>("CakeTextureControl"));
            Clips(Wire(Prefab<GameCakePlantControl>("cakescene_plant")).m_BowCollider, 1f, "loop", "end");
            var scene = new GameObject("Bakery").AddComponent<GameBakerySceneControl>();
            scene.m_StoveSwitch = Switch<GameSwitchControl>(null).transform;
            scene.m_OvenSwitch = Switch<GameSwitchControl>(null).transform;
            TallenorRoot.GetInstance<CakeStepFinishedSingal>().AddListener(done.Add);
        }

        /// <summary>No game message threw.</summary>
        public void Dispose() { Assert.Empty(Player.Errors.Select(e => e.Message)); }

        static T Switch<T>(Transform parent) where T : Component
        {
            var s = Wire(Obj("Switch", parent).AddComponent<T>());
            Clips(s, 0.2f, "on", "off");
            if (s is GameSwitchControl) Set(s, "m_Switch", s.GetComponent<Animation>());
            return s;
        }

        /// <summary>A step control plays these steps of the current recipe.</summary>
        void Play(params CakeStep[] steps)
        {
            Global.GetRecipeItemData(Global.m_CurRecipeItemID).m_CakeSteps = new[] { CakeStep.None }.Concat(steps).ToList();
            sc = new GameObject("StepControl").AddComponent<GameCakeStepControl>();
            sc.Init();
            Player.Step(2);
        }

        static Vector2 Screen(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

        /// <summary>Presses at from, moves by each offset a frame, then releases unless hold.</summary>
        static void Drag(Vector2 from, IEnumerable<Vector2> moves, bool hold = false)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            foreach (Vector2 m in moves) { from += m; InputState.MoveMouse(from); Player.Step(1); }
            if (!hold) Release();
        }

        /// <summary>A drag by the offset in n even moves after a start of 6 pixels.</summary>
        static void Flick(Vector2 from, Vector2 by, int n = 5)
        {
            Vector2 first = by.normalized * 6;
            Drag(from, new[] { first }.Concat(Repeat(n, (by - first) / n)));
        }

        static IEnumerable<Vector2> Repeat(int n, params Vector2[] cycle) { return Enumerable.Range(0, n).Select(i => cycle.Length == 0 ? Vector2.zero : cycle[i % cycle.Length]); }

        static void Release() { InputState.ReleaseMouse(); Player.Step(1); }

        static void TapGuide()
        {
            Assert.True(GameGenericSceneBase.Guide.Touch.activeInHierarchy);
            Pointer.Click(GameGenericSceneBase.Guide.Touch, Vector2.zero);
        }

        [Fact]
        public void StepChain_PlaysTheRecipeStepByStep_SaltShaken_EndsInTheDecoration()
        {
            Clips(Obj("Shaker", Prefab<GameCakeSaltControl>("cake_salt").transform).transform, 1f, "play", "in", "out");
            Play(CakeStep.Bowl_Create, CakeStep.Salt, CakeStep.CakeDesign);
            // The bakery scene's manager, not started: the chain hands the finished production to it
            // (the visit itself is BakeryVisitTests').
            var sceneObject = new GameObject("Scene");
            sceneObject.SetActive(false);
            var bakery = Wire(sceneObject.AddComponent<GameBakeryCommonSceneManage>());
            Set(bakery, "cakeStepControl", sc);
            Set(sc, "bakeryCommonSceneManage", bakery);
            Assert.Equal(GameBakeryCommonData.ProductionCameraInitPos_A, Camera.main.transform.position);
            Assert.Equal(new[] { CakeStep.Bowl_Create }, done);
            Assert.Equal(CakeStep.Salt, sc.m_CurStep);
            Player.StepSeconds(2f);

            Drag(new Vector2(500, 400), Repeat(33, new Vector2(30, 0), new Vector2(-30, 0)));
            Player.StepSeconds(2f);
            Assert.Null(Live<GameCakeSaltControl>());
            Assert.Equal(new[] { CakeStep.Bowl_Create, CakeStep.Salt }, done);
            Assert.Equal(CakeStep.CakeDesign, sc.m_CurStep);
        }

        [Fact]
        public void Eggs_FlickedCrackedAndPoured_TwoForThisRecipe()
        {
            var prefab = Wire(Prefab<GameCakeEggControl>("CakeEggControl"));
            prefab.transform.position = new Vector3(-0.86f, 0.55f, -1.7f);
            Set(prefab, "m_EggList", Enumerable.Range(0, 3).Select(i =>
            {
                var egg = Obj("Egg" + i, Get<Transform>(prefab, "m_EggRoot")).AddComponent<GameCakeEggItem>();
                Set(egg, "m_Collider", Grip(egg.transform));
                Clips(Wire(egg), 0.3f, "hit_03", "pour");
                return egg;
            }).ToList());
            Play(CakeStep.Egg);
            Player.StepSeconds(2.6f);

            foreach (GameCakeEggItem egg in Get<List<GameCakeEggItem>>(Live<GameCakeEggControl>(), "m_EggList"))
            {
                Flick(Screen(egg.Collider.transform), new Vector2(306, 0), 2);
                Player.StepSeconds(1f);
                Assert.Equal(3, egg.m_Index);
                TapGuide();
                Player.StepSeconds(1.6f);
                Assert.False(egg.Collider.activeSelf);
            }
            Assert.Equal(new[] { CakeStep.Egg }, done);
            Assert.True(Get<GameObject>(Live<GameCakeEggControl>(), "m_Plate") == null);
        }

        [Fact]
        public void DragPour_ShortDragGoesBack_PastTheTagPoursSugar_ContainerStays()
        {
            var pour = Wire(Prefab<GameCakeDragPourControl>("sugar_pour"));
            Grip(Clips(Get<Animation>(pour, "m_DragAnimation"), 1f, "pour").transform);
            Place(pour);
            Play(CakeStep.Sugar_Pour);
            Player.StepSeconds(1.6f);
            Transform container = Get<Animation>(Live<GameCakeDragPourControl>(), "m_DragAnimation").transform;

            Flick(Screen(container), new Vector2(60, 0), 3);
            Player.StepSeconds(0.4f);
            Assert.Equal(-0.2f, container.position.x, 3);
            Flick(Screen(container), new Vector2(250, -75));
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.Sugar_Pour }, done);
            Assert.Equal(Vector3.zero, container.localPosition);
            Assert.False(container.GetComponentInChildren<Collider>(true).gameObject.activeSelf);
            Assert.NotNull(Live<GameCakeDragPourControl>());
        }

        [Fact]
        public void WeighSugar_HoldOnTheContainerPoursToForty_ReleaseTiltsBack()
        {
            var weigh = Prefab<GameCakeWeighSugar>("sugar_weigh");
            weigh.transform.position = new Vector3(-1.65f, 0.63f, -1.9f);
            var frames = Obj("Scale", weigh.transform).AddComponent<CCFrameAniamtion>();
            Clips(frames, 0.5f, "count");
            Set(weigh, "m_FrameAnimation", frames);
            Set(weigh, "m_Collider", Grip(weigh.transform));
            Wire(weigh);
            Play(CakeStep.Sugar_Weight);
            Player.StepSeconds(2.9f);
            var live = Live<GameCakeWeighSugar>();
            Vector2 on = Screen(Get<Collider>(live, "m_Collider"));
            Func<float> angle = () => Get<float>(live, "m_CurAngel");

            Drag(on + new Vector2(200, 0), Repeat(10), hold: true);
            Release();
            Assert.Equal(0f, angle());
            Drag(on, Repeat(10), hold: true);
            Release();
            Assert.InRange(angle(), -70f, -40f);
            Player.Step(10);
            Assert.Equal(0f, angle());

            Drag(on, Repeat(75), hold: true);
            Release();
            Assert.Equal("40", Get<Text>(live, "m_Text").text);
            Player.StepSeconds(1f);
            Assert.Equal(new[] { CakeStep.Sugar_Weight }, done);
            Player.StepSeconds(1f);
            Assert.True(live == null);
        }

        /// <summary>The flour: the sieve on its drag root, the batter surface and the clips.</summary>
        static void FlourPrefab()
        {
            var flour = Prefab<GameCakeFlourControl>("cake_flour");
            flour.transform.position = new Vector3(-0.95f, 0.7f, -1.8f);
            var sieve = Obj("Sieve", flour.transform).transform;
            Set(flour, "m_DragRoot", sieve);
            Set(flour, "m_DragCollider", Grip(sieve));
            Set(flour, "m_RotateRender", Mesh(Obj("Spin", flour.transform).transform));
            Wire(flour);
            Clips(Get<Animation>(flour, "m_Animation_Flour"), 1f, "flour_add", "flour_rotate", "flour_rotate_loop", "flour_end");
            Clips(Get<Animation>(flour, "m_Animation_Flour"), 1f / 3, "flour_norotate");
            Clips(Get<Animation>(flour, "m_Animation_Sieve"), 0.5f, "shake", "remove");
        }

        [Fact]
        public void Flour_SieveShakenOverTheBowl_FillsTheBar_AndTheSieveGoes()
        {
            FlourPrefab();
            Play(CakeStep.Flour_Shake);
            Player.StepSeconds(1.2f);
            var flour = Live<GameCakeFlourControl>();

            Drag(Screen(Get<Collider>(flour, "m_DragCollider")), new[] { new Vector2(5, 0) }.Concat(Repeat(151, new Vector2(-10, 0), new Vector2(10, 0))));
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.Flour_Shake }, done);
            Assert.True(Get<Animation>(flour, "m_Animation_Sieve") == null);
            Assert.NotNull(Live<GameCakeFlourControl>());
        }

        /// <summary>Mixing from the chain: the stirrer (machine on a mover, hand whisk) and the chooser, where the named mode is pressed.</summary>
        void Mix(string button)
        {
            FlourPrefab();
            var ui = Prefab<GameCakeStirrerUIControl>("cake_stirrer_ui");
            ui.gameObject.AddComponent<Canvas>();
            foreach (string b in new[] { "m_ButtonManual", "m_ButtonElectric" }) Set(ui, b, Obj(b, ui.transform, default, true).AddComponent<CCButton>());
            var stirrer = Prefab<GameCakeStirrerControl>("cake_stirrer");
            stirrer.transform.position = new Vector3(-0.95f, 0.7f, -1.8f);
            var machine = Wire(Obj("Machine", Obj("Mover", stirrer.transform).transform).AddComponent<GameCakeMachineryControl>());
            Clips(Get<Animation>(machine, "m_Animation"), 0.2f, "show", "end", "rotate", "rotate_loop");
            Set(machine, "m_SwitchControl", Switch<GameCakeSwitchControl>(machine.transform));
            var hand = Wire(Obj("Hand", stirrer.transform).AddComponent<GameCakeManuallyControl>());
            hand.gameObject.SetActive(false);
            Set(stirrer, "m_MachineryControl", machine);
            Set(stirrer, "m_ManuallyControl", hand);
            Look(Wire(stirrer), "m_Camera_Ele", "m_Camera_Manual");
            Play(CakeStep.Flour_Mix);
            Player.StepSeconds(1.1f);
            Pointer.Click(Get<CCButton>(Live<GameCakeStirrerUIControl>(), button).gameObject, Vector2.zero);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeStirrerUIControl>());
        }

        /// <summary>The batter shows its last mixing texture (the recipe is brown).</summary>
        static void AssertBatterMixed()
        {
            var flour = Live<GameCakeFlourControl>();
            Assert.Same(Get<List<Texture>>(flour, "m_BrownTextureList")[4], Get<MeshRenderer>(flour, "m_RotateRender").sharedMaterial.mainTexture);
        }

        [Fact]
        public void MixBatter_Electric_SwitchOn_MoveTheMixer_SwitchOff()
        {
            Mix("m_ButtonElectric");
            TapGuide();
            Player.StepSeconds(0.3f);
            Drag(new Vector2(500, 400), Repeat(110, new Vector2(10, 0)));
            Player.StepSeconds(0.5f);
            TapGuide();
            Player.StepSeconds(2.3f);
            Assert.Equal(new[] { CakeStep.Flour_Mix }, done);
            AssertBatterMixed();
        }

        /// <summary>Stirs round the centre on the screen, 12 degrees a frame.</summary>
        static void Stir(Vector2 center, int moves)
        {
            Func<int, Vector2> at = i => center + 120f * new Vector2(Mathf.Cos(i * 12f * Mathf.Deg2Rad), Mathf.Sin(i * 12f * Mathf.Deg2Rad));
            Drag(at(0), Enumerable.Range(1, moves).Select(i => at(i) - at(i - 1)));
        }

        [Fact]
        public void MixBatter_ByHand_StirringSpinsTheBatter_ItSlowsWhenLeft_TurnsFillTheBar()
        {
            Mix("m_ButtonManual");
            var flour = Live<GameCakeFlourControl>();
            var bar = Live<CakeStirrerProcess>();
            Vector2 center = Screen(Live<GameCakeManuallyControl>());

            Stir(center, 50);
            Assert.True(flour.MixInitFinished);
            Assert.True(flour.RotateSpeed > 400);
            Player.StepSeconds(2f);
            Assert.Equal(0f, flour.RotateSpeed);
            float filled = Get<float>(bar, "m_Persent");
            Assert.InRange(filled, 0.05f, 0.5f);
            Player.StepSeconds(1f);
            Assert.Equal(filled, Get<float>(bar, "m_Persent"));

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
            FlourPrefab();
            var heavy = Prefab<GameCakeStirrerHeavyControl>("cake_stirrer_heavy");
            Set(heavy, "m_Switch", Switch<GameCakeSwitchControl>(heavy.transform));
            Set(heavy, "m_StirrerAnimation", Clips(heavy, 0.2f, "open_up", "close_down", "rotate_start", "rotate_loop", "rotate_end"));
            Wire(heavy);
            Play(CakeStep.Mix_Heavy);
            Player.StepSeconds(1.2f);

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

        /// <summary>The tin with a one-pour and a three-pour bowl; the bowl is dragged past the tag 'pours' times.</summary>
        void PourBatter(int pours)
        {
            var pour = Prefab<GameCakePourControl>("cake_pour_round");
            Set(pour, "m_PlantAnimation", Clips(Obj("TinAnim", Obj("Tin", pour.transform).transform).transform, 0.3f, "fill", "init"));
            foreach (string b in new[] { "m_PourAnimation_01", "m_PourAnimation_02" })
            {
                var bowl = Obj(b, pour.transform);
                Set(pour, b, Clips(bowl.transform, 0.5f, "step_01", "step_02", "step_03"));
                Grip(bowl.transform);
                Mesh(bowl.transform).gameObject.AddComponent<GameUVAnimation>();
                bowl.SetActive(false);
            }
            Place(Wire(pour));
            Play(CakeStep.Flour_Pour);
            Player.StepSeconds(1.8f);
            var live = Live<GameCakePourControl>();
            var liveBowl = Get<Animation>(live, pours == 1 ? "m_PourAnimation_01" : "m_PourAnimation_02");
            Transform tin = Get<Animation>(live, "m_PlantAnimation").transform.parent;
            for (int i = 0; i < pours; i++)
            {
                Assert.Empty(done);
                Flick(Screen(liveBowl), new Vector2(250, -75));
                Player.StepSeconds(3.2f);
                if (i < pours - 1) Assert.Equal(i == 0 ? 0.8f : 0.6f, tin.localScale.x, 3);
            }
            Assert.Equal(new[] { CakeStep.Flour_Pour }, done);
            Assert.Same(sc.GetFlourTexture(5), Get<MeshRenderer>(live, "m_Render_01").material.mainTexture);
            Assert.Null(Live<GameCakePourControl>());
        }

        [Fact]
        public void PourBatter_OneLayerCake_OnePourIntoTheTin()
        {
            PourBatter(1);
        }

        [Fact]
        public void PourBatter_WeddingCakeHasTwoLayers_ThreePours_TinShrinks()
        {
            Global.m_CurRecipeItemID = RecipeItemID.ChocolateWeddingCake;
            PourBatter(3);
        }

        [Fact]
        public void PipingBag_CupDraggedPastTheTagPours_ThenGoes()
        {
            var cup = Prefab<CakeFlourcupPourControl>("cake_pour_flourcup");
            var bag = Clips(Obj("Cup", cup.transform).transform, 0.3f, "drag");
            Grip(bag.transform);
            Set(cup, "m_DragAnimation", bag);
            Clips(Get<Animation>(Wire(cup), "m_PlayAnimation"), 0.5f, "play");
            Place(cup);
            Play(CakeStep.Flour_Pour_PipingBag);
            Player.StepSeconds(1.6f);
            var live = Live<CakeFlourcupPourControl>();

            Flick(Screen(Get<Animation>(live, "m_DragAnimation")), new Vector2(250, -75));
            Player.StepSeconds(2.5f);
            Assert.Equal(new[] { CakeStep.Flour_Pour_PipingBag }, done);
            Assert.Same(sc.GetFlourTexture(5), Get<MeshRenderer>(live, "m_FlourRender").material.mainTexture);
            Player.StepSeconds(0.6f);
            Assert.Null(Live<CakeFlourcupPourControl>());
        }

        /// <summary>Rubs the fruit or cheese to and fro between the edges 'moves' times; then the step ends.</summary>
        void Rub<T>(T prefab, CakeStep step, int moves) where T : CCDragGameView
        {
            Wire(prefab).transform.position = new Vector3(-1.65f, 0.55f, -1.95f);
            Get<Transform>(prefab, "m_EdgeLeft").localPosition = new Vector3(0.1f, 0, 0);
            Get<Transform>(prefab, "m_EdgeRight").localPosition = new Vector3(-0.1f, 0, 0);
            Play(step);
            Player.StepSeconds(1.6f);
            var live = Live<T>();
            Vector2 mid = (Screen(Get<Transform>(live, "m_EdgeLeft")) + Screen(Get<Transform>(live, "m_EdgeRight"))) / 2;
            Drag(mid, new[] { new Vector2(6, 0) }.Concat(Repeat(moves, new Vector2(-40, 0), new Vector2(40, 0))));
            Player.StepSeconds(2.5f);
            Assert.Equal(new[] { step }, done);
            Player.StepSeconds(1f);
            Assert.Null(Live<T>());
        }

        [Fact]
        public void ZestLemon_RubbedAcross200Times_ThenPutAway()
        {
            var lemon = Prefab<GameCakeLemonControl>("lemon_zest");
            Set(lemon, "mLemonAni", Clips(lemon, 1f, "zest"));
            Rub(lemon, CakeStep.Lemon_Zest, 205);
        }

        [Fact]
        public void GrateCheese_OneFrameEachMove_UntilTheClipEnds()
        {
            var cheese = Prefab<GameGrateCheeseControl>("cake_cheese_grate");
            var frames = Obj("Grater", cheese.transform).AddComponent<CCFrameAniamtion>();
            Clips(frames, 1f, "grate");
            Set(cheese, "m_GrateAnimation", frames);
            Rub(cheese, CakeStep.Cheese_Grate, 30);
        }

        [Fact]
        public void MeltButter_StoveOn_StirUntilMelted_StoveOff_Poured()
        {
            var melt = Prefab<GameCakeButterMelt>("butter_melt");
            var pan = Wire(Obj("Pan", melt.transform).AddComponent<GameCakeMeltPanControl>());
            Clips(pan, 1.2f, "pour", "ready");
            Set(pan, "m_UVAni", Mesh(pan.transform).gameObject.AddComponent<GameUVAnimation>());
            Set(melt, "m_Pan", pan);
            Set(melt, "m_FirstCakeMelts", Enumerable.Range(0, 2).Select(i =>
            {
                var item = Obj("Butter" + i, melt.transform, new Vector3(0.02f * i, 0, 0)).AddComponent<GameCakeMeltItem>();
                Clips(item, 0.5f, "start", "loop");
                Grip(item.transform);
                Mesh(item.transform);
                return item;
            }).ToArray());
            Obj("Butter", Get<Animation>(Wire(melt), "m_MoveAnimation").transform).AddComponent<SkinnedMeshRenderer>();
            Look(melt, "m_CameraInit", "m_CameraPour", "m_CameraSwitch");
            Play(CakeStep.Butter_Melt);
            Player.StepSeconds(1.6f);
            TapGuide();
            Player.StepSeconds(2.8f);

            Drag(new Vector2(500, 400), Repeat(20, new Vector2(6, 0)));
            Assert.Empty(Get<List<GameCakeMeltItem>>(Live<GameCakeButterMelt>(), "m_List"));
            Player.StepSeconds(4.1f);
            TapGuide();
            Assert.True(Player.StepUntil(() => done.Any(), 120));
            Assert.Equal(new[] { CakeStep.Butter_Melt }, done);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeButterMelt>());
        }

        static void Swipe(float dy) { Flick(new Vector2(500, 400), new Vector2(0, dy), 2); }

        /// <summary>The oven's round from the chain, with the scene's oven and a pan of one item; atBaked runs once baked.</summary>
        void Bake(string pan, bool cookie, Action<GameCakeOvenControl> atBaked)
        {
            var go = new GameObject("Oven");
            go.SetActive(false);
            var oven = Wire(go.AddComponent<GameCakeOvenControl>());
            Clips(Get<Animation>(oven, "m_Animaiton_Oven"), 0.3f, "open", "close", "end");
            Clips(Get<Animation>(oven, "m_Animaiton_Oven"), 3.5f, "baking");
            go.SetActive(true);
            var tray = Wire(Prefab<GameCakeBakingControl>(pan));
            Clips(tray, 0.3f, "ready", "oven_in", "out");
            if (cookie) Wire(Obj("Cookie", tray.transform).AddComponent<GameCookieBakingItem>());
            else Wire(Obj("Batter", tray.transform).AddComponent<GameCakeBakingItem>());
            Play(CakeStep.Baking);
            Player.StepSeconds(1.1f);
            foreach (var (dy, wait) in new[] { (-60f, 0.8f), (60f, 0.5f), (60f, 1.3f) }) { Swipe(dy); Player.StepSeconds(wait); }
            TapGuide();
            Player.StepSeconds(9.2f);
            atBaked(oven);
            foreach (var (dy, wait) in new[] { (-60f, 0.5f), (-60f, 3.5f) }) { Swipe(dy); Player.StepSeconds(wait); }
            Assert.Equal(new[] { CakeStep.Baking }, done);
            Assert.Null(Live<GameCakeBakingControl>());
        }

        [Fact]
        public void Bake_OpenPanInClose_SwitchOn_Baked_OpenPanOut()
        {
            Bake("cake_baking_round_01", false, oven =>
            {
                var batter = Get<Renderer>(Live<GameCakeBakingItem>(), "m_Render");
                Assert.Equal("00:00", Get<Text>(oven, "m_TimeText").text);
                Assert.Equal(1f, batter.transform.localScale.y);
                Assert.Same(sc.TextureControl.GetBakingTexture(), batter.material.mainTexture);
            });
        }

        [Fact]
        public void Bake_Cookies_TheirBakedLookFadesIn()
        {
            Global.m_CurRecipeItemID = RecipeItemID.ClassicCookie;
            Bake("cake_baking_cookie_01", true, oven => Assert.Equal(1f, Get<Renderer>(Live<GameCookieBakingItem>(), "m_BakeRenderer").material.color.a));
        }

        [Fact]
        public void StirrerSelect_ModelDraggedOntoTheBowl_ReportsTheMixer_PanelSlidesOut()
        {
            var select = Wire(Prefab<CakeStirrerSelectControl>("stirrer/cake_stirrer_select"));
            select.gameObject.AddComponent<Canvas>();
            foreach (var (f, type) in new[] { ("m_ManualButton", CakeMakeType.Manual), ("m_MechineryButton", CakeMakeType.Electric) })
            {
                var button = Obj(f, Get<GameObject>(select, "m_RightUI").transform, default, true).AddComponent<CakeStirrerDragButton>();
                button.gameObject.AddComponent<Image>();
                Set(button, "m_Type", type);
                Set(select, f, button);
            }
            var bowl = Obj("Bowl", null, new Vector3(-0.95f, 0.2f, -0.689f)).transform;
            GameObject whisk = Obj("Whisk", bowl), mixer = Obj("Mixer", bowl);
            var live = CakeStirrerSelectControl.Create();
            live.SetMoveGameobject(whisk, mixer);
            var chosen = new List<CakeMakeType>();
            live.onFinished = chosen.Add;
            Player.StepSeconds(0.9f);
            Assert.False(Get<GameObject>(live, "m_Mask").activeSelf);

            Vector2 over = Camera.main.WorldToScreenPoint(bowl.position + new Vector3(0.04f, 0.29f, 0));
            Pointer.Down(Get<CakeStirrerDragButton>(live, "m_ManualButton").gameObject, over + new Vector2(0, -300));
            InputState.MoveMouse(over);
            Pointer.Drag(over);
            Pointer.Up(over);
            Assert.Equal(new[] { CakeMakeType.Manual }, chosen);
            Player.StepSeconds(0.4f);
            Assert.Equal(new Vector3(0, 0.236f, 0.03f), whisk.transform.localPosition);
            Assert.Null(Live<CakeStirrerSelectControl>());
            Assert.True(TallenorMainController.Instance.TouchEnable);
        }

        [Fact]
        public void LemonInto_DraggedOntoTheBowl_PlaysAndReportsLemonPut()
        {
            var lemon = Prefab<CakeLemonIntoControl>("lemon_pour");
            var fruit = Obj("Lemon", lemon.transform);
            Clips(fruit.transform, 0.5f, "into");
            Set(lemon, "m_ButterObj", fruit);
            Set(lemon, "m_DragCollider", Grip(fruit.transform));
            Set(lemon, "m_BowlCollider", Grip(lemon.transform));
            Wire(lemon);
            var live = CakeLemonIntoControl.Create(Obj("Kitchen", null, new Vector3(-1.02f, 0.5f, -1.95f)).transform);
            Player.StepSeconds(1.1f);

            Vector2 from = Screen(Get<Collider>(live, "m_DragCollider"));
            Flick(from, Screen(Get<Collider>(live, "m_BowlCollider")) - from);
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.Lemon_Put }, done);
            Assert.False(Get<Collider>(live, "m_BowlCollider").gameObject.activeSelf);
        }
    }
}
