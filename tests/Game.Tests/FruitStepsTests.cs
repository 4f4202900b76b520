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
    /// The fruit steps, each built as its prefab would hold it, in the kitchen corner the step
    /// cameras look at, and run the way the step control starts it (its Create).
    /// </summary>
    public class FruitStepsTests
    {
        static readonly Vector3 Kitchen = V(-1.65f, 0.583f, -1.736f), O = Vector3.zero;

        static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

        static void Wait(float seconds) { Player.StepSeconds(seconds); }

        static List<CakeStep> Boot()
        {
            GameWorld.BootMain(true);
            GameObject guide = ResourceStore.NewPrefab("cake_guide");
            guide.AddComponent<RectTransform>();
            CakeGuide g = guide.AddComponent<CakeGuide>();
            foreach (string f in new[] { "m_DragGuide", "m_RotateGuide", "m_LayRotateGuide", "m_ShakeGuide" })
            {
                var part = new GameObject(f, typeof(RectTransform));
                part.transform.SetParent(guide.transform, false);
                part.SetActive(false);
                Player.SetField(g, f, part.AddComponent<Image>());
            }
            var done = new List<CakeStep>();
            TallenorRoot.GetInstance<CakeStepFinishedSingal>().AddListener(done.Add);
            return done;
        }

        static GameObject Obj(GameObject parent, string name, Vector3 local, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = local;
            go.SetActive(active);
            return go;
        }

        static Transform Mark(GameObject parent, string name, Vector3 world, Vector3 euler = default(Vector3))
        {
            Transform t = Obj(parent, name, O).transform;
            t.position = world;
            t.eulerAngles = euler;
            return t;
        }

        static void Wire(Component c, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2) Player.SetField(c, (string)pairs[i], pairs[i + 1]);
        }

        static Mesh Box(Vector3 h)
        {
            var m = new Mesh();
            m.vertices = Enumerable.Range(0, 8).Select(i => V((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)).ToArray();
            m.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            return m;
        }

        static ShatterTool Fruit(GameObject parent, string name, Vector3 local, Vector3 half)
        {
            GameObject go = Obj(parent, name, local);
            Mesh mesh = Box(half);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<MeshCollider>().sharedMesh = mesh;
            go.AddComponent<Rigidbody>().isKinematic = true;
            return go.AddComponent<ShatterTool>();
        }

        static Animation Clips(GameObject go, float length, params string[] names)
        {
            var anim = go.AddComponent<Animation>();
            foreach (string n in names) anim.AddClip(new AnimationClip { name = n, length = length }, n);
            return anim;
        }

        static T Put<T>(string path, Vector3 at, out GameObject root) where T : Component
        {
            root = ResourceStore.NewPrefab(path);
            root.transform.position = at;
            return root.AddComponent<T>();
        }

        static Vector2 OnScreen(Vector3 world) { Vector3 s = Camera.main.WorldToScreenPoint(world); return new Vector2(s.x, s.y); }

        /// <summary>Presses at from, moves by delta in equal steps a frame apart, and releases.</summary>
        static void Swipe(Vector2 from, Vector2 delta, int moves, bool release = true)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            for (int i = 1; i <= moves; i++) { InputState.MoveMouse(from + delta * ((float)i / moves)); Player.Step(1); }
            if (!release) return;
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        static int Pieces(GameObject root) { return root.GetComponentsInChildren<ShatterTool>().Count(t => t != null); }

        /// <summary>The board a push part tilts and sweeps, with its marks, pusher and bowl.</summary>
        class Board { public GameObject Root, Holder, Pusher; public Transform Left, Finish; }

        static Board MakeBoard(Component push, GameObject knife)
        {
            var b = new Board { Root = push.gameObject };
            GameObject chopping = Obj(b.Root, "ChoppingBoard", O);
            GameObject board = Obj(chopping, "Board", O);
            b.Holder = Obj(board, "RotateRoot", O);
            GameObject touch = Obj(board, "TouchBoard", O);
            touch.AddComponent<BoxCollider>().size = V(0.3f, 0.02f, 0.3f);
            b.Pusher = Obj(b.Root, "Pusher", O, false);
            Vector3 p = b.Root.transform.position;
            b.Left = Mark(b.Root, "Left", p + V(0.2f, 0.15f, 0f));
            b.Finish = Mark(b.Root, "Finish", p + V(0f, -0.25f, 0f));
            Wire(push, "m_PushObj", b.Pusher, "m_Board", board, "m_TouchBoard", touch, "m_Left", b.Left, "m_Right", Mark(b.Root, "Right", p + V(-0.1f, 0.15f, 0f)),
                "m_Knife", knife, "m_FinishTrans", b.Finish, "m_Bowl", Obj(b.Root, "Bowl", O).AddComponent<GameCakeCutBowlControl>(), "m_PushInit", Mark(b.Root, "PushInit", p + V(-0.1f, 0.16f, 0f)),
                "m_PushReady", Mark(b.Root, "PushReady", p + V(-0.1f, 0.3f, 0f)), "m_PushGuideTrans", Mark(b.Root, "PushGuide", p + V(0f, 0.15f, 0f)), "m_ChoppingBoard", chopping);
            return b;
        }

        static Vector2 Touch(Board b) { return OnScreen(b.Root.transform.Find("ChoppingBoard/Board/TouchBoard").position); }

        static Board FindBoard(Component cut)
        {
            Transform t = cut.transform.Find("Cutting");
            return new Board { Root = t.gameObject, Pusher = t.Find("Pusher").gameObject, Left = t.Find("Left"), Finish = t.Find("Finish") };
        }

        /// <summary>
        /// Sweeps the pieces with a leftward drag on the board. No physics runs in the stand-in
        /// engine: where the engine would let the swept pieces tumble off the tilted board into the
        /// bowl, this drops them there, and only once the pusher has reached the board's edge.
        /// </summary>
        static void Sweep(Board b, Vector2 delta)
        {
            Swipe(Touch(b), delta, 3);
            Assert.True(Player.StepUntil(() => b.Pusher.transform.position == b.Left.position, 60));
            foreach (ShatterTool piece in b.Root.GetComponentsInChildren<ShatterTool>())
                piece.transform.position = b.Finish.position + Vector3.down * 0.1f;
        }

        static ParticleSystem Particle(GameObject root) { return Obj(root, "Complete", O).AddComponent<ParticleSystem>(); }

        // ---------------------------------------------------------------- banana

        static void BananaPrefabs()
        {
            var peel = Put<GameCakeBananaPeel>("cake_banana_peel", V(-1.65f, 0.8f, -1.65f), out GameObject root);
            GameObject skin = Obj(root, "Banana", O);
            Clips(skin, 0.2f, "step_01", "step_02", "step_03", "step_04");
            BoxCollider banana = skin.AddComponent<BoxCollider>();
            banana.size = V(0.15f, 0.05f, 0.05f);
            Wire(peel, "m_GuidePos", skin.transform, "m_Collider", banana,
                "m_CameraInit", Mark(root, "CameraInit", V(-1.65f, 1.0f, -1.35f), V(30f, 180f, 0f)));

            var cutControl = Put<GameCakeBananaCutControl>("cake_banana_cut", V(-1.65f, 0.45f, -1.74f), out GameObject cutRoot);
            GameObject chopping = Obj(cutRoot, "Cutting", O);
            var cut = chopping.AddComponent<GameCakeBananaCut>();
            var push = chopping.AddComponent<GameCakeBananaPush>();
            GameObject knife = Obj(chopping, "Knife", O, false);
            Board b = MakeBoard(push, knife);
            ShatterTool fruit = Fruit(b.Holder, "BananaBody", O, V(0.06f, 0.012f, 0.012f));
            // Cut marks along the banana where InitBanana lays it, facing back so slices come off in front.
            Vector3 at = V(-1.615f, 0.654f, -1.6685f);
            Quaternion turn = Quaternion.Euler(2.8594f, -78.72623f, 65.43277f);
            var points = new List<Transform>();
            foreach (float x in new[] { -0.02f, 0f, 0.02f })
            {
                Transform mark = Mark(cutRoot, "Cut", at + turn * V(x, 0f, 0f));
                mark.rotation = turn * Quaternion.Euler(0f, 180f, 0f);
                points.Add(mark);
            }
            Wire(cut, "m_ShatterTool", fruit, "m_Knife", knife, "m_GuideTrans", points[0], "m_PointList", points);
            Wire(push, "m_CameraPush", Mark(cutRoot, "CameraPush", V(-1.509f, 1.16f, -1.261f), V(43.56f, 180f, 0f)));
            Wire(cutControl, "m_Cut", cut, "m_Push", push, "m_CompleteParticle", Particle(cutRoot));
        }

        [Fact]
        public void Banana_PeeledInFourSwipes_SlicedThreeTimes_PushedIntoTheBowl()
        {
            List<CakeStep> done = Boot();
            BananaPrefabs();
            GameCakeBananaPeel peel = GameCakeBananaPeel.Create();
            Wait(1.7f);
            Collider banana = peel.GetComponentInChildren<Collider>();
            Swipe(new Vector2(60, 60), new Vector2(0, -160), 4);
            Assert.False(banana.GetComponent<Animation>().isPlaying);
            for (int i = 0; i < 4; i++)
            {
                Swipe(OnScreen(banana.transform.position) + new Vector2(0, 20), new Vector2(0, -160), 4);
                Wait(0.3f);
            }
            Assert.True(peel == null);
            var cutControl = Object.FindObjectOfType<GameCakeBananaCutControl>();
            Wait(1f);

            for (int i = 0; i < 3; i++) { Swipe(new Vector2(500, 500), new Vector2(0, -200), 5); Wait(0.3f); }
            Assert.Equal(4, Pieces(cutControl.gameObject));
            Wait(3f);

            Board b = FindBoard(cutControl);
            Assert.True(b.Root.transform.Find("Bowl").gameObject.activeSelf);
            Sweep(b, new Vector2(-120, 0));
            Assert.Empty(done);
            Wait(2f);
            Assert.Equal(new[] { CakeStep.Banana_Peel }, done);
            Wait(1.2f);
            Assert.True(cutControl == null);
            Assert.Empty(Player.Errors);
        }

        // ---------------------------------------------------------------- apple

        static GameCakeApplePeelControl ApplePeel()
        {
            var peel = Put<GameCakeApplePeelControl>("cake_apple_peel", V(-1.65f, 0.825f, -1.65f), out GameObject root);
            CCFrameAniamtion tool = Obj(root, "Peeler", O).AddComponent<CCFrameAniamtion>();
            CCFrameAniamtion apple = Obj(root, "Apple", O).AddComponent<CCFrameAniamtion>();
            Clips(tool.gameObject, 0.2f, "play", "end");
            Clips(apple.gameObject, 0.2f, "play", "end");
            Wire(peel, "m_Animation_Tool", tool, "m_Animation_Apple", apple, "m_DragCollider", apple.transform, "m_RotateTrans", root.transform,
                "m_GuideTrans", root.transform, "m_CompleteParticle", Particle(root),
                "m_CameraInit", Mark(root, "CameraInit", V(-1.65f, 1.0f, -1.35f), V(30f, 180f, 0f)));
            peel = GameCakeApplePeelControl.Create();
            Wait(1.1f);
            return peel;
        }

        /// <summary>Circles the finger round the apple, clockwise on screen when step is negative.</summary>
        static void Circle(Component around, float step, int moves)
        {
            Vector2 c = OnScreen(around.transform.position);
            System.Func<float, Vector2> at = deg => c + 100f * new Vector2(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad));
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
            List<CakeStep> done = Boot();
            GameCakeApplePeelControl peel = ApplePeel();
            Circle(peel, 30f, 14);
            Assert.Equal(0f, peel.transform.Find("Peeler").GetComponent<CCFrameAniamtion>().GetPercent());
            Circle(peel, -30f, 14);
            Assert.Equal("end", peel.transform.Find("Apple").GetComponent<Animation>().Cast<AnimationState>().Single(s => s.enabled).name);
            Wait(1.8f);
            Assert.Equal(new[] { CakeStep.Apple_Peel }, done);
            Wait(0.6f);
            Assert.True(peel == null);
        }

        static GameCakeKnifeControl Knife(GameObject root)
        {
            GameObject holder = Obj(root, "KnifeControl", O);
            var knife = holder.AddComponent<GameCakeKnifeControl>();
            Wire(knife, "m_Knife", Obj(holder, "Blade", O), "m_GuideTrans", holder.transform);
            return knife;
        }

        /// <summary>A cut prefab: knife, cut plane, and the board with the fruit on it.</summary>
        static GameObject CutPrefab<T>(string path, Vector3 fruitAt) where T : Component
        {
            T cut = Put<T>(path, Kitchen, out GameObject root);
            GameCakeKnifeControl knife = Knife(root);
            Board b = MakeBoard(Obj(root, "Cutting", O).AddComponent<GameCakeKiwiPushControl>(), Obj(root, "PushKnife", O, false));
            Fruit(b.Holder, "Fruit", fruitAt, Vector3.one * 0.03f);
            Wire(cut, "m_Push", b.Root.GetComponent<GameCakeKiwiPushControl>(), "m_CutPlane", Mark(root, "CutPlane", Kitchen + V(0f, 0.034f, 0f)),
                "m_RotateRoot", b.Holder, "m_CompleteParticle", Particle(root));
            if (!(cut is GameCakeAppleCutControl)) Wire(cut, "m_KnifeControl", knife);
            return root;
        }

        static void KnifeCut() { Swipe(new Vector2(500, 500), new Vector2(0, -240), 6); }

        [Fact]
        public void AppleCut_FourCutsWithTurns_ThenThePiecesArePushedIn()
        {
            List<CakeStep> done = Boot();
            GameObject root = CutPrefab<GameCakeAppleCutControl>("cake_apple_cut", V(0f, 0.034f, 0f));
            Wire(root.GetComponent<GameCakeAppleCutControl>(), "m_CutPos_01", Mark(root, "CutPos1", Kitchen + V(0.005f, 0.2f, 0.015f)),
                "m_CutPos_02", Mark(root, "CutPos2", Kitchen + V(0.005f, 0.2f, -0.015f)));
            GameCakeAppleCutControl cut = GameCakeAppleCutControl.Create();
            KnifeCut();
            Assert.Equal(1, Pieces(cut.gameObject));
            Wait(1.1f);
            for (int i = 0; i < 4; i++) { KnifeCut(); Wait(0.8f); }
            Assert.True(Pieces(cut.gameObject) >= 5);
            Wait(2f);
            Board b = FindBoard(cut);
            Swipe(Touch(b), new Vector2(120, 0), 3);
            Wait(1.2f);
            Assert.NotEqual(b.Left.position, b.Pusher.transform.position);
            Sweep(b, new Vector2(-120, 0));
            Wait(1.6f);
            Assert.Equal(new[] { CakeStep.Apple_Cut }, done);
            Assert.Empty(Player.Errors);
        }

        // ---------------------------------------------------------------- kiwi and mango

        static GameObject PeelPrefab<T>(string path, out GameObject fruit) where T : Component
        {
            T peel = Put<T>(path, V(-1.65f, 0.93f, -1.79f), out GameObject root);
            fruit = Obj(root, "Fruit", O);
            GameObject tool = Obj(root, "Peeler", V(0f, 0f, 0.045f), false);
            var peeler = tool.AddComponent<GameCakeKiwiTool>();
            Wire(peeler, "m_CutTrans", tool.transform, "m_LookTrans", fruit.transform);
            Wire(peel, "m_Tool", peeler, "m_Rotate", fruit, "m_GuideTrans", root.transform);
            return root;
        }

        static void Peel(Vector3 spot)
        {
            Swipe(OnScreen(spot) + new Vector2(0, 70), new Vector2(0, -180), 6);
            Wait(0.5f);
        }

        static void SliceAndPush<T>(List<CakeStep> done, CakeStep step) where T : Component
        {
            Wait(1.3f);
            T cut = Object.FindObjectOfType<T>();
            for (int i = 0; i < 6; i++) { KnifeCut(); Wait(1f); }
            Assert.Equal(10, Pieces(cut.gameObject));
            Wait(1.5f);
            Sweep(FindBoard(cut), new Vector2(-120, 0));
            Wait(1.6f);
            Assert.Equal(new[] { step }, done);
            Wait(1.1f);
            Assert.True(cut == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Kiwi_EightSegmentsPeeledFaceByFace_ThenSlicedAndPushedIn()
        {
            List<CakeStep> done = Boot();
            GameObject root = PeelPrefab<GameCakeKiwiControl>("cake_kiwi_peel", out GameObject fruit);
            Wire(root.GetComponent<GameCakeKiwiControl>(), "m_PeelRoot", Obj(root, "PeelRoot", O));
            float[] faces = { 0f, 124f, -142f, -46f };
            for (int n = 1; n <= 8; n++)
            {
                Quaternion back = Quaternion.Inverse(Quaternion.Euler(0f, faces[(n - 1) / 2], 0f));
                GameObject seg = Obj(fruit, "Segment" + n, back * V(n % 2 == 1 ? -0.006f : 0.006f, 0f, 0.03f));
                seg.transform.localRotation = back;
                Clips(seg, 0.1f, "peel");
                seg.AddComponent<GameCakeKiwiAnimation>().index = n;
                seg.AddComponent<GameCakeKiwiCollider>().index = n;
                seg.AddComponent<BoxCollider>().size = V(0.01f, 0.08f, 0.004f);
            }
            CutPrefab<GameCakeKiwiCutControl>("cake_kiwi_cut", O);
            GameCakeKiwiControl peel = GameCakeKiwiControl.Create();
            Wait(1.6f);

            var segments = peel.GetComponentsInChildren<GameCakeKiwiAnimation>().OrderBy(a => a.index).ToList();
            Peel(segments[2].transform.position);
            Assert.False(segments[2].IsFinished);
            for (int n = 0; n < 8; n++)
            {
                Peel(segments[n].transform.position);
                if (n < 7) Assert.True(segments[n].IsFinished);
            }
            Assert.True(peel == null);
            SliceAndPush<GameCakeKiwiCutControl>(done, CakeStep.Kiwi_Peel);
        }

        [Fact]
        public void Mango_FiveFacesPeeled_ThenSlicedAndPushedIn()
        {
            List<CakeStep> done = Boot();
            GameObject root = PeelPrefab<GameCakeMangoControl>("cake_mango_peel", out GameObject fruit);
            Clips(fruit, 0.1f, "cut_01", "cut_02", "cut_03", "cut_04", "cut_05");
            BoxCollider body = Obj(root, "Body", O).AddComponent<BoxCollider>();
            body.size = V(0.06f, 0.08f, 0.06f);
            Wire(root.GetComponent<GameCakeMangoControl>(), "m_Collider", body);
            CutPrefab<GameCakeMangoCutControl>("cake_mango_cut", O);
            GameCakeMangoControl peel = GameCakeMangoControl.Create();
            Wait(1.6f);

            Transform mango = peel.transform.Find("Fruit");
            for (int n = 1; n <= 5; n++)
            {
                Peel(body.transform.position);
                if (n < 5) Assert.Equal(new[] { 0f, 60f, 110f, 166f, 230f }[n], mango.localEulerAngles.y, 1);
            }
            Assert.True(peel == null);
            SliceAndPush<GameCakeMangoCutControl>(done, CakeStep.Mango_Peel);
        }

        // ---------------------------------------------------------------- strawberries and the fruit bowl

        [Fact]
        public void Strawberries_FiveCutInTurn_ThenTheStepEnds()
        {
            List<CakeStep> done = Boot();
            var cut = Put<GameCakeStrawberryControl>("cake_strawberry_cut", Kitchen, out GameObject root);
            var berries = Enumerable.Range(0, 5).Select(i => Fruit(root, "Berry", V(0.1f * i, 0f, 0.2f), Vector3.one * 0.015f)).ToList();
            Transform at = Mark(root, "CutPos", Kitchen + V(0f, 0.03f, 0f));
            Wire(cut, "m_Knife", Obj(root, "Knife", O), "m_CutPos", at, "m_StrawberryParent", root.transform, "m_TransformInit", at, "m_GuideTrans", at,
                "m_StrawBerryList", berries, "m_CompleteParticle", Particle(root), "m_CameraReady", at,
                "m_CameraInit", Mark(root, "CameraInit", V(-1.65f, 0.957f, -1.441f), V(49f, 180f, 0f)));
            cut = GameCakeStrawberryControl.Create();
            Wait(2.1f);
            Swipe(new Vector2(500, 500), new Vector2(0, -60), 3);
            Wait(0.3f);
            Assert.Equal(5, Pieces(cut.gameObject));
            for (int i = 0; i < 5; i++)
            {
                Swipe(new Vector2(500, 500), new Vector2(0, -150), 3);
                Assert.Equal(6 - i, Pieces(cut.gameObject));
                Wait(1.7f);
            }
            Assert.Equal(0, Pieces(cut.gameObject));
            Wait(1f);
            Assert.Equal(new[] { CakeStep.StrawBerry_Cut }, done);
        }

        [Fact]
        public void FruitBowl_DraggedToTheMixingBowlAndTipped_LeavesTheFruitThere()
        {
            List<CakeStep> done = Boot();
            Vector3 f = V(-1f, 0.8f, -1.2f);
            var bowl = Put<GameCakeFourFruitControl>("cake_banana_bowl", O, out GameObject root);
            Transform cam = Mark(root, "Camera", V(-1f, 1.1f, -0.8f), V(30f, 180f, 0f));
            GameObject holder = Obj(root, "Holder", f);
            GameObject fruit = Obj(holder, "Fruit", O);
            Obj(fruit, "Banana", O).AddComponent<Rigidbody>().isKinematic = true;
            Wire(bowl, "m_MoveObj", holder, "m_Bowl", Obj(holder, "Bowl", O), "m_PourRoot", fruit, "m_DragCollider", holder.AddComponent<BoxCollider>(),
                "m_GuideObj", Obj(root, "Guide", f), "m_DragPlayTrans", Mark(root, "Play", f + V(0.1f, -0.05f, 0f)),
                "m_CameraInit", cam, "m_CameraPlay", cam,
                "m_DragInit", Mark(root, "DragInit", f + V(-0.3f, 0.05f, 0f)), "m_DragStart", Mark(root, "DragStart", f + V(-0.1f, 0.05f, 0f)),
                "m_DragTag", Mark(root, "DragTag", f + V(0.05f, 0f, 0f)));
            holder.GetComponent<BoxCollider>().size = Vector3.one * 0.08f;
            GameObject plant = new GameObject("Plant");
            Transform batter = Obj(plant, "RotateRoot", O).transform;
            bowl = GameCakeFourFruitControl.Create(CakeStep.Banana_Bowl, CakeJuiceType.Banana, plant.transform);
            bowl.SetPlaneRoot(batter);
            holder = bowl.transform.Find("Holder").gameObject;
            fruit = holder.transform.Find("Fruit").gameObject;
            Wait(1.6f);
            Vector3 start = holder.transform.position;
            Swipe(OnScreen(start), new Vector2(0, 80), 3, false);
            Assert.NotEqual(start, holder.transform.position);
            InputState.ReleaseMouse();
            Wait(0.4f);
            Assert.Equal(start, holder.transform.position);

            Swipe(OnScreen(start), OnScreen(f + V(0.13f, -0.08f, 0.04f)) - OnScreen(start), 6);
            Wait(3.2f);
            Assert.Equal(new[] { CakeStep.Banana_Bowl }, done);
            Assert.Same(batter, fruit.transform.parent);
            Assert.True(fruit.GetComponentInChildren<Rigidbody>().isKinematic);
            Assert.True(bowl == null && fruit != null);
        }
    }
}
