// The host part's bakery scene (TallenorSceneID.Bakery_Common, loaded by name "Bakery_Common"): the
// objects the scene holds, with the serialized fields wired as the scene would, and the prefabs the
// bakery loads from Resources (the shop, the roles, the bowl, the finish cameras, the food boxes and
// hand-over animations, the coin and experience pickups). The production steps' kits are in
// StepKits.cs and SnackKits.cs, the recipes and decoration items in DecorationKits.cs.
using CameraTransitions;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ZenmeNia;

public static partial class Scenes
{
    /// <summary>Where the decorated cake stands on the decoration stage.</summary>
    public static readonly Vector3 BakeryCakePos = new Vector3(-0.076f, 0.85f, 0f);

    /// <summary>Where the snacks stand on the decoration stage, in view of the snack cameras.</summary>
    public static readonly Vector3 SnackPos = new Vector3(-0.03f, 0.8f, 0.18f);

    /// <summary>The bakery: its scene manager with the kitchen parents and cameras, the step and
    /// decoration controls, and its canvas (back and skip buttons, coin and experience counters,
    /// order panel, customer bubbles, decoration panel).</summary>
    public static GameBakeryCommonSceneManage BuildBakery()
    {
        PutBakeryAssets();
        var root = new GameObject("BakeryScene");
        // The root stays inactive while components are added, so Unity holds back their Awake and
        // OnEnable until the root is switched on at the end, after every field below has been set;
        // switching it on earlier would let them start with unset references.
        root.SetActive(false);
        Child(root, "EventSystem").AddComponent<EventSystem>();
        GameObject switchCamera = Child(root, "SwitchCamera");
        switchCamera.AddComponent<Camera>();
        GameObject roleCamera = Child(root, "RoleCamera");
        roleCamera.AddComponent<Camera>();
        roleCamera.SetActive(false);

        GameObject canvasGo = new GameObject("BakeryCanvas");
        canvasGo.transform.SetParent(root.transform, false);
        // The canvas takes the shared UI camera from TallenorMainController, not either of the two
        // cameras made just above.
        canvasGo.transform.position = TallenorMainController.UICamera.transform.position;
        Canvas canvas = canvasGo.AddComponent<Canvas>();
        canvas.worldCamera = TallenorMainController.UICamera;
        GameObject uiPanel = Child(canvasGo, "UIPanel");
        // Back is the only canvas button here given an id (Common_Back); Skip and the others are
        // told apart by their key alone.
        TallenorUINormalButton back = UIButton(canvasGo, "Back", TallenorUIButtonID.Common_Back);
        UIButton(canvasGo, "Skip");

        var steps = Child(root, "CakeStepControl").AddComponent<GameCakeStepControl>();
        SnackScene(root, steps);
        GameCakeDecorationControl decoration = DecorationStage(root, canvasGo, out GameCakeDecorationUIControl decorationUI);

        var manager = Child(root, "GameBakeryCommonSceneManage").AddComponent<GameBakeryCommonSceneManage>();
        // The step control gets its back-reference to the manager before the manager's own fields
        // are filled; this order works only because nothing has woken up yet while the root is
        // inactive.
        Player.SetField(steps, "bakeryCommonSceneManage", manager);
        Player.SetField(manager, "m_SceneParent", Child(root, "SceneParent").transform);
        // The Image is added to the Back button's own object, so m_BackBtnObj and the Common_Back
        // button share one GameObject.
        Player.SetField(manager, "m_BackBtnObj", back.gameObject.AddComponent<Image>());
        Player.SetField(manager, "m_FontBtnSpr", Sprite.Create(null, new Rect(0f, 0f, 80f, 80f), Vector2.zero));
        Player.SetField(manager, "m_CameraTransition", root.AddComponent<CameraTransition>());
        // The fold transition runs over 0.5 seconds and switches between the scene cameras through
        // SwitchCamera.
        Player.SetField(manager, "m_EffectType", CameraTransitionEffects.Fold);
        Player.SetField(manager, "m_CameraSwitchTime", 0.5f);
        Player.SetField(manager, "m_SwitchCamera", switchCamera.GetComponent<Camera>());
        Player.SetField(manager, "m_CurRequestTaskView", RequestView(canvasGo));
        Player.SetField(manager, "m_BubbleTipObj", Child(uiPanel, "BubbleTip"));
        Player.SetField(manager, "m_CustomerBubbleView", CustomerBubble(canvasGo));
        Player.SetField(manager, "uiParentPanel", uiPanel);
        Player.SetField(manager, "cakeStepControl", steps);
        Player.SetField(manager, "m_ProductionFinishEffect", Child(root, "ProductionFinishEffect").AddComponent<ParticleSystem>());
        Player.SetField(manager, "cakeDecorationUIControl", decorationUI);
        Player.SetField(manager, "cakeDecorationControl", decoration);
        Player.SetField(manager, "m_SceneCameraParent", Child(root, "SceneCameraParent").transform);
        Player.SetField(manager, "m_ParticleSystem", Child(root, "Particle").AddComponent<ParticleSystem>());
        Player.SetField(manager, "glodControl", CoinCounter(canvasGo));
        Player.SetField(manager, "expService", ExpCounter(canvasGo));
        // The role camera is handed over as a GameObject, not a Camera, and starts inactive.
        Player.SetField(manager, "m_RoleCamera", roleCamera);
        Player.SetField(manager, "m_FinisheSceneBtn", UIButton(canvasGo, "EndScene").gameObject);

        // The verdict bubble has Happy and Sad faces beside its Bubble, and none of them is handed
        // to the manager here.
        GameObject verdict = Child(canvasGo, "BkuangBubble");
        var verdictView = verdict.AddComponent<GameCustomerBkuangBubbleView>();
        Player.SetField(verdictView, "m_Bubble", Child(verdict, "Bubble"));
        Player.SetField(verdictView, "m_Happy", Child(verdict, "Happy"));
        Player.SetField(verdictView, "m_Sad", Child(verdict, "Sad"));
        // Switching the root on wakes every component added above at once, now that all their
        // fields are set.
        root.SetActive(true);
        return manager;
    }

