// The host part's kits of the bakery's fruit, drink, cupcake, cookie and doughnut steps: the
// prefabs that the step chain loads from Resources, and the scene's juice water. Each kit stands
// where its step's cameras look (the fruit steps in the kitchen corner, the snack stages in front
// of their camera marks); colliders are sized to what the finger touches.
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Where the fruit cut kits stand: the kitchen corner the cut cameras look at.</summary>
    static readonly Vector3 FruitCorner = new Vector3(-1.65f, 0.583f, -1.736f);

    /// <summary>Where the juicers, their fruit bowls and the milk carton stand: in front of the juice step's cameras.</summary>
    static readonly Vector3 JuicerSpot = new Vector3(-0.955f, 0.65f, -1.6f);

    /// <summary>The four glass and paper-cup slots of the drink and cupcake stages.</summary>
    public static readonly Vector3[] CupSpots =
    {
        new Vector3(-0.30f, 0.55f, -1.95f), new Vector3(-0.22f, 0.55f, -1.90f),
        new Vector3(-0.30f, 0.55f, -1.85f), new Vector3(-0.38f, 0.55f, -1.90f),
    };

    /// <summary>The choices of each drag panel (glasses, paper cups, cookie cutters), numbered from 1.</summary>
    const int GlassChoices = 4, PaperCupChoices = 4, CutterChoices = 6;

    /// <summary>Puts each fruit and snack step's prefab under its Resources path.</summary>
    static void PutSnackKits()
    {
        BananaKits();
        AppleKits();
        KiwiKits();
        MangoKits();
        StrawberryKit();
        foreach (CakeJuiceType fruit in new[] { CakeJuiceType.Banana, CakeJuiceType.StawBerry }) FruitBowlKit(fruit);
        JuiceKits();
        DrinkKits();
        CupcakeKits();
        CookieKits();
        DoughnutKits();
    }

    /// <summary>The bakery scene's objects that the fruit and snack steps read: the juice water
    /// that each juicer moves onto itself (the step control's waterControl).</summary>
    static void SnackScene(GameObject root, GameCakeStepControl steps)
    {
        // The juice water hangs under the step control's own object at its origin and starts
        // inactive. It is stored on the control as waterControl before its renderer is set into
        // it.
        GameObject water = SnackObj(steps.gameObject, "JuiceWater", Vector3.zero, false);
        // The water gets the same rotate clip set as each juicer's jug: rotate_start and
        // rotate_end at 0.2 s, rotate_loop at 1 s. It also gets a 0.5 s manual clip that the jug
        // lacks.
        Clips(water, 0.2f, "rotate_start", "rotate_end");
        Clips(water, 1f, "rotate_loop");
        Clips(water, 0.5f, "manual");
        steps.waterControl = water.AddComponent<GameCakeJuiceWaterControl>();
        // m_WaterRenderer receives a MeshRenderer that SnackRend adds to the water itself, with a
        // material of its own.
        Player.SetField(steps.waterControl, "m_WaterRenderer", SnackRend<MeshRenderer>(water));
    }

    // ---------------------------------------------------------------- parts

    static GameObject SnackObj(GameObject parent, string name, Vector3 local, bool active = true)
    {
        // A child gets a RectTransform only when its parent already has one. UI roots therefore
        // add RectTransform before their children are made, so that buttons and panels get UI
        // transforms. Scene parents give children a plain Transform.
        var go = parent.GetComponent<RectTransform>() != null ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false for worldPositionStays makes the next line's position relative to the
        // parent, not to the world.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = local;
        // Parts made inactive here include the water, knives, pusher, piping bag, drink jug, dough
        // Cut, dough bowl, the fry oil and plate, and the plate rings.
        go.SetActive(active);
        return go;
    }

    /// <summary>A mark (camera place, guide point, drag end) at a world place and facing.</summary>
    static Transform SnackMark(GameObject parent, string name, Vector3 world, Vector3 euler = default(Vector3))
    {
        // The mark is made at the parent's origin and then moved. The world place given is
        // therefore kept whatever the parent's place. The default euler of zero leaves it aligned
        // with the world axes.
        Transform t = SnackObj(parent, name, Vector3.zero).transform;
        t.position = world;
        t.eulerAngles = euler;
        return t;
    }

    /// <summary>
    /// The box's center stays at the object's origin unless the caller moves it, as ChoppingBoard
    /// does for TouchBoard.
    /// </summary>
    static BoxCollider SnackBox(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    static T SnackRend<T>(GameObject go) where T : Renderer
    {
        var renderer = go.AddComponent<T>();
        // Every call builds a new Material, so no two renderers made here share one.
        renderer.sharedMaterial = new Material((Shader)null);
        return renderer;
    }

    /// <summary>
    /// The completion particle lives on an active child named "Complete" at the given root's
    /// origin. It is separate from the root, so each kit's control gets its own.
    /// </summary>
    static ParticleSystem SnackParticle(GameObject root) { return SnackObj(root, "Complete", Vector3.zero).AddComponent<ParticleSystem>(); }

    static T SnackPrefab<T>(string path, Vector3 at) where T : Component
    {
        // The prefab root is placed in world space. The returned component is the one added to
        // that root, and callers reach the root again through its gameObject.
        GameObject root = ResourceStore.NewPrefab(path);
        root.transform.position = at;
        return root.AddComponent<T>();
    }

    /// <summary>A box mesh of the half size, so a fruit can be cut through.</summary>
    static Mesh FruitMesh(Vector3 half)
    {
        var m = new Mesh();
        // Bit 0 of the index picks the x sign, bit 1 the y sign and bit 2 the z sign. For example,
        // i = 5 (binary 101) gives (+half.x, -half.y, +half.z). The 8 vertices are the corners of
        // a box twice the half size.
        m.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z)).ToArray();
        // Thirty-six indices make twelve triangles, two on each of the six faces. The first pair
        // covers the -z face (corners 0 to 3), the second the +z face, then -y, +y, -x and +x.
        m.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
        return m;
    }

    /// <summary>A cuttable fruit: mesh, renderer, mesh collider, kinematic body and shatter tool.</summary>
    static ShatterTool CutFruit(GameObject parent, string name, Vector3 local, Vector3 half)
    {
        GameObject go = SnackObj(parent, name, local);
        // The same Mesh object is used for drawing and for the collider, so the touched shape
        // matches the drawn one. For example, half (0.012, 0.012, 0.06) gives a 0.024 × 0.024 ×
        // 0.12 box.
        Mesh mesh = FruitMesh(half);
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        SnackRend<MeshRenderer>(go);
        go.AddComponent<MeshCollider>().sharedMesh = mesh;
        // The body is kinematic, so the fruit stays where it is placed instead of falling under
        // gravity.
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go.AddComponent<ShatterTool>();
    }

    /// <summary>The chopping board that a push part tilts and sweeps into its bowl: "Cutting", with
    /// the board's holder (RotateRoot, on its top face, the board standing at the given height), its
    /// floor (TouchBoard, reaching downhill of the fruit), the pusher's blade, the push marks and the
    /// bowl's floor below the finish mark, beyond the board's lower edge.</summary>
    static GameObject ChoppingBoard(Component push, GameObject knife, float height)
    {
        // The push component's object is the root. Parts below are placed by local offsets from
        // it, while marks are placed at world places computed from its position p. The two agree
        // only while that object and its parents carry no turn or scale.
        GameObject root = push.gameObject;
        GameObject chopping = SnackObj(root, "ChoppingBoard", Vector3.zero);
        GameObject board = SnackObj(chopping, "Board", new Vector3(0f, height, 0f));
        GameObject holder = SnackObj(board, "RotateRoot", Vector3.zero);
        GameObject touch = SnackObj(board, "TouchBoard", Vector3.zero);
        // The 0.02-thick box is centred 0.01 below the board, so its top lies flush with the
        // board's level. It is shifted 0.1 along +x, so it spans x from -0.1 to 0.3 around the
        // fruit.
        SnackBox(touch, new Vector3(0.4f, 0.02f, 0.4f)).center = new Vector3(0.1f, -0.01f, 0f);
        Vector3 p = root.transform.position, up = new Vector3(0f, height, 0f);
        // The pusher starts inactive, 0.1 toward -x and 0.16 above the board. That is the same
        // place as the PushInit mark, given no turn on the root.
        GameObject pusher = SnackObj(root, "Pusher", up + new Vector3(-0.1f, 0.16f, 0f), false);
        SnackBox(pusher, new Vector3(0.06f, 0.3f, 0.5f));
        // The bowl sits 0.45 along +x and 0.35 down, past the board's +x end. Its floor is 0.1
        // below the Finish mark at -0.25.
        GameObject bowl = SnackObj(root, "Bowl", new Vector3(0.45f, -0.35f, 0f));
        SnackBox(bowl, new Vector3(0.5f, 0.04f, 0.5f));
        Player.SetField(push, "m_PushObj", pusher);
        Player.SetField(push, "m_Board", board);
        Player.SetField(push, "m_TouchBoard", touch);
        // Left lies at +0.42 and Right at -0.1 along x, 0.15 above the board. Right shares the
        // pusher's starting x, and Left reaches past the board's far edge toward the bowl.
        Player.SetField(push, "m_Left", SnackMark(root, "Left", p + up + new Vector3(0.42f, 0.15f, 0f)));
        Player.SetField(push, "m_Right", SnackMark(root, "Right", p + up + new Vector3(-0.1f, 0.15f, 0f)));
        Player.SetField(push, "m_Knife", knife);
        Player.SetField(push, "m_FinishTrans", SnackMark(root, "Finish", p + new Vector3(0f, -0.25f, 0f)));
        Player.SetField(push, "m_Bowl", bowl.AddComponent<GameCakeCutBowlControl>());
        Player.SetField(push, "m_PushInit", SnackMark(root, "PushInit", p + up + new Vector3(-0.1f, 0.16f, 0f)));
        // PushReady is 0.14 above PushInit at the same x and z.
        Player.SetField(push, "m_PushReady", SnackMark(root, "PushReady", p + up + new Vector3(-0.1f, 0.3f, 0f)));
        Player.SetField(push, "m_PushGuideTrans", SnackMark(root, "PushGuide", p + up + new Vector3(0f, 0.15f, 0f)));
        Player.SetField(push, "m_ChoppingBoard", chopping);
        // The returned RotateRoot is the board's holder, and callers put the fruit under it.
        // Everything else built here reaches the push component only through the fields set above.
        return holder;
    }

    /// <summary>
    /// This camera tilt is 30° down, with yaw 180° so it faces world -z. The banana and apple peel
    /// cameras and the fruit bowl camera share it.
    /// </summary>
    static readonly Vector3 PeelCamera = new Vector3(30f, 180f, 0f);

    // ---------------------------------------------------------------- fruit

    /// <summary>The banana to peel (four peel clips) and the board it is sliced on and pushed off.</summary>
    static void BananaKits()
    {
        // The peel kit stands at world (-1.65, 0.8, -1.65), above FruitCorner's x and 0.086
        // farther toward +z.
        var peel = SnackPrefab<GameCakeBananaPeel>("cake_banana_peel", new Vector3(-1.65f, 0.8f, -1.65f));
        GameObject root = peel.gameObject;
        GameObject skin = SnackObj(root, "Banana", Vector3.zero);
        // The four peel stages are 0.2 s clips on the skin, named step_01 to step_04.
        Clips(skin, 0.2f, "step_01", "step_02", "step_03", "step_04");
        Player.SetField(peel, "m_GuidePos", skin.transform);
        // The touch box is 0.15 along x and 0.05 in the other two directions.
        Player.SetField(peel, "m_Collider", SnackBox(skin, new Vector3(0.15f, 0.05f, 0.05f)));
        // The camera stands 0.3 toward +z and 0.2 above the peel kit and looks back toward -z.
        Player.SetField(peel, "m_CameraInit", SnackMark(root, "CameraInit", new Vector3(-1.65f, 1.0f, -1.35f), PeelCamera));

        // The cut control stands 0.45 above the floor. Its board at height 0.185 puts the board's
        // top at 0.635 in world y.
        var cutControl = SnackPrefab<GameCakeBananaCutControl>("cake_banana_cut", new Vector3(-1.65f, 0.45f, -1.74f));
        GameObject cutRoot = cutControl.gameObject;
        GameObject chopping = SnackObj(cutRoot, "Cutting", Vector3.zero);
        // The cut and push components share the "Cutting" object at the cut root's origin.
        // ChoppingBoard therefore builds the board around that same point.
        var cut = chopping.AddComponent<GameCakeBananaCut>();
        var push = chopping.AddComponent<GameCakeBananaPush>();
        // The knife starts inactive. The same object goes to the push part, through ChoppingBoard,
        // and to the cut part.
        GameObject knife = SnackObj(chopping, "Knife", Vector3.zero, false);
        // The board's top is where InitBanana lays the banana (along its own z), and the cut marks
        // run along it, facing back so slices come off in front.
        ShatterTool fruit = CutFruit(ChoppingBoard(push, knife, 0.185f), "BananaBody", Vector3.zero, new Vector3(0.012f, 0.012f, 0.06f));
        // The cut line's centre is a world place 0.019 above the board's top at 0.635.
        Vector3 at = new Vector3(-1.615f, 0.654f, -1.6685f);
        Quaternion turn = Quaternion.Euler(2.8594f, -78.72623f, 65.43277f);
        var points = new List<Transform>();
        // Three marks are spaced 0.02 apart along the turned z axis. All lie within the banana's
        // ±0.06 half length.
        foreach (float z in new[] { -0.02f, 0f, 0.02f })
        {
            Transform mark = SnackMark(cutRoot, "Cut", at + turn * new Vector3(0f, 0f, z));
            // SnackMark left the mark at zero rotation. Here it takes the banana's turn, then 90°
            // about its own y.
            mark.rotation = turn * Quaternion.Euler(0f, 90f, 0f);
            points.Add(mark);
        }
        Player.SetField(cut, "m_ShatterTool", fruit);
        Player.SetField(cut, "m_Knife", knife);
        // The guide starts at the first mark in the list, the one at z = -0.02.
        Player.SetField(cut, "m_GuideTrans", points[0]);
        Player.SetField(cut, "m_PointList", points);
        // The push camera stands above and toward +z of the cut kit, tilted 43.56° down and facing
        // world -z.
        Player.SetField(push, "m_CameraPush", SnackMark(cutRoot, "CameraPush", new Vector3(-1.509f, 1.16f, -1.261f), new Vector3(43.56f, 180f, 0f)));
        Player.SetField(cutControl, "m_Cut", cut);
        Player.SetField(cutControl, "m_Push", push);
        Player.SetField(cutControl, "m_CompleteParticle", SnackParticle(cutRoot));
    }

    /// <summary>A cut kit: the knife, the cut plane and the board with the fruit on it.</summary>
    static GameObject CutKit<T>(string path, Vector3 fruitAt) where T : Component
    {
        // Each cut kit's root stands at FruitCorner. The knife holder, the pushed board and the
        // cut plane are all placed relative to it.
        T cut = SnackPrefab<T>(path, FruitCorner);
        GameObject root = cut.gameObject;
        GameObject holder = SnackObj(root, "KnifeControl", Vector3.zero);
        var knife = holder.AddComponent<GameCakeKnifeControl>();
        // The blade is an active child at the holder's origin. The holder itself is the knife's
        // guide.
        Player.SetField(knife, "m_Knife", SnackObj(holder, "Blade", Vector3.zero));
        Player.SetField(knife, "m_GuideTrans", holder.transform);
        // Every cut kit gets the same push component type, whichever fruit it holds.
        var push = SnackObj(root, "Cutting", Vector3.zero).AddComponent<GameCakeKiwiPushControl>();
        // The push knife starts inactive, and a height of 0 puts the board at the kit's root. The
        // fruit is therefore placed directly on RotateRoot at fruitAt.
        GameObject board = ChoppingBoard(push, SnackObj(root, "PushKnife", Vector3.zero, false), 0f);
        // Every cut fruit here is a 0.06 cube.
        CutFruit(board, "Fruit", fruitAt, Vector3.one * 0.03f);
        Player.SetField(cut, "m_Push", push);
        // The cut plane lies 0.034 above FruitCorner. The apple's fruitAt of (0, 0.034, 0) puts
        // its cube's centre at that height.
        Player.SetField(cut, "m_CutPlane", SnackMark(root, "CutPlane", FruitCorner + new Vector3(0f, 0.034f, 0f)));
        // m_RotateRoot receives the RotateRoot holder that ChoppingBoard returned.
        Player.SetField(cut, "m_RotateRoot", board);
        Player.SetField(cut, "m_CompleteParticle", SnackParticle(root));
        // The apple cut control is the only one not given m_KnifeControl. Its knife holder is
        // still built.
        if (!(cut is GameCakeAppleCutControl)) Player.SetField(cut, "m_KnifeControl", knife);
        return root;
    }

    /// <summary>The apple with its peeler (frame-stepped clips) and the apple's cut board.</summary>
    static void AppleKits()
    {
        // The apple peel kit stands 0.825 high, at the banana peel kit's x and z.
        var peel = SnackPrefab<GameCakeApplePeelControl>("cake_apple_peel", new Vector3(-1.65f, 0.825f, -1.65f));
        GameObject root = peel.gameObject;
        CCFrameAniamtion tool = SnackObj(root, "Peeler", Vector3.zero).AddComponent<CCFrameAniamtion>();
        CCFrameAniamtion apple = SnackObj(root, "Apple", Vector3.zero).AddComponent<CCFrameAniamtion>();
        // The peeler and the apple each carry a frame animation and the same pair of 0.2 s clips,
        // play and end.
        Clips(tool.gameObject, 0.2f, "play", "end");
        Clips(apple.gameObject, 0.2f, "play", "end");
        Player.SetField(peel, "m_Animation_Tool", tool);
        Player.SetField(peel, "m_Animation_Apple", apple);
        // The drag target is the apple's transform. No collider is added to it here.
        Player.SetField(peel, "m_DragCollider", apple.transform);
        Player.SetField(peel, "m_RotateTrans", root.transform);
        Player.SetField(peel, "m_GuideTrans", root.transform);
        Player.SetField(peel, "m_CompleteParticle", SnackParticle(root));
        Player.SetField(peel, "m_CameraInit", SnackMark(root, "CameraInit", new Vector3(-1.65f, 1.0f, -1.35f), PeelCamera));

        // CutKit returns the prefab root. GetComponent finds the apple cut control that
        // SnackPrefab added there.
        GameObject cut = CutKit<GameCakeAppleCutControl>("cake_apple_cut", new Vector3(0f, 0.034f, 0f));
        // The two cut marks stand 0.2 above the corner and 0.005 toward +x. They lie 0.015 on
        // either side in z, so 0.03 apart.
        Player.SetField(cut.GetComponent<GameCakeAppleCutControl>(), "m_CutPos_01", SnackMark(cut, "CutPos1", FruitCorner + new Vector3(0.005f, 0.2f, 0.015f)));
        Player.SetField(cut.GetComponent<GameCakeAppleCutControl>(), "m_CutPos_02", SnackMark(cut, "CutPos2", FruitCorner + new Vector3(0.005f, 0.2f, -0.015f)));
    }

    /// <summary>A peel kit (kiwi, mango): the fruit that turns and the peeler that follows it.</summary>
    static T PeelKit<T>(string path, out GameObject fruit) where T : Component
    {
        // Kiwi and mango peel kits share the world place (-1.65, 0.93, -1.79).
        T peel = SnackPrefab<T>(path, new Vector3(-1.65f, 0.93f, -1.79f));
        GameObject root = peel.gameObject;
        fruit = SnackObj(root, "Fruit", Vector3.zero);
        // The peeler starts inactive, 0.045 toward +z of the fruit's centre.
        GameObject tool = SnackObj(root, "Peeler", new Vector3(0f, 0f, 0.045f), false);
        var peeler = tool.AddComponent<GameCakeKiwiTool>();
        // The peeler carries its own cut transform and looks at the fruit. Since the fruit is
        // m_Rotate, the peeler aims at whatever turns.
        Player.SetField(peeler, "m_CutTrans", tool.transform);
        Player.SetField(peeler, "m_LookTrans", fruit.transform);
        Player.SetField(peel, "m_Tool", peeler);
        Player.SetField(peel, "m_Rotate", fruit);
        Player.SetField(peel, "m_GuideTrans", root.transform);
        return peel;
    }

    /// <summary>The kiwi: eight peel segments, two on each of four faces, then its cut board.</summary>
    static void KiwiKits()
    {
        var peel = PeelKit<GameCakeKiwiControl>("cake_kiwi_peel", out GameObject fruit);
        // PeelRoot is an empty child at the peel kit's root. Segments are made under the fruit
        // instead, so they turn with it.
        Player.SetField(peel, "m_PeelRoot", SnackObj(peel.gameObject, "PeelRoot", Vector3.zero));
        float[] faces = { 0f, 124f, -142f, -46f };
        for (int n = 1; n <= 8; n++)
        {
            // Segments pair up by (n - 1) / 2. Segments 1 and 2 get face 0°, 3 and 4 get 124°, 5
            // and 6 get -142°, and 7 and 8 get -46°. The inverse turns the offset by minus that
            // yaw.
            Quaternion back = Quaternion.Inverse(Quaternion.Euler(0f, faces[(n - 1) / 2], 0f));
            // Odd segments sit at x -0.006 and even ones at +0.006, so each pair straddles its
            // face 0.012 apart. The pair lies 0.03 out from the fruit's centre. For n = 3,
            // (-0.006, 0, 0.03) is turned -124° about y.
            GameObject seg = SnackObj(fruit, "Segment" + n, back * new Vector3(n % 2 == 1 ? -0.006f : 0.006f, 0f, 0.03f));
            // Each segment takes the same turn as its offset, so its thin 0.004 box depth stays
            // pointed out from the fruit.
            seg.transform.localRotation = back;
            Clips(seg, 0.1f, "peel");
            // The segment's animation and collider share the index n. It runs from 1 to 8, not
            // from 0.
            seg.AddComponent<GameCakeKiwiAnimation>().index = n;
            seg.AddComponent<GameCakeKiwiCollider>().index = n;
            SnackBox(seg, new Vector3(0.01f, 0.08f, 0.004f));
        }
        CutKit<GameCakeKiwiCutControl>("cake_kiwi_cut", Vector3.zero);
    }

    /// <summary>The mango: five peel clips, one a face, then its cut board.</summary>
    static void MangoKits()
    {
        var peel = PeelKit<GameCakeMangoControl>("cake_mango_peel", out GameObject fruit);
        // The mango's five cut clips sit on the turning fruit, at 0.1 s each.
        Clips(fruit, 0.1f, "cut_01", "cut_02", "cut_03", "cut_04", "cut_05");
        // The touch box is on a separate Body child at the kit's root, not under the turning
        // fruit.
        Player.SetField(peel, "m_Collider", SnackBox(SnackObj(peel.gameObject, "Body", Vector3.zero), new Vector3(0.06f, 0.08f, 0.06f)));
        CutKit<GameCakeMangoCutControl>("cake_mango_cut", Vector3.zero);
    }

    /// <summary>Five strawberries in a row, cut one by one at the knife's place on the board.</summary>
    static void StrawberryKit()
    {
        var cut = SnackPrefab<GameCakeStrawberryControl>("cake_strawberry_cut", FruitCorner);
        GameObject root = cut.gameObject;
        Transform at = SnackMark(root, "CutPos", FruitCorner + new Vector3(0f, 0.03f, 0f));
        // Five berries lie 0.1 apart along local x, from 0 to 0.4, and 0.2 toward +z, each a 0.03
        // cube. All share the name "Berry", so only the list order, index 0 to 4 by rising x,
        // tells them apart.
        Player.SetField(cut, "m_StrawBerryList", Enumerable.Range(0, 5).Select(i => CutFruit(root, "Berry", new Vector3(0.1f * i, 0f, 0.2f), Vector3.one * 0.015f)).ToList());
        Player.SetField(cut, "m_Knife", SnackObj(root, "Knife", Vector3.zero));
        foreach (string mark in new[] { "m_CutPos", "m_TransformInit", "m_GuideTrans", "m_CameraReady" }) Player.SetField(cut, mark, at);
        // The board is a 0.3-square, 0.02-thick box 0.005 above the kit's root.
        SnackBox(SnackObj(root, "Board", new Vector3(0f, 0.005f, 0f)), new Vector3(0.3f, 0.02f, 0.3f));
        Player.SetField(cut, "m_StrawberryParent", root.transform);
        Player.SetField(cut, "m_CompleteParticle", SnackParticle(root));
        // The start camera stands 0.516 toward +z and 0.374 above the corner, tilted 49° down.
        Player.SetField(cut, "m_CameraInit", SnackMark(root, "CameraInit", new Vector3(-1.65f, 0.957f, -1.441f), new Vector3(49f, 180f, 0f)));
    }

    /// <summary>The bowl of cut fruit that is dragged over the mixing bowl and tipped into it.</summary>
    static void FruitBowlKit(CakeJuiceType fruitType)
    {
        // The prefab root is placed at world zero. Local offsets under it, such as the holder at
        // holderAt, therefore equal world places, and the world marks below line up with the
        // holder.
        Vector3 holderAt = new Vector3(-1f, 0.8f, -1.2f);
        // The prefab's path comes from the fruit type's GetFlourPrefabsName.
        var bowl = SnackPrefab<GameCakeFourFruitControl>(fruitType.GetFlourPrefabsName(), Vector3.zero);
        GameObject root = bowl.gameObject;
        // The camera stands 0.3 above and 0.4 toward +z of the holder. The same mark serves as
        // both the start and the play camera.
        Transform cam = SnackMark(root, "Camera", new Vector3(-1f, 1.1f, -0.8f), PeelCamera);
        GameObject holder = SnackObj(root, "Holder", holderAt);
        GameObject fruit = SnackObj(holder, "Fruit", Vector3.zero);
        // The fruit piece is kinematic, so it stays in the bowl until something moves it.
        SnackObj(fruit, "Piece", Vector3.zero).AddComponent<Rigidbody>().isKinematic = true;
        Player.SetField(bowl, "m_MoveObj", holder);
        Player.SetField(bowl, "m_Bowl", SnackObj(holder, "Bowl", Vector3.zero));
        Player.SetField(bowl, "m_PourRoot", fruit);
        // The drag box is a 0.08 cube on the holder, so it moves with the bowl being dragged.
        Player.SetField(bowl, "m_DragCollider", SnackBox(holder, Vector3.one * 0.08f));
        // The guide is a separate object at the holder's starting place. It stays there while the
        // holder moves.
        Player.SetField(bowl, "m_GuideObj", SnackObj(root, "Guide", holderAt));
        Player.SetField(bowl, "m_DragPlayTrans", SnackMark(root, "Play", holderAt + new Vector3(0.1f, -0.05f, 0f)));
        Player.SetField(bowl, "m_CameraInit", cam);
        Player.SetField(bowl, "m_CameraPlay", cam);
        // Along x from the holder, the drag marks run: start place -0.3, drag start -0.1, drag
        // target +0.05 and play place +0.1. The play place is also 0.05 lower.
        Player.SetField(bowl, "m_DragInit", SnackMark(root, "DragInit", holderAt + new Vector3(-0.3f, 0.05f, 0f)));
        Player.SetField(bowl, "m_DragStart", SnackMark(root, "DragStart", holderAt + new Vector3(-0.1f, 0.05f, 0f)));
        Player.SetField(bowl, "m_DragTag", SnackMark(root, "DragTag", holderAt + new Vector3(0.05f, 0f, 0f)));
    }

    // ---------------------------------------------------------------- drinks

    /// <summary>The blender chooser, each juice type's bowl, the milk carton and both juicers.</summary>
    static void JuiceKits()
    {
        GameObject chooser = ResourceStore.NewPrefab("cake_juice_blender_ui");
        // RectTransform and Canvas are added before the buttons are made, so SnackObj gives the
        // buttons RectTransforms.
        chooser.AddComponent<RectTransform>();
        chooser.AddComponent<Canvas>();
        var choice = chooser.AddComponent<GameCakeStirrerUIControl>();
        // The manual and electric buttons sit 150 units either side of the chooser's centre.
        Player.SetField(choice, "m_ButtonManual", SnackObj(chooser, "Manual", new Vector3(-150f, 0f, 0f)).AddComponent<CCButton>());
        Player.SetField(choice, "m_ButtonElectric", SnackObj(chooser, "Electric", new Vector3(150f, 0f, 0f)).AddComponent<CCButton>());

        // One bowl is made for each juice type except Milk, under the name from that type's
        // GetJuicePrefabsName. All stand at JuicerSpot.
        foreach (CakeJuiceType type in System.Enum.GetValues(typeof(CakeJuiceType)))
        {
            if (type == CakeJuiceType.Milk) continue;
            var bowl = ResourceStore.NewPrefab(type.GetJuicePrefabsName()).AddComponent<GameCakeJuiceBowl>();
            bowl.transform.position = JuicerSpot;
            // The move object carries the bowl and the pour root, and the fruit sits under the
            // pour root. This mirrors the fruit bowl kit's holder, bowl and fruit.
            GameObject move = SnackObj(bowl.gameObject, "Move", Vector3.zero), pour = SnackObj(move, "Pour", Vector3.zero);
            SnackObj(pour, "Fruit", Vector3.zero).AddComponent<Rigidbody>().isKinematic = true;
            Player.SetField(bowl, "m_MoveObj", move);
            Player.SetField(bowl, "m_Bowl", SnackObj(move, "Bowl", Vector3.zero));
            Player.SetField(bowl, "m_PourRoot", pour);
        }

        // The milk carton takes Milk's juice prefab name, stands at JuicerSpot, and gets a 1.5 s
        // pour clip.
        GameObject milk = ResourceStore.NewPrefab(CakeJuiceType.Milk.GetJuicePrefabsName());
        milk.transform.position = JuicerSpot;
        Clips(milk, 1.5f, "pour");
        GameObject flow = SnackObj(milk, "Flow", Vector3.zero);
        SnackRend<MeshRenderer>(flow);
        var uv = flow.AddComponent<GameUVAnimation>();
        // The flow's UV animation runs to the value 1 over 0.5 s.
        Player.SetField(uv, "m_EndValue", 1f);
        Player.SetField(uv, "m_Time", 0.5f);
        Player.SetField(milk.AddComponent<GameCakeJuiceMilk>(), "m_Box", SnackObj(milk, "Box", Vector3.zero));
        // GetComponent returns the milk control added on the line above. That control gets the
        // flow's UV animation next to its box.
        Player.SetField(milk.GetComponent<GameCakeJuiceMilk>(), "m_UVAni", uv);

        // Only the manual juicer's returned root gets a crank. It sits 0.15 up and 0.1 toward +z,
        // and its control turns the crank itself.
        JuicerKit("cake_juice_electric");
        GameObject crank = SnackObj(JuicerKit("cake_juice_manual"), "Crank", new Vector3(0f, 0.15f, 0.1f));
        Player.SetField(crank.AddComponent<GameJuiceManaualControl>(), "m_RotateTrans", crank.transform);
    }

    /// <summary>A juicer: the jug (its floor, its open, close and blend clips), the fruit root, the switch.</summary>
    static GameObject JuicerKit(string path)
    {
        GameObject root = ResourceStore.NewPrefab(path);
        root.transform.position = JuicerSpot;
        // The switch sits at (0.08, 0.03, 0.1) from the juicer root. The jug is at the root
        // itself.
        GameObject switchObj = SnackObj(root, "Switch", new Vector3(0.08f, 0.03f, 0.1f)), jug = SnackObj(root, "Juicer", Vector3.zero);
        Clips(switchObj, 0.2f, "on", "off");
        var switchControl = switchObj.AddComponent<GameCakeSwitchControl>();
        Player.SetField(switchControl, "m_MeshRender", SnackRend<MeshRenderer>(switchObj));
        // The switch's renderer is set into it before the Wire call on it.
        Wire(switchControl);
        var juicer = root.AddComponent<GameCakeJuiceControl>();
        // The jug's floor is a thin 0.2-square box.
        SnackBox(jug, new Vector3(0.2f, 0.02f, 0.2f));
        Clips(jug, 0.3f, "open_01", "close");
        Clips(jug, 0.2f, "rotate_start", "rotate_end");
        // The jug gets three Clips calls. m_Juicer receives only the value of the last, the 1 s
        // rotate_loop call.
        Player.SetField(juicer, "m_Juicer", Clips(jug, 1f, "rotate_loop"));
        Player.SetField(juicer, "m_RotateFruitRoot", SnackObj(root, "Fruit", Vector3.zero));
        Player.SetField(juicer, "m_SwitchTrans", switchObj.transform);
        Player.SetField(juicer, "m_SwitchControl", switchControl);
        // The completion particle sits on the jug, not on a separate "Complete" child.
        Player.SetField(juicer, "m_CompleteParticle", jug.AddComponent<ParticleSystem>());
        return root;
    }

    /// <summary>The stage's four slots, each a GameCupCakePourItem or GameDrinkPourItem.</summary>
    static T[] CupSlots<T>(GameObject over) where T : Component
    {
        // One slot is made for each of the four CupSpots, in order. The slot index runs from 0 to
        // 3, while the drag buttons count from 1.
        return CupSpots.Select((p, i) =>
        {
            // CupSpots serve as local offsets under the stage object, and each slot carries a 0.05
            // touch cube.
            GameObject slot = SnackObj(over, "Slot" + i, p);
            SnackBox(slot, Vector3.one * 0.05f);
            T item = slot.AddComponent<T>();
            Player.SetField(item, "m_Index", i);
            return item;
        }).ToArray();
    }

    /// <summary>A side panel of drag buttons "Button1".."ButtonN", the first one the guide points from.</summary>
    static void DragPanel<TControl, TButton>(string path, int count) where TControl : Component where TButton : Component
    {
        // RectTransform and Canvas are added before RightUI, so RightUI and every button under it
        // get RectTransforms.
        GameObject ui = ResourceStore.NewPrefab(path);
        ui.AddComponent<RectTransform>();
        ui.AddComponent<Canvas>();
        GameObject right = SnackObj(ui, "RightUI", Vector3.zero);
        GameObject first = null;
        for (int i = 1; i <= count; i++)
        {
            // Buttons stack 80 units apart down from y 330. Button 1 is at 250 and button 4 at 10,
            // and cutters 5 and 6 fall to -70 and -150.
            GameObject button = SnackObj(right, "Button" + i, new Vector3(500f, 330f - 80f * i, 10f));
            Player.SetField(button.AddComponent<TButton>(), "m_Icon", SnackObj(button, "Icon", Vector3.zero));
            // GetComponent finds the button component added on the line above. Its m_Index is the
            // 1-based i.
            Player.SetField(button.GetComponent<TButton>(), "m_Index", i);
            // The ?? keeps the first button made, Button1. With a count of 0, mFirstButton would
            // be left null.
            first = first ?? button;
        }
        // The control is added after every button exists, and its fields are set right away.
        Player.SetField(ui.AddComponent<TControl>(), "m_RightUI", right);
        Player.SetField(ui.GetComponent<TControl>(), "mFirstButton", first);
    }

    /// <summary>A glass or paper cup that fills in half a second, with its fill (a renderer) and fill effect.</summary>
    static void FillingCup(string path)
    {
        GameObject cup = ResourceStore.NewPrefab(path);
        // The fill clip lasts 0.5 s. The fill's particle becomes the cup's completion effect.
        GameObject fill = SnackObj(cup, "Fill", Vector3.zero);
        Clips(fill, 0.5f, "fill");
        SnackRend<MeshRenderer>(fill);
        // Glasses and paper cups both get this same pour item type.
        Player.SetField(cup.AddComponent<GameButterPourItem>(), "m_CompleteEffect", fill.AddComponent<ParticleSystem>());
    }

    /// <summary>The glass stage (slots, juicer jug with its pour clips, juice renderers), its glass panel and the glasses.</summary>
    static void DrinkKits()
    {
        GameObject over = ResourceStore.NewPrefab("drink_over");
        var control = over.AddComponent<GameDrinkOverControl>();
        // The slots go straight into the public field. Every other part reaches the control
        // through SetField.
        control.m_DrinkPourItems = CupSlots<GameDrinkPourItem>(over);
        GameObject juicer = SnackObj(over, "Juicer", Vector3.zero, false);
        var extrude = juicer.AddComponent<GameDrinkJuicerExtrudeItem>();
        // The empty string gives the unnumbered first clip. The names run manual_juicer_cup, then
        // manual_juicer_cup0 to manual_juicer_cup2, each 0.4 s, and the same for juice_into.
        string[] turns = { "", "0", "1", "2" };
        Player.SetField(extrude, "m_AnimationJuicesExtrude", Clips(SnackObj(juicer, "Extrude", Vector3.zero), 0.4f, turns.Select(n => "manual_juicer_cup" + n).ToArray()));
        Player.SetField(extrude, "m_AnimationJuices", Clips(SnackObj(juicer, "Juice", Vector3.zero), 0.4f, turns.Select(n => "juice_into" + n).ToArray()));
        Player.SetField(control, "m_BatterExtrude", extrude);
        // The inactive jug carries a 0.03 touch cube and is also the guide's target.
        Player.SetField(control, "mBatterExtrudeCollider", SnackBox(juicer, Vector3.one * 0.03f));
        Player.SetField(control, "guideTrans", juicer.transform);
        // The juice skinned renderer goes on the stage object itself, and the butter's goes on its
        // own child.
        Player.SetField(control, "m_JuiceMeshRenderer", SnackRend<SkinnedMeshRenderer>(over));
        Player.SetField(control, "m_ButterRenderer", SnackRend<SkinnedMeshRenderer>(SnackObj(over, "Butter", Vector3.zero)));
        DragPanel<GameDrinkItemUIControl, GameDrinkPourItemButton>("JuiceGlass_UI", GlassChoices);
        // The D2 format gives glass names cake@juice_cup_01 to cake@juice_cup_04.
        for (int i = 1; i <= GlassChoices; i++) FillingCup(string.Format("cake@juice_cup_{0:D2}", i));
    }

    // ---------------------------------------------------------------- cupcakes

    /// <summary>The paper-cup stage (slots, piping bag), its cup panel, the cups and their baked cakes.</summary>
    static void CupcakeKits()
    {
        GameObject over = ResourceStore.NewPrefab("cupcake_over");
        var control = over.AddComponent<GameCupCakeOverControl>();
        control.m_CupCakePourItems = CupSlots<GameCupCakePourItem>(over);
        GameObject bag = SnackObj(over, "Bag", Vector3.zero, false);
        var extrude = bag.AddComponent<GameCakeCupcakeBatterExtrudeItem>();
        // The bag gets two Clips calls. m_AnimationBatter receives only the second, the 0.2 s
        // cupcake_batter_extrude0.
        Clips(bag, 0.5f, "cupcake_batter_extrude");
        Player.SetField(extrude, "m_AnimationBatter", Clips(bag, 0.2f, "cupcake_batter_extrude0"));
        Player.SetField(control, "m_BatterExtrude", extrude);
        // The inactive bag carries the 0.03 touch cube and is the guide target.
        Player.SetField(control, "mBatterExtrudeCollider", SnackBox(bag, Vector3.one * 0.03f));
        Player.SetField(control, "guideTrans", bag.transform);
        DragPanel<GameCupCakeItemUIControl, GameCupCakePourItemButton>("CupCakePourItem_UI", PaperCupChoices);
        for (int i = 1; i <= PaperCupChoices; i++)
        {
            // Paper cups use three-digit numbers, CupCake_PourItem_001 to 004. Their baked cakes
            // use two, cake@baking_cupcake_cake_01 to 04.
            FillingCup(string.Format("CupCake_PourItem_{0:D3}", i));
            CupcakeCake(i);
        }
    }

    /// <summary>The baked cupcake of paper cup i.</summary>
    static void CupcakeCake(int i)
    {
        GameObject cake = ResourceStore.NewPrefab(string.Format("cake@baking_cupcake_cake_{0:D2}", i));
        var baking = cake.AddComponent<GameCakeBakingItem>();
        // The baking item's renderer sits on a child named "batter". Its end effect sits on the
        // cake root.
        Player.SetField(baking, "m_Render", SnackRend<MeshRenderer>(SnackObj(cake, "batter", Vector3.zero)));
        Player.SetField(baking, "m_EndEffect", cake.AddComponent<ParticleSystem>());
    }

    // ---------------------------------------------------------------- cookies and doughnuts

    /// <summary>The parts the cookie and doughnut dough stages share, by the field names both use:
    /// camera marks, the dough bowl, the cut parent ("Cut") and the plate.</summary>
    static T DoughStage<T>(string path, out GameObject cut, out GameObject plate) where T : Component
    {
        GameObject prefab = ResourceStore.NewPrefab(path);
        T control = prefab.AddComponent<T>();
        // The camera stands 0.7 up and 0.6 toward -z, tilted 50° down so it faces the stage's +z.
        Transform cam = SnackObj(prefab, "Camera", new Vector3(0f, 0.7f, -0.6f)).transform;
        cam.eulerAngles = new Vector3(50f, 0f, 0f);
        GameObject bowl = SnackObj(prefab, "Bowl", Vector3.zero, false);
        cut = SnackObj(prefab, "Cut", Vector3.zero, false);
        // The plate stands 0.1 toward +x and 0.15 toward +z. Its completion particle is on the
        // plate itself.
        plate = SnackObj(prefab, "Plate", new Vector3(0.1f, 0f, 0.15f));
        // All five fields share the one camera transform, including both edge marks.
        foreach (string mark in new[] { "m_CameraInitPos", "m_CameraPlanPos", "m_GuideTrans", "m_EdgeLeft", "m_EdgeRight" }) Player.SetField(control, mark, cam);
        Player.SetField(control, "m_Bowl", bowl);
        Player.SetField(control, "m_DoughCompleteParticle", bowl.AddComponent<ParticleSystem>());
        Player.SetField(control, "m_PlateObj", plate);
        Player.SetField(control, "m_CompleteParticle", plate.AddComponent<ParticleSystem>());
        Player.SetField(control, "m_FlattenDoughRenderer", SnackRend<MeshRenderer>(SnackObj(prefab, "Flat", Vector3.zero)));
        Player.SetField(control, "m_DoughRenderer", SnackRend<MeshRenderer>(bowl));
        return control;
    }

    /// <summary>Where the dough pieces lie on the rolled dough.</summary>
    static Vector3 DoughSpot(int i) { return new Vector3(-0.15f + 0.06f * i, 0f, 0f); }

    static GameObject RollingPin(GameObject prefab)
    {
        // The rolling pin gets 0.3 s in and out clips and a 0.5 s loop. Both dough stages read an
        // Animation from the object returned.
        GameObject roll = SnackObj(prefab, "Roll", Vector3.zero);
        Clips(roll, 0.3f, "in", "out");
        Clips(roll, 0.5f, "loop");
        return roll;
    }

    /// <summary>The cookie dough stage (six cut spots, six plate places), its cutter panel, each
    /// cutter with its cut dough and cut-out, and each baked cookie (its dough, and its baked look over it, in the recipe's colour).</summary>
    static void CookieKits()
    {
        var control = DoughStage<GameFlattenTheCokiesControl>("flatten_the_cookie", out GameObject cut, out GameObject plate);
        control.m_CookieTrans = Enumerable.Range(0, 6).Select(i =>
        {
            // Each of the six spots carries a 0.05 touch cube and a tag indexed 0 to 5. Its only
            // child is the Dough renderer.
            GameObject spot = SnackObj(cut, "Spot" + i, DoughSpot(i));
            SnackBox(spot, Vector3.one * 0.05f);
            spot.AddComponent<GameCookieDoughColliderTag>().m_Index = i;
            SnackRend<MeshRenderer>(SnackObj(spot, "Dough", Vector3.zero));
            return spot.transform;
        }).ToArray();
        Player.SetField(control, "m_CookieDoughRenderers", control.m_CookieTrans.Select(t => t.GetChild(0).GetComponent<Renderer>()).ToArray());
        Player.SetField(control, "m_CookieBakeRenderers", control.m_CookieTrans.Select(t => t.GetChild(0).GetComponent<Renderer>()).ToArray());
        Player.SetField(control, "m_CookieAnimation", RollingPin(control.gameObject).GetComponent<Animation>());
        Player.SetField(control, "m_CutCookieParentObj", cut);
        // All six plate places sit at the plate's origin.
        Player.SetField(control, "m_CookiePlateTrans", Enumerable.Range(0, 6).Select(i => SnackObj(plate, "Place" + i, Vector3.zero).transform).ToArray());
        DragPanel<GameCookieMouleControl, GameCookieMouleButton>("CookiesMould_UI", CutterChoices);
        CutterPieces();
    }

    /// <summary>Each cutter's cut dough and cut-out, and each baked cookie.</summary>
    static void CutterPieces()
    {
        for (int i = 1; i <= CutterChoices; i++)
        {
            // For cutter i, the D3 format gives the names cake@dough_cookie001,
            // cake@dough_cookie001_shear and cake@dough_cookie001_shear_01. Each gets a
            // MeshRenderer.
            foreach (string piece in new[] { "cake@dough_cookie{0:D3}", "cake@dough_cookie{0:D3}_shear", "cake@dough_cookie{0:D3}_shear_01" })
                SnackRend<MeshRenderer>(ResourceStore.NewPrefab(string.Format(piece, i)));
            GameObject baked = ResourceStore.NewPrefab(string.Format("cake@bake_cookie_{0:D3}", i));
            // The batter renderer is both the baking item's bake renderer and the colour part's
            // bakery renderer. The dough renderer is a separate child.
            MeshRenderer look = SnackRend<MeshRenderer>(SnackObj(baked, "batter", Vector3.zero));
            Player.SetField(baked.AddComponent<GameCookieBakingItem>(), "m_BakeRenderer", look);
            var colour = baked.AddComponent<GameCookiesColor>();
            // The colour part's index is the 1-based cutter number.
            Player.SetField(colour, "m_Index", i);
            Player.SetField(colour, "m_DoughtRenderer", SnackRend<MeshRenderer>(SnackObj(baked, "dough", Vector3.zero)));
            Player.SetField(colour, "m_BakeryRenderer", look);
        }
    }

    /// <summary>The doughnut dough stage (four ring pieces, the ring cutter, four plate rings) and the
    /// frying stage (oil with four slots, the plate with four rings).</summary>
    static void DoughnutKits()
    {
        var control = DoughStage<GameFlattenTheDoughControl>("flatten_the_dough", out GameObject cut, out GameObject plate);
        GameObject prefab = control.gameObject;
        // The Cutter stands 0.15 toward +x and 0.1 toward -z inside Tools. Tools goes to
        // m_PlanTools and the Cutter to m_DoughtToolParent.
        GameObject tools = SnackObj(prefab, "Tools", Vector3.zero), tool = SnackObj(tools, "Cutter", new Vector3(0.15f, 0f, -0.1f));
        Clips(SnackObj(tool, "Blade", Vector3.zero), 0.2f, "up", "down");
        Transform[] pieces = Enumerable.Range(0, 4).Select(i =>
        {
            // Four pieces indexed 0 to 3 sit at DoughSpot places, each with a 0.05 touch cube.
            // Each piece is marked with the doughnut recipe type.
            GameObject piece = SnackObj(cut, "Piece" + i, DoughSpot(i));
            SnackBox(piece, Vector3.one * 0.05f);
            var snack = piece.AddComponent<GameSnacksCollider>();
            Player.SetField(snack, "m_Index", i);
            Player.SetField(snack, "m_RecipeType", RecipeType.RecipeType_Donuts);
            Player.SetField(snack, "m_DoughRenderer", SnackRend<MeshRenderer>(piece));
            return piece.transform;
        }).ToArray();
        Player.SetField(control, "m_SubDoughRenderer", pieces.Select(p => p.GetComponent<Renderer>()).ToArray());
        Player.SetField(control, "m_DoughnutAnimation", RollingPin(prefab).GetComponent<Animation>());
        Player.SetField(control, "m_DragCollider", SnackBox(tool, Vector3.one * 0.06f));
        // The limit mark lies 1 unit below the stage's root.
        Player.SetField(control, "m_LimitTran", SnackObj(prefab, "Limit", Vector3.down).transform);
        Player.SetField(control, "m_DoughTrans", pieces);
        // Four inactive plate rings lie 0.05 apart along x, from 0 to 0.15.
        Player.SetField(control, "m_DoughShearTrans", Enumerable.Range(0, 4).Select(i => SnackObj(plate, "Ring" + i, new Vector3(0.05f * i, 0f, 0f), false).transform).ToArray());
        Player.SetField(control, "m_DoughCurParentObj", cut);
        Player.SetField(control, "m_PlanTools", tools);
        Player.SetField(control, "m_DoughtToolParent", tool);

        var fry = ResourceStore.NewPrefab("fried_donuts").AddComponent<GameFriedDoughControl>();
        GameObject fried = fry.gameObject;
        Transform cam = SnackObj(fried, "Camera", new Vector3(0f, 1.49f, -0.6f)).transform;
        cam.eulerAngles = new Vector3(50f, 0f, 0f);
        // The oil and the plate stand 0.22 apart along x, both 0.79 up, and both start inactive.
        GameObject oil = SnackObj(fried, "Oil", new Vector3(0.12f, 0.79f, 0f), false), plan = SnackObj(fried, "Plan", new Vector3(-0.1f, 0.79f, 0f), false);
        // With 0.03 × (i - 1.5), the plate places fall at -0.045, -0.015, 0.015 and 0.045, centred
        // on the plate.
        Transform[] places = Enumerable.Range(0, 4).Select(i => SnackObj(plan, "Place" + i, new Vector3(0.03f * (i - 1.5f), 0f, 0f)).transform).ToArray();
        GameObject[] rings = places.Select((p, i) =>
        {
            GameObject ring = SnackObj(p.gameObject, "Ring", Vector3.zero);
            // Each ring's tag index matches its place index, 0 to 3.
            ring.AddComponent<GameDoughColliderTag>().m_Index = i;
            Clips(ring, 0.5f, "fry");
            Player.SetField(ring.AddComponent<GameDoughnutTorusControl>(), "m_TorusRenderer", SnackRend<MeshRenderer>(ring));
            ring.AddComponent<ParticleSystem>();
            SnackBox(ring, Vector3.one * 0.04f);
            return ring;
        }).ToArray();
        // All three camera fields share the one camera mark, 1.49 up and tilted 50° down.
        foreach (string mark in new[] { "m_CameraOliPos", "m_CameraPlanPos", "m_CameraInitPos" }) Player.SetField(fry, mark, cam);
        Player.SetField(fry, "m_DoughOil", Clips(oil, 0.5f, "dough_oil"));
        // The raw and fried renderer arrays hold the same four ring renderers.
        Player.SetField(fry, "m_DoughRenderer", rings.Select(r => r.GetComponent<Renderer>()).ToArray());
        Player.SetField(fry, "m_DoughBakeRenderer", rings.Select(r => r.GetComponent<Renderer>()).ToArray());
        Player.SetField(fry, "m_OilParticle", oil.AddComponent<ParticleSystem>());
        Player.SetField(fry, "m_DoughCollider", rings.Select(r => r.GetComponent<Collider>()).ToArray());
        // The plate's collider is a 0.2 cube on the plate object, covering all four places.
        Player.SetField(fry, "m_PlateCollider", SnackBox(plan, Vector3.one * 0.2f));
        Player.SetField(fry, "m_LimitTrans", SnackObj(fried, "Limit", Vector3.down).transform);
        Player.SetField(fry, "m_DoughOilParent", oil);
        Player.SetField(fry, "m_PlanObj", plan);
        Player.SetField(fry, "m_PlanDoughPos", places);
        Player.SetField(fry, "m_PutOilComplete", plan.AddComponent<ParticleSystem>());
        Player.SetField(fry, "m_OilDoughPos", Enumerable.Range(0, 4).Select(i =>
        {
            // Oil slots sit at 0.06 × (i - 1.5), that is -0.09, -0.03, 0.03 and 0.09. Their 0.05
            // boxes leave 0.01 gaps, so no two touch areas overlap.
            GameObject slot = SnackObj(oil, "Slot" + i, new Vector3(0.06f * (i - 1.5f), 0f, 0f));
            SnackBox(slot, Vector3.one * 0.05f);
            // The oil slot's index matches the ring and place index of the same number.
            slot.AddComponent<GameOilColliderTag>().m_Index = i;
            return slot.transform;
        }).ToArray());
    }
}
