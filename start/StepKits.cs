// The host part's kits of the bakery's cake production steps: the prefabs that the step chain loads
// from Resources for the batter, pouring and baking steps, and the shop scenes with their oven.
using System.Linq;
using System.Reflection;
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The prefabs the bakery loads (PutBakeryAssets), for a job that starts in the bakery's step chain.</summary>
    public static void PutBakeryKits()
    {
        PutBakeryAssets();
    }

    /// <summary>Puts each cake step's prefab under its Resources path.</summary>
    static void PutStepKits()
    {
        // The guide gets a RectTransform, and then each of its direct children is switched off.
        // The foreach walks only the first level under the guide, so hints nested deeper keep
        // their own active state.
        GameObject guide = Kit<CakeGuide>("cake_guide").gameObject;
        guide.AddComponent<RectTransform>();
        foreach (Transform hint in guide.transform) hint.gameObject.SetActive(false);
        Kit<CakeStirrerProcess>("cake_stirrer_bar").gameObject.AddComponent<RectTransform>();
        Kit<GameCakeColorTextureControl>("CakeTextureControl");
        // Builds twelve shop scenes. The D3 format pads the number to three digits, so shop 7
        // loads "BakeryScene_007" and shop 12 loads "BakeryScene_012".
        for (int shop = 1; shop <= 12; shop++) BakeryShop(string.Format("BakeryScene_{0:D3}", shop));

        // The eggs' world position is fixed here before the three egg items are built under the
        // transform that m_EggRoot holds.
        var eggs = Kit<GameCakeEggControl>("CakeEggControl");
        eggs.transform.position = new Vector3(-0.86f, 0.55f, -1.7f);
        // ToList runs the Select at once, so Egg0, Egg1 and Egg2 are created during this call, and
        // the field receives a finished list rather than a lazy query.
        Player.SetField(eggs, "m_EggList", Enumerable.Range(0, 3).Select(i =>
        {
            // StepField reads m_EggRoot by reflection. If the component's type has no field of
            // that name, GetField yields null and the call throws.
            var egg = StepObj("Egg" + i, StepField<Transform>(eggs, "m_EggRoot")).AddComponent<GameCakeEggItem>();
            Player.SetField(egg, "m_Collider", StepGrip(egg.transform));
            Clips(Wire(egg), 0.3f, "hit_03", "pour");
            return egg;
        }).ToList());

        foreach (string pour in new[] { "sugar_pour", "cocoa_pour", "butter_pour", "chocolate_pour", "cake_fragrance_bottle", "lemon_pour", "carrot_pour",
            "cheese_pour", "cake_milk", "baker_pour", "rainbow_sprinkles_pour", "chocolatechip_pour", "rainbow_juice_pour" })
        {
            // For each pour prefab, the grip is placed under the object of its drag animation, so
            // the grip follows that object. StepPlace then lays out whatever Transform fields the
            // control holds.
            var cup = Kit<GameCakeDragPourControl>(pour);
            StepGrip(Clips(StepField<Animation>(cup, "m_DragAnimation"), 1f, "pour").transform);
            StepPlace(cup);
        }
        foreach (string weigh in new[] { "sugar_weigh", "cocoa_weigh", "bakery_weigh" })
        {
            // All three scales share one world position. The frame animation lives on a child
            // named "Scale", and the collider lives on its own "Grip" child.
            var scale = ResourceStore.NewPrefab(weigh).AddComponent<GameCakeWeighSugar>();
            scale.transform.position = new Vector3(-1.65f, 0.63f, -1.9f);
            var frames = StepObj("Scale", scale.transform).AddComponent<CCFrameAniamtion>();
            Clips(frames, 0.5f, "count");
            Player.SetField(scale, "m_FrameAnimation", frames);
            Player.SetField(scale, "m_Collider", StepGrip(scale.transform));
            Wire(scale);
        }
        foreach (string melt in new[] { "butter_melt", "chocolate_melt" }) MeltKit(melt);
        foreach (string bubble in new[] { "butter_bubble", "chocolate_bubble" })
        {
            GameObject go = ResourceStore.NewPrefab(bubble);
            // The bubble clip has only a name and a 0.5 s length, with no curves. It is the only
            // clip this kit adds without Clips.
            go.AddComponent<Animation>().clip = new AnimationClip { name = "bubble", length = 0.5f };
            go.AddComponent<GameCakeMeltBubble>();
        }

        FlourKit();
        StirrerKits();
        var heavy = ResourceStore.NewPrefab("cake_stirrer_heavy").AddComponent<GameCakeStirrerHeavyControl>();
        // The heavy stirrer's switch is a GameCakeSwitchControl, so StepSwitch gives it its on/off
        // clips but does not set m_Switch.
        Player.SetField(heavy, "m_Switch", StepSwitch<GameCakeSwitchControl>(heavy.transform));
        Player.SetField(heavy, "m_StirrerAnimation", Clips(heavy, 0.2f, "open_up", "close_down", "rotate_start", "rotate_loop", "rotate_end"));
        Wire(heavy);

        // Only the round, heart and ball shapes get pour tins. Each tin's prefab name comes from
        // GetPourPrefabsName.
        foreach (CakeShapeType shape in new[] { CakeShapeType.Round, CakeShapeType.Heart, CakeShapeType.Ball }) PourTin(shape.GetPourPrefabsName());
        var flourCup = ResourceStore.NewPrefab("cake_pour_flourcup").AddComponent<CakeFlourcupPourControl>();
        // The drag clip is on the child "Cup", and the grip is placed under that clip's object, so
        // it moves with the animated cup.
        var dragAnimation = Clips(StepObj("Cup", flourCup.transform).transform, 0.3f, "drag");
        StepGrip(dragAnimation.transform);
        Player.SetField(flourCup, "m_DragAnimation", dragAnimation);
        // m_PlayAnimation is read only after Wire(flourCup) has run. The oven and melt kits read
        // their fields in the same order.
        Clips(StepField<Animation>(Wire(flourCup), "m_PlayAnimation"), 0.5f, "play");
        StepPlace(flourCup);

        var lemon = ResourceStore.NewPrefab("lemon_zest").AddComponent<GameCakeLemonControl>();
        // Lemon and carrot use the same control type with the same 1 s "zest" clip. RubKit then
        // puts both at one spot. Passing them to RubKit requires GameCakeLemonControl to derive
        // from CCDragGameView.
        Player.SetField(lemon, "mLemonAni", Clips(lemon, 1f, "zest"));
        RubKit(lemon);
        var carrot = ResourceStore.NewPrefab("Carrot_zest").AddComponent<GameCakeLemonControl>();
        Player.SetField(carrot, "mLemonAni", Clips(carrot, 1f, "zest"));
        RubKit(carrot);
        var cheese = ResourceStore.NewPrefab("cake_cheese_grate").AddComponent<GameGrateCheeseControl>();
        var grater = StepObj("Grater", cheese.transform).AddComponent<CCFrameAniamtion>();
        Clips(grater, 1f, "grate");
        Player.SetField(cheese, "m_GrateAnimation", grater);
        RubKit(cheese);
        // The salt kit only gets its "Shaker" child with three 1 s clips. No field of
        // GameCakeSaltControl is set here.
        Clips(StepObj("Shaker", ResourceStore.NewPrefab("cake_salt").AddComponent<GameCakeSaltControl>().transform).transform, 1f, "play", "in", "out");

        // Batter counts per pan: each round pan gets one, the cupcake pan gets six, and the cookie
        // pan gets none. With zero the BakingPan loop adds nothing, so the cookie item is added
        // afterwards as a child named "Cookie".
        BakingPan(CakeShapeType.Round.GetBakingPrefabsName(1), 1);
        BakingPan(CakeShapeType.Round.GetBakingPrefabsName(2), 1);
        BakingPan(CakeShapeType.CupCake.GetBakingPrefabsName(1), 6);
        var cookies = BakingPan(CakeShapeType.Cookie.GetBakingPrefabsName(1), 0);
        Wire(StepObj("Cookie", cookies.transform).AddComponent<GameCookieBakingItem>());
    }

    /// <summary>A shop: its scene control with the stove and oven switches, and the oven.</summary>
    static void BakeryShop(string path)
    {
        GameObject shop = ResourceStore.NewPrefab(path);
        var scene = shop.AddComponent<GameBakerySceneControl>();
        // m_StoveSwitch ends up holding the transform of the inner "Switch" object that StepSwitch
        // creates, not the "StoveSwitch" holder. The same applies to the oven switch.
        scene.m_StoveSwitch = StepSwitch<GameSwitchControl>(StepObj("StoveSwitch", shop.transform, new Vector3(-3f, 0f, 0f)).transform).transform;
        scene.m_OvenSwitch = StepSwitch<GameSwitchControl>(StepObj("OvenSwitch", shop.transform, new Vector3(3f, 1f, 0f)).transform).transform;
        // The oven sits three units right of the shop's origin, one unit below its switch at (3,
        // 1, 0). The stove switch is three units left.
        var oven = Wire(StepObj("Oven", shop.transform, new Vector3(3f, 0f, 0f)).AddComponent<GameCakeOvenControl>());
        Clips(StepField<Animation>(oven, "m_Animaiton_Oven"), 0.3f, "open", "close", "end");
        // The same Animation gets a second Clips call, so "baking" runs 3.5 s while open, close
        // and end run 0.3 s.
        Clips(StepField<Animation>(oven, "m_Animaiton_Oven"), 3.5f, "baking");
    }

    /// <summary>An oven pan with its clips; cups of batter when cups &gt; 0.</summary>
    static GameCakeBakingControl BakingPan(string path, int cups)
    {
        var pan = Wire(ResourceStore.NewPrefab(path).AddComponent<GameCakeBakingControl>());
        Clips(pan, 0.3f, "ready", "oven_in", "out");
        for (int i = 0; i < cups; i++)
        {
            // Each batter is shifted 0.05 along x by its index. For the six-cup pan, Batter5 sits
            // at x = 0.25.
            var batter = Wire(StepObj("Batter" + i, pan.transform, new Vector3(0.05f * i, 0f, 0f)).AddComponent<GameCakeBakingItem>());
            // m_IsCup is true only when the pan holds more than one batter: true for the cupcake
            // pan (6 cups), false for the round pans (1 cup).
            Player.SetField(batter, "m_IsCup", cups > 1);
        }
        return pan;
    }

    /// <summary>The melt: the pan on the stove, two pieces that melt when stirred, the pour.</summary>
    static void MeltKit(string path)
    {
        var melt = ResourceStore.NewPrefab(path).AddComponent<GameCakeButterMelt>();
        var pan = Wire(StepObj("Pan", melt.transform).AddComponent<GameCakeMeltPanControl>());
        Clips(pan, 1.2f, "pour", "ready");
        // The UV animation is added to the pan's "Mesh" child, not to the pan itself.
        Player.SetField(pan, "m_UVAni", StepMesh(pan.transform).gameObject.AddComponent<GameUVAnimation>());
        Player.SetField(melt, "m_Pan", pan);
        Player.SetField(melt, "m_FirstCakeMelts", Enumerable.Range(0, 2).Select(i =>
        {
            // Piece0 sits at the pan's origin and Piece1 at x = 0.02. Each piece gets 0.5 s start
            // and loop clips, its own grip and a mesh child.
            var item = StepObj("Piece" + i, melt.transform, new Vector3(0.02f * i, 0, 0)).AddComponent<GameCakeMeltItem>();
            Clips(item, 0.5f, "start", "loop");
            StepGrip(item.transform);
            StepMesh(item.transform);
            return item;
        }).ToArray());
        // A "Piece" child with a SkinnedMeshRenderer is hung under the object of m_MoveAnimation,
        // which is read after Wire(melt).
        StepObj("Piece", StepField<Animation>(Wire(melt), "m_MoveAnimation").transform).AddComponent<SkinnedMeshRenderer>();
        Clips(StepField<Animation>(melt, "m_MoveAnimation"), 0.5f, "melt_11", "melt_12");
        // The three camera marks all get the same pose from StepLook.
        StepLook(melt, "m_CameraInit", "m_CameraPour", "m_CameraSwitch");
    }

    /// <summary>The flour: the sieve on its drag root, the batter surface and the clips.</summary>
    static void FlourKit()
    {
        var flour = ResourceStore.NewPrefab("cake_flour").AddComponent<GameCakeFlourControl>();
        // The flour and the stirrer are put at the same world position (-0.95, 0.7, -1.8).
        flour.transform.position = new Vector3(-0.95f, 0.7f, -1.8f);
        var sieve = StepObj("Sieve", flour.transform).transform;
        Player.SetField(flour, "m_DragRoot", sieve);
        Player.SetField(flour, "m_DragCollider", StepGrip(sieve));
        Player.SetField(flour, "m_RotateRender", StepMesh(StepObj("Spin", flour.transform).transform));
        Wire(flour);
        Clips(StepField<Animation>(flour, "m_Animation_Flour"), 1f, "flour_add", "flour_rotate", "flour_rotate_loop", "flour_end");
        // 1f / 3 gives "flour_norotate" about 0.33 s, while the other flour clips get 1 s.
        Clips(StepField<Animation>(flour, "m_Animation_Flour"), 1f / 3, "flour_norotate");
        Clips(StepField<Animation>(flour, "m_Animation_Sieve"), 0.5f, "shake", "remove");
    }

    /// <summary>The mixers' chooser, the stirrer (machine on a mover, hand whisk) and the drag chooser.</summary>
    static void StirrerKits()
    {
        var ui = ResourceStore.NewPrefab("cake_stirrer_ui").AddComponent<GameCakeStirrerUIControl>();
        ui.gameObject.AddComponent<Canvas>();
        // Each button is created with ui set, so it has a RectTransform from the start. The field
        // name also serves as the object's name.
        foreach (string b in new[] { "m_ButtonManual", "m_ButtonElectric" }) Player.SetField(ui, b, StepObj(b, ui.transform, default, true).AddComponent<CCButton>());
        var stirrer = ResourceStore.NewPrefab("cake_stirrer").AddComponent<GameCakeStirrerControl>();
        stirrer.transform.position = new Vector3(-0.95f, 0.7f, -1.8f);
        // The machine sits two levels down, under "Mover", while the hand is a direct child of the
        // stirrer.
        var machine = Wire(StepObj("Machine", StepObj("Mover", stirrer.transform).transform).AddComponent<GameCakeMachineryControl>());
        Clips(StepField<Animation>(machine, "m_Animation"), 0.2f, "show", "end", "rotate", "rotate_loop");
        Player.SetField(machine, "m_SwitchControl", StepSwitch<GameCakeSwitchControl>(machine.transform));
        var hand = Wire(StepObj("Hand", stirrer.transform).AddComponent<GameCakeManuallyControl>());
        // The hand starts inactive and the machine stays active.
        hand.gameObject.SetActive(false);
        Player.SetField(stirrer, "m_MachineryControl", machine);
        Player.SetField(stirrer, "m_ManuallyControl", hand);
        StepLook(Wire(stirrer), "m_Camera_Ele", "m_Camera_Manual");

        var select = Kit<CakeStirrerSelectControl>("stirrer/cake_stirrer_select");
        select.gameObject.AddComponent<Canvas>();
        // Each tuple pairs a field of the chooser with the CakeMakeType its button reports. The
        // button is parented under the GameObject held in m_RightUI.
        foreach (var (f, type) in new[] { ("m_ManualButton", CakeMakeType.Manual), ("m_MechineryButton", CakeMakeType.Electric) })
        {
            var button = StepObj(f, StepField<GameObject>(select, "m_RightUI").transform, default, true).AddComponent<CakeStirrerDragButton>();
            button.gameObject.AddComponent<Image>();
            Player.SetField(button, "m_Type", type);
            Player.SetField(select, f, button);
        }
    }

    /// <summary>The tin with a one-pour and a three-pour bowl.</summary>
    static void PourTin(string path)
    {
        var pour = ResourceStore.NewPrefab(path).AddComponent<GameCakePourControl>();
        // The tin's clips live on "TinAnim", which is nested under "Tin" under the pour control.
        Player.SetField(pour, "m_PlantAnimation", Clips(StepObj("TinAnim", StepObj("Tin", pour.transform).transform).transform, 0.3f, "fill", "init"));
        foreach (string b in new[] { "m_PourAnimation_01", "m_PourAnimation_02" })
        {
            var bowl = StepObj(b, pour.transform);
            Player.SetField(pour, b, Clips(bowl.transform, 0.5f, "step_01", "step_02", "step_03"));
            StepGrip(bowl.transform);
            StepMesh(bowl.transform).gameObject.AddComponent<GameUVAnimation>();
            // Each bowl is switched off only after its grip and mesh children are added. Those
            // children stay active themselves but are hidden with the bowl.
            bowl.SetActive(false);
        }
        // StepPlace runs after Wire, so it sets the positions of whichever Transform fields are
        // non-null at that point.
        StepPlace(Wire(pour));
    }

    /// <summary>A zester or grater in front of the bowl, rubbed between its edges.</summary>
    static void RubKit(CCDragGameView rub)
    {
        Wire(rub).transform.position = new Vector3(-1.65f, 0.55f, -1.95f);
        // The left edge is set 0.1 along local +x and the right edge 0.1 along local −x, as the
        // code has it.
        StepField<Transform>(rub, "m_EdgeLeft").localPosition = new Vector3(0.1f, 0, 0);
        StepField<Transform>(rub, "m_EdgeRight").localPosition = new Vector3(-0.1f, 0, 0);
    }

    static GameObject StepObj(string name, Transform parent, Vector3 local = default, bool ui = false)
    {
        // With ui set, the RectTransform is given to the constructor, so the object never has a
        // plain Transform.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // SetParent with worldPositionStays false keeps the local pose, which the next line then
        // sets. The default local is zero, which places the object at its parent's origin.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = local;
        return go;
    }

    static MeshRenderer StepMesh(Transform parent)
    {
        var r = StepObj("Mesh", parent).AddComponent<MeshRenderer>();
        // Each call makes a new Material from the "Standard" shader, so meshes never share a
        // material.
        r.sharedMaterial = new Material(Shader.Find("Standard"));
        return r;
    }

    /// <summary>A collider a tenth of a unit across, where the mouse takes hold.</summary>
    static Collider StepGrip(Transform parent)
    {
        var c = StepObj("Grip", parent).AddComponent<BoxCollider>();
        // A BoxCollider's default size is one unit, so scaling its object by 0.1 makes it a tenth
        // of a unit, multiplied by the scale of the parents.
        c.transform.localScale = Vector3.one * 0.1f;
        return c;
    }

    static T StepField<T>(object o, string field)
    {
        // The lookup covers public and non-public instance fields of the object's runtime type.
        // Private fields declared in a base class are not found this way, and GetField then
        // returns null.
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    /// <summary>A switch with its on and off clips.</summary>
    static T StepSwitch<T>(Transform parent) where T : Component
    {
        var s = Wire(StepObj("Switch", parent).AddComponent<T>());
        Clips(s, 0.2f, "on", "off");
        // Only GameSwitchControl gets m_Switch, set to the Animation on the switch's own object.
        // GameCakeSwitchControl switches skip this step.
        if (s is GameSwitchControl) Player.SetField(s, "m_Switch", s.GetComponent<Animation>());
        return s;
    }

    /// <summary>Camera marks looking down at the step from above and behind.</summary>
    static void StepLook(Component c, params string[] marks)
    {
        foreach (string m in marks)
        {
            // Every mark gets the local position (0, 0.5, 0.5) and rotations of 45° about x and
            // 180° about y.
            StepField<Transform>(c, m).localPosition = new Vector3(0, 0.5f, 0.5f);
            StepField<Transform>(c, m).localEulerAngles = new Vector3(45, 180, 0);
        }
    }

    /// <summary>Drag-and-pour marks: cameras a unit back, the container in from the left, the tag right and low.</summary>
    static void StepPlace(Component c)
    {
        // Only non-public instance Transform fields holding an object are moved. The name tests
        // run in order, so a field named m_CameraInit matches the m_Camera prefix first and gets
        // (0, 0, -1), not (-0.3, 0, 0). A field matching none of the tests gets (-0.2, 0, 0).
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Transform) && f.GetValue(c) != null))
            ((Transform)f.GetValue(c)).localPosition = f.Name.StartsWith("m_Camera") ? new Vector3(0, 0, -1) : f.Name.Contains("Init") ? new Vector3(-0.3f, 0, 0)
                : f.Name.Contains("Tag") ? new Vector3(0.1f, -0.05f, 0) : new Vector3(-0.2f, 0, 0);
    }
}