    /// <summary>The coin counter, with the coin-star spawner on the same object.</summary>
    static GameGlodControl CoinCounter(GameObject canvas)
    {
        GameObject gold = Child(canvas, "Gold");
        // The coin counter sits at local (-300, 200), the mirror of the experience counter at
        // (300, 200), so the two stand on either side of the canvas centre.
        gold.transform.localPosition = new Vector3(-300f, 200f, 0f);
        var goldControl = gold.AddComponent<GameGlodControl>();
        Player.SetField(goldControl, "m_GlodText", Label(gold, "GoldText"));
        Player.SetField(goldControl, "m_GlodIcon", Child(gold, "GoldIcon"));
        Player.SetField(goldControl, "m_IconParticle", Child(gold, "GoldParticle").AddComponent<ParticleSystem>());
        Player.SetField(goldControl, "m_FlyNumberParent", Child(gold, "FlyNumbers").transform);
        // The star spawner shares the counter's object; its stars are parented under StarRoot, a
        // sibling of the counter on the canvas, and StarEnd inside the counter marks where they
        // finish.
        var stars = gold.AddComponent<GoldAddStarControl>();
        Player.SetField(stars, "StarParentRoot", Child(canvas, "StarRoot"));
        Player.SetField(stars, "StarEndObj", Child(gold, "StarEnd"));
        return goldControl;
    }

    static GameExpService ExpCounter(GameObject canvas)
    {
        // Unlike the other controls, GameExpService takes its references through public fields set
        // directly, not through Player.SetField.
        GameObject exp = Child(canvas, "Exp");
        exp.transform.localPosition = new Vector3(300f, 200f, 0f);
        var expService = exp.AddComponent<GameExpService>();
        expService.fillImage = Child(exp, "Fill").AddComponent<Image>();
        expService.fallIconsParent = Child(canvas, "FallStars").transform;
        expService.endPosTrans = Child(exp, "EndPos").transform;
        expService.iconUi = Child(exp, "ExpIcon");
        expService.iconParticle = Child(exp, "ExpParticle").AddComponent<ParticleSystem>();
        expService.flyTextParentTrans = Child(exp, "FlyNumbers").transform;
        expService.expText = Label(exp, "ExpText");
        return expService;
    }

