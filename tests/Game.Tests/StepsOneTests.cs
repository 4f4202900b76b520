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
    /// <summary>Production steps I: each step started by the step chain the way the bakery starts it.</summary>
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

        /// <summary>Fills each unset serialized engine field (and texture list) with a new child named after it, as a prefab would hold.</summary>
        static T Wire<T>(T c) where T : Component
        {
            for (Type t = c.GetType(); t.Assembly == c.GetType().Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null) continue;
                    if (ft == typeof(List<Texture>)) f.SetValue(c, Enumerable.Range(0, 6).Select(i => (Texture)new Texture2D(4, 4) { name = f.Name + i }).ToList());
                    else if (ft == typeof(Texture)) f.SetValue(c, new Texture2D(4, 4) { name = f.Name });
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

        static MeshRenderer Mesh(string name, Transform parent)
        {
            var r = Obj(name, parent).AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Standard"));
            return r;
        }

        static T Prefab<T>(string path) where T : Component { return ResourceStore.NewPrefab(path).AddComponent<T>(); }

        static Animation Clips(Component on, float length, params string[] names)
        {
            Animation a = on.GetComponent<Animation>() ?? on.gameObject.AddComponent<Animation>();
            foreach (string n in names) a.AddClip(new AnimationClip { name = n, length = length }, n);
            return a;
        }

        static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }

        static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }

        static void Set(object o, string field, object v) { Player.SetField(o, field, v); }

        static GameGlobalData Global { get { return TallenorRoot.GetInstance<GameGlobalData>(); } }

        /// <summary>The kitchen: main scene, hint and bar prefabs, bowl, stove and oven switches.</summary>
        public StepsOneTests()
        {
            GameWorld.NewDataFolder();
            Scenes.Install();
            Scenes.BuildMain();
            Player.Step(2);
            Wire(Prefab<CakeGuide>("cake_guide"));
            Wire(Prefab<CakeStirrerProcess>("cake_stirrer_bar")).gameObject.AddComponent<RectTransform>();
            Wire(Prefab<GameCakeColorTextureControl>("CakeTextureControl"));
            var plant = Wire(Prefab<GameCakePlantControl>("cakescene_plant"));
            Clips(plant.m_BowCollider, 1f, "loop", "end");
            var scene = new GameObject("Bakery").AddComponent<GameBakerySceneControl>();
            scene.m_StoveSwitch = Switch("Stove");
            scene.m_OvenSwitch = Switch("OvenSwitch");
            TallenorRoot.GetInstance<CakeStepFinishedSingal>().AddListener(done.Add);
        }

        /// <summary>No game message threw.</summary>
        public void Dispose() { Assert.Empty(Player.Errors.Select(e => e.Message)); }

        /// <summary>A step control at 'at' plays the recipe's steps.</summary>
        void Play(Vector3 at, Action<GameCakeStepControl> wire, params CakeStep[] steps)
        {
            Global.GetRecipeItemData(Global.m_CurRecipeItemID).m_CakeSteps = new[] { CakeStep.None }.Concat(steps).ToList();
            var go = new GameObject("StepControl");
            go.SetActive(false);
            go.transform.position = at;
            sc = go.AddComponent<GameCakeStepControl>();
            wire?.Invoke(sc);
            go.SetActive(true);
            sc.Init();
            Player.Step(2);
        }

        static Transform Switch(string name)
        {
            var s = new GameObject(name).AddComponent<GameSwitchControl>();
            Set(s, "m_Switch", Clips(s, 0.2f, "on", "off"));
            return s.transform;
        }

        static Vector2 Screen(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }

        /// <summary>Presses at from, moves in steps (one a frame) by each offset, then releases unless hold.</summary>
        static void Drag(Vector2 from, IEnumerable<Vector2> moves, bool hold = false)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            foreach (Vector2 m in moves) { from += m; InputState.MoveMouse(from); Player.Step(1); }
            if (!hold) { InputState.ReleaseMouse(); Player.Step(1); }
        }

        static IEnumerable<Vector2> Repeat(int n, params Vector2[] cycle) { return Enumerable.Range(0, n).Select(i => cycle[i % cycle.Length]); }

        static void Release() { InputState.ReleaseMouse(); Player.Step(1); }

        static void TapGuide()
        {
            Assert.True(GameGenericSceneBase.Guide.Touch.activeInHierarchy);
            Pointer.Click(GameGenericSceneBase.Guide.Touch, Vector2.zero);
        }

        static GameCakeSaltControl SaltPrefab()
        {
            var salt = Prefab<GameCakeSaltControl>("cake_salt");
            Clips(Obj("Shaker", salt.transform).transform, 1f, "play", "in", "out");
            return salt;
        }

        [Fact]
        public void StepChain_PlaysTheRecipeStepByStep_SaltShaken_EndsInTheDecoration()
        {
            SaltPrefab();
            Play(Vector3.zero, s => Set(s, "bakeryCommonSceneManage", Wire(new GameObject("Scene").AddComponent<GameBakeryCommonSceneManage>())),
                CakeStep.Bowl_Create, CakeStep.Salt, CakeStep.CakeDesign);
            Set(Object.FindObjectOfType<GameBakeryCommonSceneManage>(), "cakeStepControl", sc);
            Assert.Equal(GameBakeryCommonData.ProductionCameraInitPos_A, Camera.main.transform.position);
            Assert.Equal(new[] { CakeStep.Bowl_Create }, done);
            Assert.Equal(CakeStep.Salt, sc.m_CurStep);
            Player.StepSeconds(2f);

            Drag(new Vector2(500, 400), Repeat(33, new Vector2(30, 0), new Vector2(-30, 0)));
            Player.StepSeconds(2f);
            Assert.Null(Object.FindObjectOfType<GameCakeSaltControl>());
            Assert.Equal(new[] { CakeStep.Bowl_Create, CakeStep.Salt }, done);
            Assert.Equal(CakeStep.CakeDesign, sc.m_CurStep);
            Assert.Null(Object.FindObjectOfType<GameCakePlantControl>());
        }

        [Fact]
        public void Eggs_FlickedCrackedAndPoured_TwoForThisRecipe()
        {
            var prefab = Prefab<GameCakeEggControl>("CakeEggControl");
            prefab.transform.position = new Vector3(-0.86f, 0.55f, -1.7f);
            Wire(prefab);
            var eggs = Enumerable.Range(0, 3).Select(i =>
            {
                var egg = Wire(Obj("Egg" + i, Get<Transform>(prefab, "m_EggRoot")).AddComponent<GameCakeEggItem>());
                Get<Collider>(egg, "m_Collider").transform.localScale = Vector3.one * 0.1f;
                Clips(egg, 0.3f, "hit_03", "pour");
                return egg;
            }).ToList();
            Set(prefab, "m_EggList", eggs);
            Play(Vector3.zero, null, CakeStep.Egg);
            Player.StepSeconds(2.6f);

            for (int i = 0; i < 2; i++)
            {
                var egg = Get<List<GameCakeEggItem>>(Live<GameCakeEggControl>(), "m_EggList")[i];
                Drag(Screen(egg.Collider.transform), new[] { new Vector2(6, 0), new Vector2(150, 0), new Vector2(150, 0) });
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
            Transform grip = Clips(Get<Animation>(pour, "m_DragAnimation"), 1f, "pour").transform;
            Obj("Grip", grip).AddComponent<BoxCollider>().transform.localScale = Vector3.one * 0.1f;
            foreach (var (f, x, y) in new[] { ("m_CameraInit", 0f, 0f), ("m_CameraPlay", 0f, 0f), ("m_DragInit", -0.3f, 0f), ("m_DragStart", -0.2f, 0f), ("m_DragTag", 0.1f, -0.05f) })
                Get<Transform>(pour, f).localPosition = new Vector3(x, y, f.StartsWith("m_Camera") ? -1f : 0f);
            Play(Vector3.zero, null, CakeStep.Sugar_Pour);
            Player.StepSeconds(1.6f);
            Transform container = Get<Animation>(Live<GameCakeDragPourControl>(), "m_DragAnimation").transform;

            Drag(Screen(container), Repeat(3, new Vector2(20, 0)));
            Player.StepSeconds(0.4f);
            Assert.Equal(-0.2f, container.position.x, 3);
            Drag(Screen(container), new[] { new Vector2(6, 0) }.Concat(Repeat(5, new Vector2(50, -15))));
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.Sugar_Pour }, done);
            Assert.Equal(Vector3.zero, container.localPosition);
            Assert.False(container.GetComponentInChildren<Collider>(true).gameObject.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<GameCakeDragPourControl>());
        }

        [Fact]
        public void WeighSugar_HoldOnTheContainerPoursToForty_ReleaseTiltsBack()
        {
            var weigh = Prefab<GameCakeWeighSugar>("sugar_weigh");
            var frames = Obj("Scale", weigh.transform).AddComponent<CCFrameAniamtion>();
            Clips(frames, 0.5f, "count");
            Set(weigh, "m_FrameAnimation", frames);
            Wire(weigh);
            Get<Collider>(weigh, "m_Collider").transform.localScale = Vector3.one * 0.1f;
            Play(new Vector3(-1.65f, 0.63f, -1.9f), null, CakeStep.Sugar_Weight);
            Player.StepSeconds(2.9f);
            var live = Live<GameCakeWeighSugar>();
            Vector2 on = Screen(Get<Collider>(live, "m_Collider").transform);

            Drag(on + new Vector2(200, 0), new Vector2[0], hold: true);
            Player.Step(10);
            Release();
            Assert.Equal(0f, Get<float>(live, "m_CurAngel"));
            Drag(on, new Vector2[0], hold: true);
            Player.Step(10);
            Release();
            Assert.InRange(Get<float>(live, "m_CurAngel"), -70f, -40f);
            Player.Step(10);
            Assert.Equal(0f, Get<float>(live, "m_CurAngel"));

            Drag(on, new Vector2[0], hold: true);
            Player.StepSeconds(2.5f);
            Release();
            Assert.Equal("40", Get<Text>(live, "m_Text").text);
            Player.StepSeconds(1f);
            Assert.Equal(new[] { CakeStep.Sugar_Weight }, done);
            Player.StepSeconds(1f);
            Assert.True(live == null);
        }

        /// <summary>The flour prefab: the sieve on a drag root, the batter surface and its clips.</summary>
        static GameCakeFlourControl FlourPrefab()
        {
            var flour = Prefab<GameCakeFlourControl>("cake_flour");
            flour.transform.position = new Vector3(-0.95f, 0.7f, -1.8f);
            var dragRoot = Obj("Sieve", flour.transform).transform;
            Set(flour, "m_DragRoot", dragRoot);
            Set(flour, "m_DragCollider", Obj("Mesh", dragRoot).AddComponent<BoxCollider>());
            dragRoot.GetChild(0).localScale = Vector3.one * 0.1f;
            Set(flour, "m_RotateRender", Mesh("Batter", Obj("Spin", flour.transform).transform));
            Wire(flour);
            Clips(Get<Animation>(flour, "m_Animation_Flour"), 1f, "flour_add", "flour_rotate", "flour_rotate_loop", "flour_end");
            Clips(Get<Animation>(flour, "m_Animation_Flour"), 1f / 3, "flour_norotate");
            Clips(Get<Animation>(flour, "m_Animation_Sieve"), 0.5f, "shake", "remove");
            return flour;
        }

        [Fact]
        public void Flour_SieveShakenOverTheBowl_FillsTheBar_AndTheSieveGoes()
        {
            FlourPrefab();
            Play(Vector3.zero, null, CakeStep.Flour_Shake);
            Player.StepSeconds(1.2f);
            var flour = Live<GameCakeFlourControl>();

            Drag(Screen(Get<Collider>(flour, "m_DragCollider").transform), new[] { new Vector2(5, 0) }.Concat(Repeat(151, new Vector2(-10, 0), new Vector2(10, 0))));
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.Flour_Shake }, done);
            Assert.True(Get<Animation>(flour, "m_Animation_Sieve") == null);
            Assert.NotNull(Live<GameCakeFlourControl>());
        }

        /// <summary>The mixing prefab (machine on a mover, hand whisk) and the mode chooser; the flour as the bowl holds it.</summary>
        static void StirrerPrefabs()
        {
            FlourPrefab();
            var ui = Prefab<GameCakeStirrerUIControl>("cake_stirrer_ui");
            ui.gameObject.AddComponent<Canvas>();
            foreach (string b in new[] { "m_ButtonManual", "m_ButtonElectric" }) Set(ui, b, Obj(b, ui.transform, default, true).AddComponent<CCButton>());
            var stirrer = Prefab<GameCakeStirrerControl>("cake_stirrer");
            stirrer.transform.position = new Vector3(-0.95f, 0.7f, -1.8f);
            var machine = Wire(Obj("Machine", Obj("Mover", stirrer.transform).transform).AddComponent<GameCakeMachineryControl>());
            Clips(Get<Animation>(machine, "m_Animation"), 0.2f, "show", "end", "rotate", "rotate_loop");
            var power = Wire(Obj("Power", machine.transform).AddComponent<GameCakeSwitchControl>());
            Clips(power, 0.2f, "on", "off");
            Set(machine, "m_SwitchControl", power);
            var hand = Wire(Obj("Hand", stirrer.transform).AddComponent<GameCakeManuallyControl>());
            hand.gameObject.SetActive(false);
            Set(stirrer, "m_MachineryControl", machine);
            Set(stirrer, "m_ManuallyControl", hand);
            Wire(stirrer);
            foreach (string c in new[] { "m_Camera_Ele", "m_Camera_Manual" })
            {
                Get<Transform>(stirrer, c).localPosition = new Vector3(0, 0.6f, 0.6f);
                Get<Transform>(stirrer, c).localEulerAngles = new Vector3(45, 180, 0);
            }
        }

        /// <summary>Mixing starts from the chain: the chooser comes up and the named mode is pressed.</summary>
        void Mix(string button)
        {
            StirrerPrefabs();
            Play(Vector3.zero, null, CakeStep.Flour_Mix);
            Player.StepSeconds(1.1f);
            Pointer.Click(Get<CCButton>(Live<GameCakeStirrerUIControl>(), button).gameObject, Vector2.zero);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeStirrerUIControl>());
        }

        void AssertMixed()
        {
            var flour = Live<GameCakeFlourControl>();
            Assert.Equal(new[] { CakeStep.Flour_Mix }, done);
            Assert.Same(Get<List<Texture>>(flour, "m_BrownTextureList")[4], Get<MeshRenderer>(flour, "m_RotateRender").sharedMaterial.mainTexture);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeStirrerControl>());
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
            AssertMixed();
        }

        /// <summary>Stirs round the centre on the screen, 12 degrees a frame.</summary>
        static void Stir(Vector2 center, int moves, bool hold = false)
        {
            Func<int, Vector2> at = i => center + 120f * new Vector2(Mathf.Cos(i * 12f * Mathf.Deg2Rad), Mathf.Sin(i * 12f * Mathf.Deg2Rad));
            Drag(at(0), Enumerable.Range(1, moves).Select(i => at(i) - at(i - 1)), hold);
        }

        [Fact]
        public void MixBatter_ByHand_StirringSpinsTheBatter_ItSlowsWhenLeft_TurnsFillTheBar()
        {
            Mix("m_ButtonManual");
            var hand = Live<GameCakeManuallyControl>();
            var flour = Live<GameCakeFlourControl>();
            var bar = Live<CakeStirrerProcess>();
            Vector2 center = Screen(hand.transform);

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
            AssertMixed();
        }

        [Fact]
        public void HeavyMix_BowlDraggedUnder_SwitchOnUntilMixed_SwitchOff_BowlGoes()
        {
            FlourPrefab();
            var heavy = Prefab<GameCakeStirrerHeavyControl>("cake_stirrer_heavy");
            var power = Wire(Obj("Switch", heavy.transform).AddComponent<GameCakeSwitchControl>());
            Clips(power, 0.2f, "on", "off");
            Set(heavy, "m_Switch", power);
            Set(heavy, "m_StirrerAnimation", Clips(heavy, 0.2f, "open_up", "close_down", "rotate_start", "rotate_loop", "rotate_end"));
            Wire(heavy);
            Play(Vector3.zero, null, CakeStep.Mix_Heavy);
            Player.StepSeconds(1.2f);

            Drag(new Vector2(300, 300), new[] { new Vector2(6, 0), new Vector2(60, 0), new Vector2(60, 0) });
            Player.StepSeconds(0.8f);
            TapGuide();
            Player.StepSeconds(4.6f);
            TapGuide();
            Player.StepSeconds(1.4f);
            Assert.Equal(new[] { CakeStep.Mix_Heavy }, done);
            var flour = Live<GameCakeFlourControl>();
            Assert.Same(Get<List<Texture>>(flour, "m_BrownTextureList")[4], Get<MeshRenderer>(flour, "m_RotateRender").sharedMaterial.mainTexture);
            Player.StepSeconds(0.6f);
            Assert.Null(Live<GameCakePlantControl>());
            Assert.Null(Live<GameCakeStirrerHeavyControl>());
        }

        /// <summary>The tin prefab with a one-pour and a three-pour bowl; drags the bowl past the tag 'pours' times.</summary>
        void PourBatter(int pours)
        {
            var pour = Prefab<GameCakePourControl>("cake_pour_round");
            Set(pour, "m_PlantAnimation", Clips(Obj("TinAnim", Obj("Tin", pour.transform).transform).transform, 0.3f, "fill", "init"));
            foreach (string b in new[] { "m_PourAnimation_01", "m_PourAnimation_02" })
            {
                var bowl = Obj(b, pour.transform);
                Set(pour, b, Clips(bowl.transform, 0.5f, "step_01", "step_02", "step_03"));
                Obj("Grip", bowl.transform).AddComponent<BoxCollider>().transform.localScale = Vector3.one * 0.1f;
                Mesh("Flow", bowl.transform).gameObject.AddComponent<GameUVAnimation>();
                bowl.SetActive(false);
            }
            Wire(pour);
            foreach (var (f, x, y) in new[] { ("m_CameraTrans", 0f, 0f), ("m_CameraPlayTrans", 0f, 0f), ("m_BowlInitTrans", -0.3f, 0f), ("m_BowTrans", -0.2f, 0f), ("m_DragTag", 0.1f, -0.05f) })
                Get<Transform>(pour, f).localPosition = new Vector3(x, y, f.StartsWith("m_Camera") ? -1f : 0f);
            Play(Vector3.zero, null, CakeStep.Flour_Pour);
            Player.StepSeconds(1.8f);
            var live = Live<GameCakePourControl>();
            var liveBowl = Get<Animation>(live, pours == 1 ? "m_PourAnimation_01" : "m_PourAnimation_02").transform;
            Transform tin = Get<Animation>(live, "m_PlantAnimation").transform.parent;
            for (int i = 0; i < pours; i++)
            {
                Assert.Empty(done);
                Drag(Screen(liveBowl), new[] { new Vector2(6, 0) }.Concat(Repeat(5, new Vector2(50, -15))));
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
            Obj("Grip", Clips(Obj("Cup", cup.transform).transform, 0.3f, "drag").transform).AddComponent<BoxCollider>().transform.localScale = Vector3.one * 0.1f;
            Set(cup, "m_DragAnimation", cup.transform.GetChild(0).GetComponent<Animation>());
            Wire(cup);
            Clips(Get<Animation>(cup, "m_PlayAnimation"), 0.5f, "play");
            foreach (var (f, x, y) in new[] { ("m_CameraInit", 0f, 0f), ("m_CameraPlay", 0f, 0f), ("m_DragInit", -0.3f, 0f), ("m_DragStart", -0.2f, 0f), ("m_DragTag", 0.1f, -0.05f) })
                Get<Transform>(cup, f).localPosition = new Vector3(x, y, f.StartsWith("m_Camera") ? -1f : 0f);
            Play(Vector3.zero, null, CakeStep.Flour_Pour_PipingBag);
            Player.StepSeconds(1.6f);
            var live = Live<CakeFlourcupPourControl>();

            Drag(Screen(Get<Animation>(live, "m_DragAnimation").transform), new[] { new Vector2(6, 0) }.Concat(Repeat(5, new Vector2(50, -15))));
            Player.StepSeconds(2.5f);
            Assert.Equal(new[] { CakeStep.Flour_Pour_PipingBag }, done);
            Assert.Same(sc.GetFlourTexture(5), Get<MeshRenderer>(live, "m_FlourRender").material.mainTexture);
            Player.StepSeconds(0.6f);
            Assert.Null(Live<CakeFlourcupPourControl>());
        }

        /// <summary>Rubs the fruit or cheese to and fro between the edges 'moves' times, then the step ends.</summary>
        void Rub<T>(T prefab, CakeStep step, int moves) where T : CCDragGameView
        {
            Wire(prefab);
            Get<Transform>(prefab, "m_EdgeLeft").localPosition = new Vector3(0.1f, 0, 0);
            Get<Transform>(prefab, "m_EdgeRight").localPosition = new Vector3(-0.1f, 0, 0);
            prefab.transform.position = new Vector3(-1.65f, 0.55f, -1.95f);
            Play(Vector3.zero, null, step);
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
            Set(pan, "m_UVAni", Mesh("Flow", pan.transform).gameObject.AddComponent<GameUVAnimation>());
            Set(melt, "m_Pan", pan);
            var items = Enumerable.Range(0, 2).Select(i =>
            {
                var item = Obj("Butter" + i, melt.transform, new Vector3(0.02f * i, 0, 0)).AddComponent<GameCakeMeltItem>();
                Clips(item, 0.5f, "start", "loop");
                Obj("Touch", item.transform).AddComponent<BoxCollider>();
                Mesh("Mesh", item.transform);
                return item;
            }).ToArray();
            Set(melt, "m_FirstCakeMelts", items);
            Wire(melt);
            Obj("Butter", Get<Animation>(melt, "m_MoveAnimation").transform).AddComponent<SkinnedMeshRenderer>();
            foreach (string c in new[] { "m_CameraInit", "m_CameraPour", "m_CameraSwitch" })
            {
                Get<Transform>(melt, c).localPosition = new Vector3(0, 0.5f, 0.5f);
                Get<Transform>(melt, c).localEulerAngles = new Vector3(45, 180, 0);
            }
            Play(Vector3.zero, null, CakeStep.Butter_Melt);
            Player.StepSeconds(1.6f);
            TapGuide();
            Player.StepSeconds(2.8f);

            Drag(new Vector2(500, 400), Repeat(20, new Vector2(6, 0)));
            var live = Live<GameCakeButterMelt>();
            Assert.Empty(Get<List<GameCakeMeltItem>>(live, "m_List"));
            Player.StepSeconds(4.1f);
            TapGuide();
            Assert.True(Player.StepUntil(() => done.Any(), 120));
            Assert.Equal(new[] { CakeStep.Butter_Melt }, done);
            Player.StepSeconds(1f);
            Assert.Null(Live<GameCakeButterMelt>());
        }

        /// <summary>The scene's oven, and the pan prefab its shape and layer name, holding one batter or cookie item.</summary>
        static GameCakeOvenControl Oven(string pan, bool cookie)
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
            return oven;
        }

        static void Swipe(float dy) { Drag(new Vector2(500, 400), new[] { new Vector2(0, 6 * Mathf.Sign(dy)), new Vector2(0, dy), new Vector2(0, dy) }); }

        /// <summary>The oven's whole round through the chain; atBaked runs once baked, before the oven opens.</summary>
        void Bake(string pan, bool cookie, Action<GameCakeOvenControl> atBaked)
        {
            var oven = Oven(pan, cookie);
            Play(Vector3.zero, null, CakeStep.Baking);
            Player.StepSeconds(1.1f);
            Swipe(-30);
            Player.StepSeconds(0.8f);
            Swipe(30);
            Player.StepSeconds(0.5f);
            Swipe(30);
            Player.StepSeconds(1.3f);
            TapGuide();
            Player.StepSeconds(9.2f);
            atBaked(oven);
            Swipe(-30);
            Player.StepSeconds(0.5f);
            Swipe(-30);
            Player.StepSeconds(3.5f);
            Assert.Equal(new[] { CakeStep.Baking }, done);
            Assert.Null(Live<GameCakeBakingControl>());
        }

        [Fact]
        public void Bake_OpenPanInClose_SwitchOn_Baked_OpenPanOut()
        {
            Bake("cake_baking_round_1", false, oven =>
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
            Bake("cake_baking_cookie_1", true, oven => Assert.Equal(1f, Get<Renderer>(Live<GameCookieBakingItem>(), "m_BakeRenderer").material.color.a));
        }

        [Fact]
        public void StirrerSelect_ModelDraggedOntoTheBowl_ReportsTheMixer_PanelSlidesOut()
        {
            var select = Prefab<CakeStirrerSelectControl>("stirrer/cake_stirrer_select");
            select.gameObject.AddComponent<Canvas>();
            Wire(select);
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

            var manual = Get<CakeStirrerDragButton>(live, "m_ManualButton");
            Vector2 over = Camera.main.WorldToScreenPoint(bowl.position + new Vector3(0.04f, 0.29f, 0));
            Pointer.Down(manual.gameObject, over + new Vector2(0, -300));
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
            Set(lemon, "m_DragCollider", Obj("Grip", fruit.transform).AddComponent<BoxCollider>());
            Wire(lemon);
            foreach (string c in new[] { "m_DragCollider", "m_BowlCollider" }) Get<Collider>(lemon, c).transform.localScale = Vector3.one * 0.1f;
            var live = CakeLemonIntoControl.Create(Obj("Kitchen", null, new Vector3(-1.02f, 0.5f, -1.95f)).transform);
            Player.StepSeconds(1.1f);

            Vector2 from = Screen(Get<Collider>(live, "m_DragCollider").transform), to = Screen(Get<Collider>(live, "m_BowlCollider").transform);
            Drag(from, new[] { new Vector2(6, 0) }.Concat(Repeat(5, (to - from - new Vector2(6, 0)) / 5)));
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.Lemon_Put }, done);
            Assert.False(Get<Collider>(live, "m_BowlCollider").gameObject.activeSelf);
        }
    }
}
