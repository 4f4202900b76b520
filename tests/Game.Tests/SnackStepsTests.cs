using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>
    /// The drink, cupcake, doughnut and cookie steps, each from the Create that the step chain calls,
    /// with their prefabs built in code as the game's prefabs hold them.
    /// </summary>
    public class SnackStepsTests
    {
        readonly List<CakeStep> finished = new List<CakeStep>();

        void Boot(RecipeItemID recipe)
        {
            GameWorld.BootMain();
            TallenorRoot.GetInstance<GameGlobalData>().m_CurRecipeItemID = recipe;
            TallenorRoot.GetInstance<CakeStepFinishedSingal>().AddListener(finished.Add);
            GameObject guide = ResourceStore.NewPrefab("cake_guide");
            guide.AddComponent<RectTransform>();
            CakeGuide cakeGuide = guide.AddComponent<CakeGuide>();
            foreach (string field in new[] { "m_DragGuide", "m_RotateGuide", "m_LayRotateGuide", "m_ShakeGuide" })
                Set(cakeGuide, field, Child(guide, field).AddComponent<UnityEngine.UI.Image>());
        }

        static GameObject Child(GameObject parent, string name, Vector3 pos = default(Vector3), bool active = true)
        {
            var go = parent.GetComponent<RectTransform>() != null ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = pos;
            go.SetActive(active);
            return go;
        }

        static void Set(object target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2) Player.SetField(target, (string)fields[i], fields[i + 1]);
        }

        /// <summary>An Animation with the named clips and lengths; the first is the default.</summary>
        static Animation Clips(GameObject go, params object[] clips)
        {
            var anim = go.AddComponent<Animation>();
            for (int i = 0; i < clips.Length; i += 2)
                anim.AddClip(new AnimationClip { name = (string)clips[i], length = (float)clips[i + 1] }, (string)clips[i]);
            return anim;
        }

        static BoxCollider Box(GameObject go, float size)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = Vector3.one * size;
            return box;
        }

        static T Rend<T>(GameObject go) where T : Renderer
        {
            var renderer = go.AddComponent<T>();
            renderer.sharedMaterial = new Material((Shader)null);
            return renderer;
        }

        static Vector2 ScreenOf(Vector3 world)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(world);
            return new Vector2(s.x, s.y);
        }

        static string[] Names(Transform parent) { return parent.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray(); }

        /// <summary>A cup prefab whose filling clip runs half a second.</summary>
        static void CupPrefab(string path)
        {
            GameObject fill = Child(ResourceStore.NewPrefab(path), "Fill");
            Clips(fill, "fill", 0.5f);
            Set(fill.AddComponent<GameButterPourItem>(), "m_CompleteEffect", fill.AddComponent<ParticleSystem>());
        }

        /// <summary>A side panel with one drag button, as the cup and mould panels are.</summary>
        static void Panel<TControl, TButton>(string path, int index) where TControl : Component where TButton : Component
        {
            GameObject ui = ResourceStore.NewPrefab(path);
            ui.AddComponent<RectTransform>();
            ui.AddComponent<Canvas>();
            GameObject right = Child(ui, "RightUI");
            GameObject first = Child(right, "Button", new Vector3(500f, 250f, 10f));
            Set(first.AddComponent<TButton>(), "m_Icon", Child(first, "Icon"), "m_Index", index);
            Set(ui.AddComponent<TControl>(), "m_RightUI", right, "mFirstButton", first);
        }

        /// <summary>Pulls the panel's button out, drops it where the scene point is seen, waits for it to be back.</summary>
        static void DragOnto(Vector3 world, float settle = 0f)
        {
            GameObject button = Object.FindObjectsOfType<TallenorScrollDragButton>().First().gameObject;
            Vector2 target = ScreenOf(world);
            Vector3 home = button.transform.localPosition;
            Pointer.Down(button, new Vector2(900, 100));
            Pointer.Drag(new Vector2(900, 160));
            InputState.MoveMouse(target);
            Pointer.Drag(target);
            Pointer.Up(target);
            Assert.True(Player.StepUntil(() => button == null || (TallenorMainController.Instance.TouchEnable && button.transform.localPosition == home)));
            Player.StepSeconds(settle);
        }

        /// <summary>A finger drag in the scene through the screen points, one a frame.</summary>
        static void Swipe(params Vector2[] path)
        {
            InputState.MoveMouse(path[0]);
            InputState.PressMouse();
            Player.Step(1);
            foreach (Vector2 p in path.Skip(1)) { InputState.MoveMouse(p); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(2);
        }

        static Vector2[] Line(Vector2 from, Vector2 to, int steps)
        {
            return Enumerable.Range(0, steps + 1).Select(i => Vector2.Lerp(from, to, (float)i / steps)).ToArray();
        }

        /// <summary>Drags the scene object from where it is seen to the screen point.</summary>
        static void DragObject(Transform obj, Vector2 to)
        {
            Vector2 from = ScreenOf(obj.position);
            Swipe(new[] { from }.Concat(Line(from + new Vector2(0f, 6f), to, 5)).ToArray());
        }

        static void Hold(Vector3 world, float seconds)
        {
            InputState.MoveMouse(ScreenOf(world));
            InputState.PressMouse();
            Player.StepSeconds(seconds);
            InputState.ReleaseMouse();
            Player.Step(2);
        }

        /// <summary>The camera's place for a step, looking down at the work spot at the origin.</summary>
        static Transform CameraSpot(GameObject root, float height)
        {
            GameObject cam = Child(root, "Camera", new Vector3(0f, height + 0.7f, -0.6f));
            cam.transform.eulerAngles = new Vector3(50f, 0f, 0f);
            return cam.transform;
        }

        static readonly Vector3[] CupSpots =
        {
            new Vector3(-0.30f, 0.55f, -1.95f), new Vector3(-0.22f, 0.55f, -1.90f),
            new Vector3(-0.30f, 0.55f, -1.85f), new Vector3(-0.38f, 0.55f, -1.90f),
        };

        static T[] Slots<T>(GameObject over) where T : Component
        {
            return CupSpots.Select((p, i) =>
            {
                GameObject slot = Child(over, "Slot" + i, p);
                Box(slot, 0.05f);
                T item = slot.AddComponent<T>();
                Set(item, "m_Index", i);
                return item;
            }).ToArray();
        }

        [Fact]
        public void Cupcake_FourCupsPlacedAndPipedWhileHeld_SavesTheCupsAndFinishesFillTheCups()
        {
            Boot(RecipeItemID.StrawberryVanillaCupCake);
            GameObject over = ResourceStore.NewPrefab("cupcake_over");
            var control = over.AddComponent<GameCupCakeOverControl>();
            control.m_CupCakePourItems = Slots<GameCupCakePourItem>(over);
            GameObject bag = Child(over, "Bag", active: false);
            var extrude = bag.AddComponent<GameCakeCupcakeBatterExtrudeItem>();
            Set(extrude, "m_AnimationBatter", Clips(bag, "cupcake_batter_extrude", 0.5f, "cupcake_batter_extrude0", 0.2f));
            Set(control, "m_BatterExtrude", extrude, "mBatterExtrudeCollider", Box(bag, 0.03f), "guideTrans", bag.transform);
            Panel<GameCupCakeItemUIControl, GameCupCakePourItemButton>("CupCakePourItem_UI", 3);
            CupPrefab("CupCake_PourItem_003");

            GameCupCakeOverControl stage = GameCupCakeOverControl.Create();
            Player.StepSeconds(2.5f);
            foreach (Vector3 spot in CupSpots) DragOnto(spot);
            Assert.Equal(new[] { 3, 3, 3, 3 }, TallenorRoot.GetInstance<GameBakeryCommonData>().m_CupCakeSelectIndex);
            Assert.All(stage.m_CupCakePourItems, s => Assert.NotNull(s.GetComponentInChildren<GameButterPourItem>()));

            Transform piping = stage.transform.Find("Bag");
            for (int i = 0; i < 4; i++)
            {
                Player.StepSeconds(1.2f);
                Assert.Empty(finished);
                Hold(piping.position, 0.8f);
            }
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.FillTheCups }, finished);
            Player.StepSeconds(1.2f);
            Assert.True(stage == null);
            Assert.Empty(Player.Errors);
        }

        /// <summary>The step chain's control with the shared juice water, as the bakery scene holds it.</summary>
        static GameCakeJuiceWaterControl StepControlWithWater()
        {
            var sc = new GameObject("GameCakeStepControl");
            sc.SetActive(false);
            GameObject water = Child(sc, "Water", active: false);
            Clips(water, "rotate_start", 0.2f, "rotate_loop", 1f, "rotate_end", 0.2f, "manual", 0.5f);
            var control = sc.AddComponent<GameCakeStepControl>();
            control.waterControl = water.AddComponent<GameCakeJuiceWaterControl>();
            sc.SetActive(true);
            return control.waterControl;
        }

        /// <summary>The bakery starts the step chain (Init) on the recipe cut to this one step; the chain builds the step's control.</summary>
        static T StartStep<T>(CakeStep step) where T : Component
        {
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            global.GetRecipeItemData(global.m_CurRecipeItemID).m_CakeSteps = new List<CakeStep> { CakeStep.None, step };
            StepControlWithWater();
            Object.FindObjectOfType<GameCakeStepControl>().Init();
            Player.Step(1);
            return GameObject.Find("GameCakeStepControl").GetComponentInChildren<T>();
        }

        /// <summary>The progress bar, the apple bowl, the milk carton, the juicer and the glass stage.</summary>
        static GameObject JuicePrefabs(string juicerPath)
        {
            GameObject bar = ResourceStore.NewPrefab("cake_stirrer_bar");
            bar.AddComponent<RectTransform>();
            Set(bar.AddComponent<CakeStirrerProcess>(), "m_ProcessMask", Child(bar, "Mask").transform);
            GameObject bowl = ResourceStore.NewPrefab("cake_juice_apple");
            GameObject move = Child(bowl, "Move"), pour = Child(move, "Pour");
            Child(pour, "Apple").AddComponent<Rigidbody>();
            Set(bowl.AddComponent<GameCakeJuiceBowl>(), "m_MoveObj", move, "m_Bowl", Child(move, "Bowl"), "m_PourRoot", pour);
            GameObject milk = ResourceStore.NewPrefab("cake_juice_milk");
            Clips(milk, "pour", 1.5f);
            GameObject flow = Child(milk, "Flow");
            Rend<MeshRenderer>(flow);
            var uv = flow.AddComponent<GameUVAnimation>();
            Set(uv, "m_EndValue", 1f, "m_Time", 0.5f);
            Set(milk.AddComponent<GameCakeJuiceMilk>(), "m_Box", Child(milk, "Box"), "m_UVAni", uv);
            DrinkStagePrefab();

            GameObject root = ResourceStore.NewPrefab(juicerPath);
            GameObject switchObj = Child(root, "Switch", new Vector3(0f, 0.8f, -0.5f)), juicer = Child(root, "Juicer");
            Clips(switchObj, "on", 0.2f, "off", 0.2f);
            var switchControl = switchObj.AddComponent<GameCakeSwitchControl>();
            Set(switchControl, "m_MeshRender", Rend<MeshRenderer>(switchObj));
            Set(root.AddComponent<GameCakeJuiceControl>(), "m_Juicer", Clips(juicer, "open_01", 0.3f, "close", 0.3f, "rotate_start", 0.2f, "rotate_loop", 1f, "rotate_end", 0.2f),
                "m_RotateFruitRoot", Child(root, "Fruit"), "m_SwitchTrans", switchObj.transform, "m_SwitchControl", switchControl,
                "m_CompleteParticle", juicer.AddComponent<ParticleSystem>());
            return root;
        }

        static void DrinkStagePrefab()
        {
            GameObject over = ResourceStore.NewPrefab("drink_over");
            var control = over.AddComponent<GameDrinkOverControl>();
            control.m_DrinkPourItems = Slots<GameDrinkPourItem>(over);
            GameObject juicer = Child(over, "Juicer", active: false);
            var extrude = juicer.AddComponent<GameDrinkJuicerExtrudeItem>();
            object[] cups = new[] { "", "0", "1", "2" }.SelectMany(n => new object[] { "manual_juicer_cup" + n, 0.4f }).ToArray();
            object[] juices = new[] { "", "0", "1", "2" }.SelectMany(n => new object[] { "juice_into" + n, 0.4f }).ToArray();
            Set(extrude, "m_AnimationJuicesExtrude", Clips(Child(juicer, "Extrude"), cups), "m_AnimationJuices", Clips(Child(juicer, "Juice"), juices));
            Set(control, "m_BatterExtrude", extrude, "mBatterExtrudeCollider", Box(juicer, 0.03f), "guideTrans", juicer.transform,
                "m_JuiceMeshRenderer", Rend<SkinnedMeshRenderer>(over), "m_ButterRenderer", Rend<SkinnedMeshRenderer>(Child(over, "Butter")));
            Panel<GameDrinkItemUIControl, GameDrinkPourItemButton>("JuiceGlass_UI", 2);
            CupPrefab("cake@juice_cup_02");
        }

        [Fact]
        public void Juice_Electric_FruitAndMilkGoIn_TwoSwitchTapsBlend_ThenTheGlassesComeIn()
        {
            Boot(RecipeItemID.AppleYogurtSmoothie);
            GameCakeJuiceWaterControl water = StepControlWithWater();
            JuicePrefabs("cake_juice_electric");
            GameCakeJuiceControl juicer = GameCakeJuiceControl.CreateElectric();
            Transform fruit = juicer.transform.Find("Fruit");

            Player.StepSeconds(8f);
            Assert.Equal(new[] { "Pour", "cake_juice_milk" }, Names(fruit));
            Assert.False(water.gameObject.activeSelf);
            Pointer.Click(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(1f);
            Assert.True(water.gameObject.activeSelf);
            Assert.False(fruit.gameObject.activeSelf);
            Player.StepSeconds(4.5f);
            Assert.Null(Object.FindObjectOfType<GameDrinkOverControl>());
            Pointer.Click(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(4.5f);
            Assert.NotNull(Object.FindObjectOfType<GameDrinkOverControl>());
            Assert.True(juicer == null);
            Assert.False(water.gameObject.activeSelf);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Juice_Manual_ClockwiseCrankTurnsFillTheBar_AnticlockwiseDoNot()
        {
            Boot(RecipeItemID.AppleYogurtSmoothie);
            GameCakeJuiceWaterControl water = StepControlWithWater();
            GameObject crank = Child(JuicePrefabs("cake_juice_manual"), "Crank", new Vector3(0f, 0.8f, -0.5f));
            Set(crank.AddComponent<GameJuiceManaualControl>(), "m_RotateTrans", crank.transform);
            GameCakeJuiceControl juicer = GameCakeJuiceControl.CreateManual();
            Player.StepSeconds(8f);
            Vector2 centre = ScreenOf(juicer.transform.Find("Crank").position);

            Turn(centre, -1, 10);
            Assert.Equal(0f, water.GetPercent());
            Turn(centre, 1, 10);
            Assert.InRange(water.GetPercent(), 0.1f, 0.99f);
            Assert.True(water.gameObject.activeSelf);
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
            Swipe(Enumerable.Range(0, steps + 1).Select(i => Mathf.PI / 2f - direction * i * 0.3f)
                .Select(a => centre + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 80f).ToArray());
        }

        [Fact]
        public void Drink_FourGlassesPlacedAndPouredOnTap_SavesTheGlassesAndFinishesMixFruit()
        {
            Boot(RecipeItemID.AppleYogurtSmoothie);
            DrinkStagePrefab();
            GameDrinkOverControl stage = GameDrinkOverControl.Create();
            Player.StepSeconds(2f);
            foreach (Vector3 spot in CupSpots) DragOnto(spot);
            Assert.Equal(new[] { 2, 2, 2, 2 }, TallenorRoot.GetInstance<GameBakeryCommonData>().m_DrinkSelectIndex);
            Assert.StartsWith("juice_002_green", stage.transform.Find("Butter").GetComponent<Renderer>().sharedMaterial.name);

            Transform juicer = stage.transform.Find("Juicer");
            for (int i = 0; i < 4; i++)
            {
                Player.StepSeconds(1f);
                Assert.Empty(finished);
                Hold(juicer.position, 0.1f);
                Player.StepSeconds(0.5f);
            }
            Player.StepSeconds(1.2f);
            Assert.Equal(new[] { CakeStep.Mix_Fruit }, finished);
            Assert.True(stage == null);
            Assert.Null(Object.FindObjectOfType<GameDrinkItemUIControl>());
            Assert.Empty(Player.Errors);
        }

        static Vector3 Spot(int i) { return new Vector3(-0.15f + 0.06f * i, 0f, 0f); }

        /// <summary>The parts that the cookie and doughnut dough prefabs share; their fields by the names both use.</summary>
        static GameObject RollStage<T>(string path, out T control, out GameObject cut, out GameObject plate) where T : Component
        {
            GameObject prefab = ResourceStore.NewPrefab(path);
            control = prefab.AddComponent<T>();
            Transform cam = CameraSpot(prefab, 0f);
            GameObject bowl = Child(prefab, "Bowl", active: false);
            cut = Child(prefab, "Cut", active: false);
            plate = Child(prefab, "Plate", new Vector3(0.1f, 0f, 0.15f));
            Set(control, "m_CameraInitPos", cam, "m_CameraPlanPos", cam, "m_Bowl", bowl, "m_GuideTrans", cam, "m_EdgeLeft", cam, "m_EdgeRight", cam,
                "m_DoughCompleteParticle", bowl.AddComponent<ParticleSystem>(), "m_PlateObj", plate, "m_CompleteParticle", plate.AddComponent<ParticleSystem>());
            return prefab;
        }

        static readonly Vector2[] Rolling = Line(new Vector2(400, 300), new Vector2(600, 300), 20);

        [Fact]
        public void Cookies_RolledByDragging_SixCutWithTheMoulds_SavesTheMouldsAndFinishesFlattenTheCookies()
        {
            Boot(RecipeItemID.ClassicCookie);
            GameObject prefab = RollStage("flatten_the_cookie", out GameFlattenTheCokiesControl control, out GameObject cut, out GameObject plate);
            control.m_CookieTrans = Enumerable.Range(0, 6).Select(i =>
            {
                GameObject spot = Child(cut, "Spot" + i, Spot(i));
                Box(spot, 0.05f);
                spot.AddComponent<GameCookieDoughColliderTag>().m_Index = i;
                Child(spot, "Dough");
                return spot.transform;
            }).ToArray();
            Set(control, "m_CookieAnimation", Clips(Child(prefab, "Roll"), "in", 0.3f, "loop", 0.5f, "out", 0.3f), "m_CutCookieParentObj", cut,
                "m_CookiePlateTrans", Enumerable.Range(0, 6).Select(i => Child(plate, "Place" + i).transform).ToArray());
            Panel<GameCookieMouleControl, GameCookieMouleButton>("CookiesMould_UI", 1);
            foreach (string path in new[] { "cake@dough_cookie001_shear_01", "cake@dough_cookie001", "cake@dough_cookie001_shear" }) ResourceStore.NewPrefab(path);

            control = StartStep<GameFlattenTheCokiesControl>(CakeStep.FlattenTheCookies);
            Player.StepSeconds(1.5f);
            Assert.True(control.transform.Find("Bowl").gameObject.activeSelf);
            Swipe(Rolling);
            Player.StepSeconds(2.5f);
            Assert.Null(control.transform.Find("Roll"));
            foreach (Transform spot in control.m_CookieTrans) DragOnto(spot.position, 1.5f);
            Player.StepUntil(() => finished.Count > 0);

            Assert.Equal(new[] { CakeStep.FlattenTheCookies }, finished);
            Assert.Equal(Enumerable.Repeat(1, 6), TallenorRoot.GetInstance<GameBakeryCommonData>().m_CookieSelectIndex);
            Assert.All(control.m_CookieTrans, t => Assert.Equal(new[] { "cake@dough_cookie001" }, Names(t)));
            Assert.All(control.transform.Find("Plate").Cast<Transform>(), t => Assert.Equal(1, t.childCount));
            Assert.Null(Object.FindObjectOfType<GameCookieMouleControl>());
            Player.StepSeconds(1.2f);
            Assert.True(control == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Doughnuts_RolledByDragging_FourRingsCutWithTheCutter_FinishFlattenTheDough()
        {
            Boot(RecipeItemID.ChocolateDonut);
            GameObject prefab = RollStage("flatten_the_dough", out GameFlattenTheDoughControl control, out GameObject cut, out GameObject plate);
            GameObject tools = Child(prefab, "Tools"), tool = Child(tools, "Cutter", new Vector3(0.15f, 0f, -0.1f)), roll = Child(prefab, "Roll");
            Clips(Child(tool, "Blade"), "up", 0.2f, "down", 0.2f);
            Transform[] pieces = Enumerable.Range(0, 4).Select(i =>
            {
                GameObject piece = Child(cut, "Piece" + i, Spot(i));
                Box(piece, 0.05f);
                var snack = piece.AddComponent<GameSnacksCollider>();
                Set(snack, "m_Index", i, "m_RecipeType", RecipeType.RecipeType_Donuts, "m_DoughRenderer", Rend<MeshRenderer>(piece));
                return piece.transform;
            }).ToArray();
            Set(control, "m_FlattenDoughRenderer", Rend<MeshRenderer>(roll), "m_DoughRenderer", Rend<MeshRenderer>(prefab.transform.Find("Bowl").gameObject),
                "m_SubDoughRenderer", pieces.Select(p => p.GetComponent<Renderer>()).ToArray(), "m_DoughnutAnimation", Clips(roll, "in", 0.3f, "loop", 0.5f, "out", 0.3f),
                "m_DragCollider", Box(tool, 0.06f), "m_LimitTran", Child(prefab, "Limit", Vector3.down).transform, "m_DoughTrans", pieces,
                "m_DoughShearTrans", Enumerable.Range(0, 4).Select(i => Child(plate, "Ring" + i, new Vector3(0.05f * i, 0f, 0f), false).transform).ToArray(),
                "m_DoughCurParentObj", cut, "m_PlanTools", tools, "m_DoughtToolParent", tool);

            control = StartStep<GameFlattenTheDoughControl>(CakeStep.FlattenTheDough);
            Player.StepSeconds(1.5f);
            Swipe(Rolling);
            Player.StepSeconds(2.5f);
            Assert.StartsWith("dough_chocolate", control.transform.Find("Cut/Piece0").GetComponent<Renderer>().sharedMaterial.name);
            Transform cutter = control.transform.Find("Tools/Cutter");
            for (int i = 0; i < 4; i++)
            {
                // Along the cutter's own row, then straight onto the piece, so no other piece is crossed.
                Vector2 from = ScreenOf(cutter.position), to = ScreenOf(control.transform.Find("Cut/Piece" + i).position), turn = new Vector2(to.x, from.y);
                Swipe(new[] { from }.Concat(Line(from + new Vector2(0f, 8f), turn, 4)).Concat(Line(turn, to, 4)).ToArray());
                Player.StepSeconds(3f);
            }
            Assert.Equal(new[] { CakeStep.FlattenTheDough }, finished);
            Assert.All(control.transform.Find("Cut").Cast<Transform>(), p => Assert.False(p.gameObject.activeSelf));
            Assert.All(control.transform.Find("Plate").Cast<Transform>(), r => Assert.True(r.gameObject.activeSelf));
            Player.StepSeconds(1f);
            Assert.True(control == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void FriedDoughnuts_StoveOn_FourRingsFriedThenPlated_StoveOff_FinishesFriedDough()
        {
            Boot(RecipeItemID.BananaDonut);
            GameObject stove = new GameObject("Stove");
            Set(stove.AddComponent<GameSwitchControl>(), "m_Switch", Clips(stove, "on", 0.2f, "off", 0.2f));
            new GameObject("BakeryScene").AddComponent<GameBakerySceneControl>().m_StoveSwitch = stove.transform;
            GameObject prefab = ResourceStore.NewPrefab("fried_donuts");
            var control = prefab.AddComponent<GameFriedDoughControl>();
            Transform cam = CameraSpot(prefab, 0.79f);
            GameObject oil = Child(prefab, "Oil", new Vector3(0.12f, 0.79f, 0f), false), plan = Child(prefab, "Plan", new Vector3(-0.1f, 0.79f, 0f), false);
            Transform[] places = Enumerable.Range(0, 4).Select(i => Child(plan, "Place" + i, new Vector3(0.03f * (i - 1.5f), 0f, 0f)).transform).ToArray();
            Collider[] rings = places.Select((p, i) =>
            {
                GameObject ring = Child(p.gameObject, "Ring");
                ring.AddComponent<GameDoughColliderTag>().m_Index = i;
                Clips(ring, "fry", 0.5f);
                Set(ring.AddComponent<GameDoughnutTorusControl>(), "m_TorusRenderer", Rend<MeshRenderer>(ring));
                ring.AddComponent<ParticleSystem>();
                return (Collider)Box(ring, 0.04f);
            }).ToArray();
            Set(control, "m_CameraOliPos", cam, "m_CameraPlanPos", cam, "m_CameraInitPos", cam, "m_DoughOil", Clips(oil, "dough_oil", 0.5f),
                "m_DoughRenderer", new Renderer[0], "m_DoughBakeRenderer", new Renderer[0], "m_OilParticle", oil.AddComponent<ParticleSystem>(),
                "m_DoughCollider", rings, "m_PlateCollider", Box(plan, 0.2f), "m_LimitTrans", Child(prefab, "Limit", Vector3.down).transform,
                "m_DoughOilParent", oil, "m_PlanObj", plan, "m_PlanDoughPos", places, "m_PutOilComplete", plan.AddComponent<ParticleSystem>(),
                "m_OilDoughPos", Enumerable.Range(0, 4).Select(i =>
                {
                    GameObject slot = Child(oil, "Slot" + i, new Vector3(0.06f * (i - 1.5f), 0f, 0f));
                    Box(slot, 0.05f);
                    slot.AddComponent<GameOilColliderTag>().m_Index = i;
                    return slot.transform;
                }).ToArray());
            control = GameFriedDoughControl.Create(null);
            Player.StepSeconds(2f);
            Pointer.Click(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(4f);
            Assert.True(control.transform.Find("Oil").gameObject.activeSelf);

            Transform plate = control.transform.Find("Plan");
            Transform[] ringsNow = plate.GetComponentsInChildren<GameDoughColliderTag>().Select(t => t.transform).ToArray();
            Transform[] slots = control.transform.Find("Oil").GetComponentsInChildren<GameOilColliderTag>().Select(t => t.transform).ToArray();
            for (int i = 0; i < 4; i++)
            {
                DragObject(ringsNow[i], ScreenOf(slots[3 - i].position));
                Player.StepSeconds(1f);
                Assert.Same(slots[3 - i], ringsNow[i].parent);
            }
            DragObject(ringsNow[2], new Vector2(20f, 20f));
            Player.StepSeconds(0.5f);
            Assert.Same(slots[1], ringsNow[2].parent);
            Assert.Equal(Vector3.zero, ringsNow[2].localPosition);
            for (int i = 0; i < 4; i++)
            {
                DragObject(ringsNow[i], ScreenOf(plate.position));
                Player.StepSeconds(1f);
                Assert.Same(plate, ringsNow[i].parent.parent);
            }
            Player.StepSeconds(1f);
            Assert.Empty(finished);
            Pointer.Click(GameGenericSceneBase.Guide.Touch);
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.FriedDough }, finished);
            Assert.True(control == null);
            Assert.Empty(Player.Errors);
        }

        static GameSnacksCollider Snack(RecipeType type, int index, bool decoration = true)
        {
            var go = new GameObject("Snack" + index);
            go.SetActive(false);
            var snack = go.AddComponent<GameSnacksCollider>();
            Set(snack, "m_Index", index, "m_RecipeType", type, "m_IsDecoration", decoration, "m_DecorationParent", Child(go, "Top").transform,
                "m_DoughBakeRenderer", Rend<MeshRenderer>(go));
            go.SetActive(true);
            return snack;
        }

        static MeshRenderer BakingRenderer(GameObject prefab)
        {
            var batter = new GameObject("batter");
            batter.transform.SetParent(prefab.transform, false);
            MeshRenderer renderer = batter.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material((Shader)null);
            return renderer;
        }

        [Fact]
        public void Snacks_TheBaseIsBuiltForTheRecipeType_FromTheChoicesOfTheSteps()
        {
            Boot(RecipeItemID.ChocolateDonut);
            var bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            bakery.m_DrinkSelectIndex[1] = 4;
            bakery.m_CupCakeSelectIndex[2] = 3;
            bakery.m_CookieSelectIndex[5] = 6;
            ResourceStore.NewPrefab("cake@juice_cup_04").AddComponent<GameButterPourItem>();
            GameObject cupPrefab = ResourceStore.NewPrefab("cake@baking_cupcake_cake_03");
            Player.SetField(cupPrefab.AddComponent<GameCakeBakingItem>(), "m_Render", BakingRenderer(cupPrefab));
            GameObject cookiePrefab = ResourceStore.NewPrefab("cake@bake_cookie_006");
            Player.SetField(cookiePrefab.AddComponent<GameCookieBakingItem>(), "m_BakeRenderer", BakingRenderer(cookiePrefab));

            GameSnacksCollider drink = Snack(RecipeType.RecipeType_Juice, 1);
            GameSnacksCollider cup = Snack(RecipeType.RecipeType_CupCake, 2);
            GameSnacksCollider cookie = Snack(RecipeType.RecipeType_Cookie, 5, false);
            GameSnacksCollider donut = Snack(RecipeType.RecipeType_Donuts, 2);
            Player.Step(1);

            Assert.True(drink.GetComponentInChildren<GameButterPourItem>().IsBakingEnd);
            Assert.Equal(1f, cup.GetComponentInChildren<GameCakeBakingItem>().transform.Find("batter").localScale.y);
            Assert.Equal(0f, cookie.GetComponentInChildren<GameCookieBakingItem>().transform.Find("batter").GetComponent<Renderer>().material.color.a);
            Material baked = donut.GetComponent<Renderer>().material;
            Assert.StartsWith("doughnut_chocolate_bake_002", baked.name);
            Assert.Equal(1f, baked.color.a);
            Assert.False(drink.IsFrosting());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Snacks_FrostingThenToppingDropIn_ANewFrostingRebuildsTheTopping_TheSameOneIsRefused()
        {
            Boot(RecipeItemID.ChocolateDonut);
            var deco = new GameObject("Decoration");
            deco.SetActive(false);
            Set(deco.AddComponent<GameCakeDecorationControl>(), "m_CakeDecorationUIControl", Child(deco, "UI", active: false).AddComponent<GameCakeDecorationUIControl>());
            deco.SetActive(true);
            GameObject sprinkles = ResourceStore.NewPrefab("donuts_particles_003");
            Child(sprinkles, "Bit", new Vector3(0f, 0.02f, 0f)).AddComponent<GameDrainObject>();
            GameSnacksCollider donut = Snack(RecipeType.RecipeType_Donuts, 0);
            Player.Step(1);

            GameObject Frosting() { return new GameObject("Frosting").AddComponent<GameDoughnutFrostingControl>().gameObject; }
            GameObject first = Frosting();
            donut.SetDoughnutFrosting(first, 1);
            Assert.Same(donut.transform, first.transform.parent);
            Assert.True(donut.IsFrosting());
            Player.StepSeconds(0.6f);
            donut.SetDoughnutDecoration3d("donuts_particles", 3);
            Transform bit = donut.GetComponentInChildren<GameDrainObject>().transform;
            Assert.False(TallenorMainController.Instance.TouchEnable);
            Assert.Equal(0.12f, bit.localPosition.y, 3);
            Player.StepSeconds(0.6f);
            Assert.True(TallenorMainController.Instance.TouchEnable);
            Assert.Equal(0.02f, bit.localPosition.y, 3);

            GameObject again = Frosting();
            donut.SetDoughnutFrosting(again, 1);
            Player.Step(1);
            Assert.True(again == null);
            donut.SetDoughnutFrosting(Frosting(), 2);
            Player.Step(1);
            Assert.True(first == null);
            Assert.Empty(donut.GetComponentsInChildren<GameDrainObject>());
            Player.StepSeconds(0.7f);
            Assert.Single(donut.GetComponentsInChildren<GameDrainObject>());

            GameSnacksCollider cup = Snack(RecipeType.RecipeType_CupCake, 0, false);
            ResourceStore.NewPrefab("papercup_cream_002_002");
            ResourceStore.NewPrefab("Papercup_decoration_005");
            Player.Step(1);
            cup.SetCupCakeFrosting("papercup_cream", 8);
            cup.SetCupCakeTopper("Papercup_decoration", 5);
            Transform top = cup.transform.Find("Top");
            Assert.Equal(new[] { "papercup_cream_002_002", "Papercup_decoration_005" }, Names(top));
            Assert.Equal(GameSnacksCollider.getTopLocalPos(2, 5), top.GetChild(1).localPosition);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void CookiePieces_TakeTheStrawberryOrChocolateDough_PlainCookiesKeepTheirs()
        {
            foreach (var (recipe, dough, baked) in new[] {
                (RecipeItemID.StrawberryCookie, "dough_strawberry", "baked_cookies_strawberry_003"),
                (RecipeItemID.ChocolateChipCookie, "dough_chocolate_chocolate_002", "baked_cookies_chocolate_003"),
                (RecipeItemID.ClassicCookie, "prefab", "prefab") })
            {
                Boot(recipe);
                var go = new GameObject("Cookie");
                go.SetActive(false);
                var piece = go.AddComponent<GameCookiesColor>();
                MeshRenderer doughRenderer = Rend<MeshRenderer>(Child(go, "Dough")), bakedRenderer = Rend<MeshRenderer>(Child(go, "Baked"));
                doughRenderer.sharedMaterial.name = bakedRenderer.sharedMaterial.name = "prefab";
                Set(piece, "m_Index", 3, "m_DoughtRenderer", doughRenderer, "m_BakeryRenderer", bakedRenderer);
                go.SetActive(true);
                Player.Step(1);
                Assert.StartsWith(dough, doughRenderer.sharedMaterial.name);
                Assert.StartsWith(baked, bakedRenderer.sharedMaterial.name);
            }
        }

        [Fact]
        public void Smoothies_TakeTheirMilkInTheJuicer_AndEndInTheDecoration()
        {
            GameWorld.Start();
            var data = TallenorRoot.GetInstance<GameGlobalData>();
            foreach (var id in new[] { RecipeItemID.StrawberryBananaSmoothie, RecipeItemID.AppleYogurtSmoothie, RecipeItemID.MangoBananaSmoothie })
            {
                GameRecipeItemData recipe = data.GetRecipeItemData(id);
                Assert.Equal(new[] { CakeStep.Mix_Fruit, CakeStep.CakeDesign }, recipe.m_CakeSteps.Skip(recipe.m_CakeSteps.Count - 2));
                Assert.DoesNotContain(CakeStep.Milk, recipe.m_CakeSteps);
            }
        }
    }
}