    /// <summary>The order panel: the customer's portrait, three request icons with their ticks, and the task customer's slide-in portrait.</summary>
    static GameRequestTaskView RequestView(GameObject canvas)
    {
        GameObject go = Child(canvas, "RequestTask");
        var view = go.AddComponent<GameRequestTaskView>();
        GameObject panel = Child(go, "Panel");
        Player.SetField(view, "m_Panel", panel);
        Player.SetField(view, "m_PlayerIcon", Child(panel, "PlayerIcon").AddComponent<RawImage>());
        Image[] icons;
        // SubIcons returns the tick objects and hands out the icons through its out parameter, so
        // one call fills both arrays, and index i of m_SubIconChecks belongs to m_SubIcons[i].
        Player.SetField(view, "m_SubIconChecks", SubIcons(panel, out icons));
        Player.SetField(view, "m_SubIcons", icons);
        // The task customer's slide-in is its own control, masked by Mask, and is handed to the
        // view rather than to the manager.
        GameObject task = Child(go, "TaskRequest");
        var taskRequest = task.AddComponent<GameTaskRequestControl>();
        Player.SetField(taskRequest, "m_Mask", Child(task, "Mask"));
        Player.SetField(taskRequest, "m_TaskCustomIcon", Child(task, "TaskCustomIcon").AddComponent<RawImage>());
        Player.SetField(view, "m_TaskRequest", taskRequest);
        return view;
    }

