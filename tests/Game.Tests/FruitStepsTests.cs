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
        static readonly Vector3 Kitchen = new Vector3(-1.65f, 0.583f, -1.736f);

        static List<CakeStep> Boot()
        {
            GameWorld.NewDataFolder();
            Scenes.Install();
            Scenes.BuildMain();
            Player.Step(2);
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
            Transform t = Obj(parent, name, Vector3.zero).transform;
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
            m.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)).ToArray();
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

        /// <summary>Presses at from, moves by delta in equal steps a frame apart, then releases.</summary>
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

        /// <summary>The cutting board that a push part sweeps: board, touch area, pusher, knife, marks and the bowl.</summary>
        class Board { public GameObject Root, Holder, Pusher; public Transform Left, Finish; public GameCakeCutBowlControl Bowl; }

        static Board MakeBoard(Component push, GameObject knife)
        {
            var b = new Board { Root = push.gameObject };
            GameObject chopping = Obj(b.Root, "ChoppingBoard", Vector3.zero);
            GameObject board = Obj(chopping, "Board", Vector3.zero);
            b.Holder = Obj(board, "RotateRoot", Vector3.zero);
            GameObject touch = Obj(board, "TouchBoard", Vector3.zero);
            touch.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.02f, 0.3f);
            b.Pusher = Obj(b.Root, "Pusher", Vector3.zero, false);
            Vector3 p = b.Root.transform.position;
            b.Left = Mark(b.Root, "Left", p + new Vector3(0.2f, 0.15f, 0f));
            b.Finish = Mark(b.Root, "Finish", p + new Vector3(0f, -0.25f, 0f));
            b.Bowl = Obj(b.Root, "Bowl", new Vector3(0.1f, -0.3f, 0f)).AddComponent<GameCakeCutBowlControl>();
            Wire(push, "m_PushObj", b.Pusher, "m_Board", board, "m_TouchBoard", touch, "m_Left", b.Left, "m_Right", Mark(b.Root, "Right", p + new Vector3(-0.1f, 0.15f, 0f)),
                "m_Knife", knife, "m_FinishTrans", b.Finish, "m_Bowl", b.Bowl, "m_PushInit", Mark(b.Root, "PushInit", p + new Vector3(-0.1f, 0.16f, 0f)),
                "m_PushReady", Mark(b.Root, "PushReady", p + new Vector3(-0.1f, 0.3f, 0f)), "m_PushGuideTrans", Mark(b.Root, "PushGuide", p + new Vector3(0f, 0.15f, 0f)), "m_ChoppingBoard", chopping);
            return b;
        }

        /// <summary>
        /// Sweeps the pieces with a leftward drag on the board. No physics runs in the stand-in
        /// engine: where the engine would let the swept pieces tumble off the tilted board into the
        /// bowl, this drops them there, and only once the pusher has reached the board's edge.
        /// </summary>
        static void Sweep(Board b, Vector2 delta)
        {
            Transform touch = b.Root.transform.Find("ChoppingBoard/Board/TouchBoard");
            Swipe(OnScreen(touch.position), delta, 3);
            Assert.True(Player.StepUntil(() => b.Pusher.transform.position == b.Left.position, 60));
            foreach (ShatterTool piece in b.Root.GetComponentsInChildren<ShatterTool>())
                piece.transform.position = b.Finish.position + Vector3.down * 0.1f;
        }

        static ParticleSystem Particle(GameObject root) { return Obj(root, "Complete", Vector3.zero).AddComponent<ParticleSystem>(); }

        // ---------------------------------------------------------------- banana

        static GameCakeBananaPeel BananaPrefabs(out Collider banana)
        {
            var peel = Put<GameCakeBananaPeel>("cake_banana_peel", new Vector3(-1.65f, 0.8f, -1.65f), out GameObject root);
            GameObject skin = Obj(root, "Banana", Vector3.zero);
            Clips(skin, 0.2f, "step_01", "step_02", "step_03", "step_04");
            banana = skin.AddComponent<BoxCollider>();
            ((BoxCollider)banana).size = new Vector3(0.15f, 0.05f, 0.05f);
            Wire(peel, "m_GuidePos", skin.transform, "m_Collider", banana, "m_MainBanana", skin, "m_PeelList", new List<GameObject>(),
                "m_CameraInit", Mark(root, "CameraInit", new Vector3(-1.65f, 1.0f, -1.35f), new Vector3(30f, 180f, 0f)));

            var cutControl = Put<GameCakeBananaCutControl>("cake_banana_cut", new Vector3(-1.65f, 0.45f, -1.74f), out GameObject cutRoot);
            GameObject chopping = Obj(cutRoot, "Cutting", Vector3.zero);
            var cut = chopping.AddComponent<GameCakeBananaCut>();
            var push = chopping.AddComponent<GameCakeBananaPush>();
            GameObject knife = Obj(chopping, "Knife", Vector3.zero, false);
            Board b = MakeBoard(push, knife);
            ShatterTool fruit = Fruit(b.Holder, "BananaBody", Vector3.zero, new Vector3(0.06f, 0.012f, 0.012f));
            // Where InitBanana lays the banana; the cut marks run along it, their right axis
            // pointing back toward its start, so each slice comes off the front of the plane.
            Vector3 at = new Vector3(-1.615f, 0.654f, -1.6685f);
            Quaternion turn = Quaternion.Euler(2.8594f, -78.72623f, 65.43277f);
            var points = new List<Transform>();
            foreach (float x in new[] { -0.02f, 0f, 0.02f })
            {
                Transform mark = Mark(cutRoot, "Cut", at + turn * new Vector3(x, 0f, 0f));
                mark.rotation = turn * Quaternion.Euler(0f, 180f, 0f);
                points.Add(mark);
            }
            Wire(cut, "m_ShatterTool", fruit, "m_Knife", knife, "m_GuideTrans", points[0], "m_PointList", points);
            Wire(push, "m_CameraPush", Mark(cutRoot, "CameraPush", new Vector3(-1.509f, 1.16f, -1.261f), new Vector3(43.56f, 180f, 0f)));
            Wire(cutControl, "m_Cut", cut, "m_Push", push, "m_CompleteParticle", Particle(cutRoot));
            return peel;
        }

        [Fact]
        public void Banana_PeeledInFourSwipes_SlicedThreeTimes_PushedIntoTheBowl()
        {
            List<CakeStep> done = Boot();
            BananaPrefabs(out _);
            GameCakeBananaPeel peel = GameCakeBananaPeel.Create();
            Player.StepSeconds(1.7f);
            Collider banana = peel.GetComponentInChildren<Collider>();
            for (int i = 0; i < 4; i++)
            {
                Swipe(OnScreen(banana.transform.position) + new Vector2(0, 20), new Vector2(0, -160), 4);
                Player.StepSeconds(0.3f);
            }
            Assert.True(peel == null);
            var cutControl = Object.FindObjectOfType<GameCakeBananaCutControl>();
            Player.StepSeconds(1f);

            for (int i = 0; i < 3; i++) { Swipe(new Vector2(500, 500), new Vector2(0, -200), 5); Player.StepSeconds(0.3f); }
            Assert.Equal(4, Pieces(cutControl.gameObject));
            Player.StepSeconds(3f);

            Board b = new Board { Root = cutControl.transform.Find("Cutting").gameObject };
            b.Pusher = b.Root.transform.Find("Pusher").gameObject;
            b.Left = b.Root.transform.Find("Left");
            b.Finish = b.Root.transform.Find("Finish");
            Assert.True(b.Root.transform.Find("Bowl").gameObject.activeSelf);
            Sweep(b, new Vector2(-120, 0));
            Assert.Empty(done);
            Player.StepSeconds(2f);
            Assert.Equal(new[] { CakeStep.Banana_Peel }, done);
            Player.StepSeconds(1.2f);
            Assert.True(cutControl == null);
            Assert.Empty(Player.Errors);
        }

        // ---------------------------------------------------------------- apple

        static GameCakeApplePeelControl ApplePeel()
        {
            var peel = Put<GameCakeApplePeelControl>("cake_apple_peel", new Vector3(-1.65f, 0.825f, -1.65f), out GameObject root);
            CCFrameAniamtion tool = Obj(root, "Peeler", Vector3.zero).AddComponent<CCFrameAniamtion>();
            CCFrameAniamtion apple = Obj(root, "Apple", Vector3.zero).AddComponent<CCFrameAniamtion>();
            Clips(tool.gameObject, 0.2f, "play", "end");
            Clips(apple.gameObject, 0.2f, "play", "end");
            Wire(peel, "m_Animation_Tool", tool, "m_Animation_Apple", apple, "m_DragCollider", apple.transform, "m_RotateTrans", root.transform,
                "m_GuideTrans", root.transform, "m_CompleteParticle", Particle(root),
                "m_CameraInit", Mark(root, "CameraInit", new Vector3(-1.65f, 1.0f, -1.35f), new Vector3(30f, 180f, 0f)));
            peel = GameCakeApplePeelControl.Create();
            Player.StepSeconds(1.1f);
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
        public void ApplePeel_ClockwiseCircles_PeelTheApple_AndFinishTheStep()
        {
            List<CakeStep> done = Boot();
            GameCakeApplePeelControl peel = ApplePeel();
            Circle(peel, -30f, 14);
            Assert.Equal("end", peel.transform.Find("Apple").GetComponent<Animation>().Cast<AnimationState>().Single(s => s.enabled).name);
            Player.StepSeconds(1.8f);
            Assert.Equal(new[] { CakeStep.Apple_Peel }, done);
            Player.StepSeconds(0.6f);
            Assert.True(peel == null);
        }

        [Fact]
        public void ApplePeel_AnticlockwiseCircles_OnlyTurnThePeeler()
        {
            List<CakeStep> done = Boot();
            GameCakeApplePeelControl peel = ApplePeel();
            Circle(peel, 30f, 14);
            Player.StepSeconds(3f);
            Assert.Equal(0f, peel.transform.Find("Peeler").GetComponent<CCFrameAniamtion>().GetPercent());
            Assert.Empty(done);
        }

        static GameCakeKnifeControl Knife(GameObject root)
        {
            GameObject holder = Obj(root, "KnifeControl", Vector3.zero);
            var knife = holder.AddComponent<GameCakeKnifeControl>();
            Wire(knife, "m_Knife", Obj(holder, "Blade", Vector3.zero), "m_GuideTrans", holder.transform);
            return knife;
        }

        static Board AppleCutPrefab()
        {
            var cut = Put<GameCakeAppleCutControl>("cake_apple_cut", Kitchen, out GameObject root);
            Knife(root);
            Board b = MakeBoard(Obj(root, "Cutting", Vector3.zero).AddComponent<GameCakeKiwiPushControl>(), Obj(root, "PushKnife", Vector3.zero, false));
            Fruit(b.Holder, "Apple", new Vector3(0f, 0.034f, 0f), Vector3.one * 0.03f);
            Wire(cut, "m_Push", b.Root.GetComponent<GameCakeKiwiPushControl>(), "m_CutPlane", Mark(root, "CutPlane", Kitchen + new Vector3(0f, 0.034f, 0f)),
                "m_CutPos_01", Mark(root, "CutPos1", Kitchen + new Vector3(0.005f, 0.2f, 0.015f)), "m_CutPos_02", Mark(root, "CutPos2", Kitchen + new Vector3(0.005f, 0.2f, -0.015f)),
                "m_RotateRoot", b.Holder, "m_CompleteParticle", Particle(root));
            return b;
        }

        static void KnifeCut() { Swipe(new Vector2(500, 500), new Vector2(0, -240), 6); }

        [Fact]
        public void AppleCut_FourCutsWithTurns_ThenThePiecesArePushedIn()
        {
            List<CakeStep> done = Boot();
            AppleCutPrefab();
            GameCakeAppleCutControl cut = GameCakeAppleCutControl.Create();
            Player.StepSeconds(1.1f);
            for (int i = 0; i < 4; i++) { KnifeCut(); Player.StepSeconds(0.8f); }
            Assert.True(Pieces(cut.gameObject) >= 5);
            Player.StepSeconds(2f);
            Board b = new Board { Root = cut.transform.Find("Cutting").gameObject };
            b.Pusher = b.Root.transform.Find("Pusher").gameObject;
            b.Left = b.Root.transform.Find("Left");
            b.Finish = b.Root.transform.Find("Finish");
            Sweep(b, new Vector2(-120, 0));
            Player.StepSeconds(1.6f);
            Assert.Equal(new[] { CakeStep.Apple_Cut }, done);
            Assert.Empty(Player.Errors);
        }

        // ---------------------------------------------------------------- kiwi and mango

        static readonly Vector3 PeelAt = new Vector3(-1.65f, 0.93f, -1.79f);

        static GameObject PeelPrefab<T>(string path, out GameObject fruit) where T : Component
        {
            T peel = Put<T>(path, PeelAt, out GameObject root);
            fruit = Obj(root, "Fruit", Vector3.zero);
            GameObject tool = Obj(root, "Peeler", new Vector3(0f, 0f, 0.045f), false);
            var peeler = tool.AddComponent<GameCakeKiwiTool>();
            Wire(peeler, "m_CutTrans", tool.transform, "m_LookTrans", fruit.transform);
            Wire(peel, "m_Tool", peeler, "m_Rotate", fruit, "m_GuideTrans", root.transform);
            return root;
        }

        static Board SliceCutPrefab<T>(string path) where T : Component
        {
            T cut = Put<T>(path, Kitchen, out GameObject root);
            Board b = MakeBoard(Obj(root, "Cutting", Vector3.zero).AddComponent<GameCakeKiwiPushControl>(), Obj(root, "PushKnife", Vector3.zero, false));
            Fruit(b.Holder, "Fruit", Vector3.zero, Vector3.one * 0.03f);
            Wire(cut, "m_Push", b.Root.GetComponent<GameCakeKiwiPushControl>(), "m_CutPlane", Mark(root, "CutPlane", Kitchen + new Vector3(0f, 0.034f, 0f)),
                "m_RotateRoot", b.Holder, "m_KnifeControl", Knife(root), "m_CompleteParticle", Particle(root));
            return b;
        }

        /// <summary>A quick downward stroke of the peeler from above the spot across it.</summary>
        static void Peel(Vector3 spot)
        {
            Swipe(OnScreen(spot) + new Vector2(0, 70), new Vector2(0, -180), 6);
            Player.StepSeconds(0.5f);
        }

        /// <summary>Six knife cuts of the fruit's cut prefab, then the push into the bowl.</summary>
        static void SliceAndPush<T>(List<CakeStep> done, CakeStep step) where T : Component
        {
            Player.StepSeconds(1.3f);
            T cut = Object.FindObjectOfType<T>();
            for (int i = 0; i < 6; i++) { KnifeCut(); Player.StepSeconds(1f); }
            Assert.Equal(10, Pieces(cut.gameObject));
            Player.StepSeconds(1.5f);
            Board b = new Board { Root = cut.transform.Find("Cutting").gameObject };
            b.Pusher = b.Root.transform.Find("Pusher").gameObject;
            b.Left = b.Root.transform.Find("Left");
            b.Finish = b.Root.transform.Find("Finish");
            Sweep(b, new Vector2(-120, 0));
            Player.StepSeconds(1.6f);
            Assert.Equal(new[] { step }, done);
            Player.StepSeconds(1.1f);
            Assert.True(cut == null);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Kiwi_EightSegmentsPeeledFaceByFace_ThenSlicedAndPushedIn()
        {
            List<CakeStep> done = Boot();
            GameObject root = PeelPrefab<GameCakeKiwiControl>("cake_kiwi_peel", out GameObject fruit);
            Wire(root.GetComponent<GameCakeKiwiControl>(), "m_PeelRoot", Obj(root, "PeelRoot", Vector3.zero));
            float[] faces = { 0f, 124f, -142f, -46f };
            for (int n = 1; n <= 8; n++)
            {
                Quaternion back = Quaternion.Inverse(Quaternion.Euler(0f, faces[(n - 1) / 2], 0f));
                GameObject seg = Obj(fruit, "Segment" + n, back * new Vector3(n % 2 == 1 ? -0.006f : 0.006f, 0f, 0.03f));
                seg.transform.localRotation = back;
                Clips(seg, 0.1f, "peel");
                seg.AddComponent<GameCakeKiwiAnimation>().index = n;
                seg.AddComponent<GameCakeKiwiCollider>().index = n;
                seg.AddComponent<BoxCollider>().size = new Vector3(0.01f, 0.08f, 0.004f);
            }
            SliceCutPrefab<GameCakeKiwiCutControl>("cake_kiwi_cut");
            GameCakeKiwiControl peel = GameCakeKiwiControl.Create();
            Player.StepSeconds(1.6f);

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
            Animation clips = Clips(fruit, 0.1f, "cut_01", "cut_02", "cut_03", "cut_04", "cut_05");
            BoxCollider body = Obj(root, "Body", Vector3.zero).AddComponent<BoxCollider>();
            body.size = new Vector3(0.06f, 0.08f, 0.06f);
            Wire(root.GetComponent<GameCakeMangoControl>(), "m_Collider", body);
            SliceCutPrefab<GameCakeMangoCutControl>("cake_mango_cut");
            GameCakeMangoControl peel = GameCakeMangoControl.Create();
            Player.StepSeconds(1.6f);

            Transform mango = peel.transform.Find("Fruit");
            for (int n = 1; n <= 5; n++)
            {
                Peel(body.transform.position);
                if (n < 5) Assert.Equal(new[] { 0f, 60f, 110f, 166f, 230f }[n], mango.localEulerAngles.y, 1);
            }
            Assert.True(peel == null);
            SliceAndPush<GameCakeMangoCutControl>(done, CakeStep.Mango_Peel);
        }
    }
}