    static GameObject[] SubIcons(GameObject parent, out Image[] icons)
    {
        // The count is fixed at three. Each tick is made a child of its icon, so deactivating an
        // icon's object also hides its tick.
        icons = new Image[3];
        var checks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            icons[i] = Child(parent, "SubIcon" + i).AddComponent<Image>();
            checks[i] = Child(icons[i].gameObject, "Check");
        }
        return checks;
    }

    /// <summary>The customer's order bubble, itself the "CustomBubble" button.</summary>
    static GameCustomerBubbleView CustomerBubble(GameObject canvas)
    {
        // The view sits on the button's own object, so a click anywhere on the order bubble is
        // reported with the key "CustomBubble".
        GameObject go = UIButton(canvas, "CustomBubble").gameObject;
        var view = go.AddComponent<GameCustomerBubbleView>();
        GameObject bubble = Child(go, "Bubble");
        Player.SetField(view, "m_Bubble", bubble);
        Player.SetField(view, "m_FoodIcon", Child(bubble, "FoodIcon").AddComponent<Image>());
        Image[] icons;
        Player.SetField(view, "m_SubIconChecks", SubIcons(bubble, out icons));
        Player.SetField(view, "m_SubIcons", icons);
        return view;
    }

    /// <summary>The decoration stage (cake rotator, shadow, doughnut plate, camera marks) and its panel
    /// (category and item strips, Pre and Next buttons, status bar, photo camera).</summary>
    static GameCakeDecorationControl DecorationStage(GameObject root, GameObject canvas, out GameCakeDecorationUIControl ui)
    {
        GameObject deco = Child(root, "Decoration");
        GameObject recipeParent = Child(deco, "RecipeParent");
        // The recipe parent stands at BakeryCakePos, and the rotator is its child, so the cake
        // spins about that point.
        recipeParent.transform.position = BakeryCakePos;
        GameObject rotator = Child(recipeParent, "CakeRotate");
        var control = deco.AddComponent<GameCakeDecorationControl>();

        GameObject uiGo = Child(canvas, "DecorationUI");
        uiGo.AddComponent<RectTransform>();
        ui = uiGo.AddComponent<GameCakeDecorationUIControl>();
        GameObject categoryPanel = Child(uiGo, "CategoryPanel");
        // Pre and Next stand at the top right in the panel that slides in to x -125 and, once the
        // finish starts, off the screen to x 400.
        GameObject categoryParent = Child(uiGo, "CategoryParent");
        // Pre is kept as a plain GameObject, while Next also gets a GameSceneNextButton where it
        // is handed to the UI control below.
        GameObject next = UIButton(categoryParent, "NextBtn").gameObject, pre = UIButton(categoryParent, "PreBtn").gameObject;
        next.transform.localPosition = new Vector3(900f, 560f, 0f);
        pre.transform.localPosition = new Vector3(800f, 560f, 0f);
        Player.SetField(ui, "m_CategoryScroll", Scroll(uiGo, "Items"));
        Player.SetField(ui, "m_DecorationCategoryScroll", Scroll(categoryPanel, "Categories"));
        Player.SetField(ui, "m_CakeDecorationControl", control);
        Player.SetField(ui, "m_PreButton", pre);
        Player.SetField(ui, "m_NextButton", next.AddComponent<GameSceneNextButton>());
        Player.SetField(ui, "mDecorationCategoryParentObj", categoryParent);
        Player.SetField(ui, "m_StatusBarObj", Child(uiGo, "StatusBar"));
        GameObject photo = Child(uiGo, "PhotoCamera");
        // The photo camera starts inactive, and its three buttons, keyed Photo_Back, Photo_Camera
        // and Photo_SwitchCamera, are created inside it.
        photo.SetActive(false);
        foreach (string key in new[] { "Photo_Back", "Photo_Camera", "Photo_SwitchCamera" }) UIButton(photo, key);
        var photoControl = photo.AddComponent<PhotoCameraControl>();
        Player.SetField(photoControl, "m_Preview", Child(photo, "Preview").AddComponent<RawImage>());

        var spin = rotator.AddComponent<CCRotate>();
        Player.SetField(control, "m_RecipeParent", recipeParent);
        Player.SetField(control, "m_CakeRotate", spin);
        Player.SetField(control, "m_CakeParentShadow", Child(deco, "Shadow"));
        GameObject snacks = Child(deco, "Doughnut");
        snacks.transform.position = SnackPos;
        Player.SetField(control, "m_DoughnutParent", snacks);
        Player.SetField(control, "m_CakeRotateGuide", Child(uiGo, "RotateGuide"));
        Player.SetField(control, "m_CameraRotateGuide", Child(uiGo, "CameraGuide"));
        // All five rotation and camera marks get the same recipe parent transform, so every pivot
        // they name lies at BakeryCakePos.
        foreach (string mark in new[] { "m_CakeRotatePos", "m_CakeCameraRotatePos", "m_DoughRotatePos", "m_DoughCameraRotatePos", "m_CameratRototate" })
            Player.SetField(control, mark, recipeParent.transform);
        Player.SetField(control, "mCameraControl", photoControl);
        Player.SetField(control, "m_CakeDecorationUIControl", ui);
        Player.SetField(control, "m_RibbonIcon", Child(uiGo, "RibbonIcon").AddComponent<Image>());
        return control;
    }

    static TallenorScrollControl Scroll(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        // The RectTransform goes on before ScrollRect, which is a UI component and needs one.
        go.AddComponent<RectTransform>();
        var rect = go.AddComponent<ScrollRect>();
        GameObject grid = Child(go, "Grid");
        grid.AddComponent<RectTransform>();
        // The scroll control shares its object with the ScrollRect and holds the Grid child's
        // TallenorGridGroup as well.
        var scroll = go.AddComponent<TallenorScrollControl>();
        Player.SetField(scroll, "m_ScrollRect", rect);
        Player.SetField(scroll, "m_GridGroup", grid.AddComponent<TallenorGridGroup>());
        return scroll;
    }

    /// <summary>The prefabs the bakery loads.</summary>
    static void PutBakeryAssets()
    {
        // The step and snack kits go first, then the roles, the bowl and the decoration kits; none
        // of them reads what another has put.
        PutStepKits();
        PutSnackKits();
        foreach (string role in new[] { "tallenor", "customer_girl", "customer_boy" })
        {
            // For each role prefab at role/<name>, the nested children rebuild the path
            // model/Bip001/Bip001 L Hand, with the Animator on model.
            GameObject model = Child(ResourceStore.NewPrefab("role/" + role), "model");
            model.AddComponent<Animator>();
            Child(Child(model, "Bip001"), "Bip001 L Hand");
        }

        GameObject plant = ResourceStore.NewPrefab("cakescene_plant");
        var bowl = plant.AddComponent<GameCakePlantControl>();
        Player.SetField(bowl, "m_RotateRoot", Child(plant, "RotateRoot").transform);
        // The collider and the stirring Animation go on the Bowl child, not on the plant root.
        bowl.m_BowCollider = Child(plant, "Bowl").AddComponent<BoxCollider>();
        Animation stir = bowl.m_BowCollider.gameObject.AddComponent<Animation>();
        // Both clips, loop and end, last one second and are added under their own names so they
        // can be played by name.
        foreach (string clip in new[] { "loop", "end" }) stir.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        Player.SetField(bowl, "m_CompleteParticle", Child(plant, "Particle").AddComponent<ParticleSystem>());

        PutDecorationKits();
        foreach (string camera in new[] { "camera@birthday", "camera@doughnut_cookie", "camera@wedding_princess" })
        {
            GameObject go = ResourceStore.NewPrefab(camera);
            go.AddComponent<Animation>().clip = new AnimationClip { name = "finish", length = 1f };
            GameObject eye = Child(go, "Camera001");
            // The eye sits at BakeryCakePos + (0, 0.4, 0.8), which is (-0.076, 1.25, 0.8): 0.4
            // above and 0.8 in front of the cake. Its target stands on the cake itself.
            eye.transform.position = BakeryCakePos + new Vector3(0f, 0.4f, 0.8f);
            Child(go, "Camera001.Target").transform.position = BakeryCakePos;
        }
        // Each box name takes a three-digit suffix from 1 to 4. For example, "donuts_box_" with 3
        // becomes "donuts_box_003". Seven kinds give 28 box prefabs.
        foreach (string box in new[] { "birthday_cake_box_", "princess_cake_box_", "wedding_cake_box_", "donuts_box_", "biscuits_box_", "juice_tray_", "cup_cake_tray_" })
            for (int i = 1; i <= 4; i++)
                ResourceStore.NewPrefab(string.Format("{0}{1:D3}", box, i)).AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);
        // There are six hand-over prefabs, a girl and a boy version for each of the three food
        // groups. In each, the Box child carries a one-second "carry" clip.
        foreach (string carry in new[] { "CakeCustomAni", "CakeCustomBoyAni", "DonutAndCookieCustomAni", "DonutAndCookieCustomBoyAni", "CupAndDrinkCustomAni", "CupAndDrinkCustomBoyAni" })
            Child(ResourceStore.NewPrefab(carry), "Box").AddComponent<Animation>().clip = new AnimationClip { name = "carry", length = 1f };

        GameObject doubleCoins = ResourceStore.NewPrefab("DoubleCoinsPopup");
        doubleCoins.AddComponent<DoubleCoinsPopup>();
        // The watch button is told apart only by the key DoubleCoinsPopup.WatchKey, and the close
        // button by the Popup_Close id.
        UIButton(doubleCoins, DoubleCoinsPopup.WatchKey);
        UIButton(doubleCoins, "Close", TallenorUIButtonID.Popup_Close);

        PutRewardIcons();
        foreach (string pickup in new[] { "GoldAddStar", "Star_AddStar" })
        {
            GameObject star = Child(ResourceStore.NewPrefab(pickup), "Star");
            star.AddComponent<Animation>();
            // The 60-unit collider is sized for the canvas, unlike the few-hundredths sizes of the
            // food colliders.
            star.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 60f);
            var move = star.AddComponent<GameMoveStar>();
            Player.SetField(move, "m_DownParticle", star.AddComponent<ParticleSystem>());
            // Only the GoldAddStar pickup counts as a coin; Star_AddStar gets m_IsCoin false.
            Player.SetField(move, "m_IsCoin", pickup == "GoldAddStar");
        }
    }
}
