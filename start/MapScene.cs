// The host part's map scene (TallenorSceneID.Map, loaded by name "Map"): the objects the scene
// holds, with the serialized fields wired as the scene would, and the prefabs the map loads from
// Resources (its popups, the talk bubble, the portrait phone, the roles, the cars, the reward icons).
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ZenmeNia;

public static partial class Scenes
{
    /// <summary>Shop k stands at x = ShopX(k) on the map; the map's resting point is x = -1400 and the dress-up building stands 2780 to its right.</summary>
    public static float ShopX(int shop) { return -2500f + (shop - 1) * 430f; }

    /// <summary>
    /// The recipe type for shop k is ShopTypes[k - 1], so the twelve entries cover shops 1 to 12
    /// and types may repeat. For example, shop 3 and shop 8 both get PrincessCake.
    /// </summary>
    static readonly RecipeType[] ShopTypes =
    {
        RecipeType.RecipeType_BirthdayCake, RecipeType.RecipeType_Juice, RecipeType.RecipeType_PrincessCake, RecipeType.RecipeType_CupCake,
        RecipeType.RecipeType_Cookie, RecipeType.RecipeType_WeddingCake, RecipeType.RecipeType_Donuts, RecipeType.RecipeType_PrincessCake,
        RecipeType.RecipeType_Cookie, RecipeType.RecipeType_BirthdayCake, RecipeType.RecipeType_CupCake, RecipeType.RecipeType_WeddingCake,
    };

    /// <summary>The map scene: GameMapSceneManage with its buildings, buttons, phone, coin and experience counters, building panel and cars.</summary>
    public static GameMapSceneManage BuildMap()
    {
        // The map's prefabs are put under their Resources paths before anything below loads them.
        // For example, the car list further down loads "map/MapCar", which PutMapAssets creates.
        PutMapAssets();
        var root = new GameObject("MapScene");
        // The root stays inactive while every child and field below is wired. It is activated at
        // the end, so the components' activation callbacks run on a complete scene instead of a
        // half-built one.
        root.SetActive(false);
        Child(root, "EventSystem").AddComponent<EventSystem>();
        GameObject roleCamera = Child(root, "RoleCamera");
        roleCamera.AddComponent<Camera>();
        // The role camera starts disabled; the map only receives it through its roleCamera field.
        roleCamera.SetActive(false);

        GameObject canvas = Child(root, "MapCanvas");
        canvas.AddComponent<Canvas>();
        GameObject uiRoot = Child(canvas, "UIRoot");
        GameObject scroll = Child(canvas, "BuildingScroll");
        ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
        // Scrolling is horizontal only, because all buildings are laid out along x.
        scrollRect.vertical = false;
        GameObject buildings = Child(scroll, "MapBuildings");
        // The content is the MapBuildings RectTransform, so scrolling moves every building under
        // it together.
        scrollRect.content = buildings.AddComponent<RectTransform>();
        GameObject tempPos = Child(scroll, "TempPos");
        // TempPos becomes the map's tempPosTrans, marking its resting point on the scrolled strip.
        tempPos.transform.localPosition = new Vector3(-1400f, 0f, 0f);
        // The array has 13 slots so that shop k sits at index k, and index 0 stays null. ShopX(1)
        // is -2500 and ShopX(12) is -2500 + 11 * 430 = 2230, so the shops are 430 apart.
        GameEnterSceneButton[] shops = new GameEnterSceneButton[13];
        for (int k = 1; k <= 12; k++) shops[k] = Building(buildings, "Shop_" + k, (BakeryStore)k, ShopTypes[k - 1], ShopX(k));
        // Building gives BakeryStore.None a y of 300 instead of 0, which lifts the dress-up
        // building above the shop row.
        GameEnterSceneButton du = Building(buildings, "DressUp", BakeryStore.None, RecipeType.RecipeType_BirthdayCake, -1380f);

        GameObject uiPanel = Child(canvas, "UIPanel");
        GameObject gold = Child(canvas, "Gold");
        var goldControl = gold.AddComponent<GameGlodControl>();
        // The gold counter's fields are filled by name through Player.SetField. The exp service
        // below has its fields assigned directly. The same goldControl is also handed to the
        // building panel's recipe buttons.
        Player.SetField(goldControl, "m_GlodText", Label(gold, "GoldText"));
        Player.SetField(goldControl, "m_GlodIcon", Child(gold, "GoldIcon"));
        Player.SetField(goldControl, "m_IconParticle", Child(gold, "GoldParticle").AddComponent<ParticleSystem>());
        Player.SetField(goldControl, "m_FlyNumberParent", Child(gold, "FlyNumbers").transform);
        GameObject exp = Child(canvas, "Exp");
        var expService = exp.AddComponent<GameExpService>();
        expService.fillImage = Child(exp, "Fill").AddComponent<Image>();
        expService.fallIconsParent = Child(exp, "FallIcons").transform;
        expService.endPosTrans = Child(exp, "EndPos").transform;
        expService.iconUi = Child(exp, "ExpIcon");
        expService.iconParticle = Child(exp, "ExpParticle").AddComponent<ParticleSystem>();
        expService.flyTextParentTrans = Child(exp, "FlyNumbers").transform;
        expService.expText = Label(exp, "ExpText");
        // Store and experience buttons carry only a key; their id stays the default None.
        UIButton(canvas, "MapStore");
        UIButton(canvas, "MapExpButton");

        // The trophy button gets its own Canvas and Button and is handed to the map as contestBtn.
        GameObject contest = UIButton(canvas, "MapTrophy").gameObject;
        contest.AddComponent<Canvas>();
        contest.AddComponent<Button>();
        // Phone builds the task manager on the MapPhone button, and it becomes map.taskManager.
        GameTasksManager phone = Phone(canvas);

        var map = Child(root, "GameMapSceneManage").AddComponent<GameMapSceneManage>();
        map.roleCamera = roleCamera.GetComponent<Camera>();
        map.animatorController = Resources.Load<RuntimeAnimatorController>("animator/MapPlayer");
        map.taskManager = phone;
        map.uiRootParent = uiRoot;
        map.mapBuildingParent = buildings;
        map.tempPosTrans = tempPos;
        map.uiParentPanel = uiPanel;
        map.glodControl = goldControl;
        map.expService = expService;
        map.unlockBuildingParticle = Child(canvas, "UnlockParticle").AddComponent<ParticleSystem>();
        map.changeColorParticle = Child(canvas, "ChangeColorParticle").AddComponent<ParticleSystem>();
        map.uiBuildingPanel = BuildingPanel(canvas, goldControl);
        // maskImage is held as a GameObject with its Image added afterwards, while grayImage is
        // held as the Image itself.
        map.maskImage = Child(canvas, "Mask");
        map.maskImage.AddComponent<Image>();
        map.grayImage = Child(canvas, "Gray").AddComponent<Image>();
        map.handTip = Child(canvas, "HandTip");
        // The hand tip starts hidden.
        map.handTip.SetActive(false);
        map.buildingScroll = scrollRect;
        // The first two shops are the only buildings the map gets as named store buttons, besides
        // the dress-up building.
        map.firstStoreBuildingBtn = shops[1];
        map.secondStoreBuildingBtn = shops[2];
        map.duBuildingBtn = du;
        map.expTipParticle = Child(canvas, "ExpTipParticle").AddComponent<ParticleSystem>();
        map.contestBtn = contest;

        var cars = Child(root, "Cars").AddComponent<MapCarsManager>();
        // The car prefab that PutMapAssets creates is the only entry in the car list.
        cars.allCarPrefabs = new[] { Resources.Load<GameObject>("map/MapCar") };
        cars.carUpParent = Child(canvas, "CarsUp").transform;
        cars.carDownParent = Child(canvas, "CarsDown").transform;

        root.SetActive(true);
        return map;
    }

    /// <summary>
    /// The child is parented with worldPositionStays false, so its local position, rotation and
    /// scale stay at their defaults relative to the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Each label is a Text sized 100 by 30.
    /// </summary>
    static Text Label(GameObject parent, string name)
    {
        Text text = Child(parent, name).AddComponent<Text>();
        text.rectTransform.sizeDelta = new Vector2(100f, 30f);
        return text;
    }

    /// <summary>
    /// This is the plain overload, for a TallenorUINormalButton with no subclass.
    /// </summary>
    static TallenorUINormalButton UIButton(GameObject parent, string key, TallenorUIButtonID id = TallenorUIButtonID.None)
    {
        return UIButton<TallenorUINormalButton>(parent, key, id);
    }

    /// <summary>
    /// The key is both the object's name and its m_ButtonKey, so the two always match. The id is
    /// set by name alongside the key.
    /// </summary>
    static T UIButton<T>(GameObject parent, string key, TallenorUIButtonID id = TallenorUIButtonID.None) where T : TallenorUINormalButton
    {
        var button = Child(parent, key).AddComponent<T>();
        Player.SetField(button, "m_ButtonKey", key);
        Player.SetField(button, "m_ButtonID", id);
        return button;
    }

    /// <summary>
    /// Stores stand at y 0 and the None building at y 300. Every building gets a Canvas, scale
    /// factor 1.2, and an Images child holding a House Image.
    /// </summary>
    static GameEnterSceneButton Building(GameObject parent, string name, BakeryStore store, RecipeType type, float x)
    {
        GameObject go = Child(parent, name);
        go.transform.localPosition = new Vector3(x, store == BakeryStore.None ? 300f : 0f, 0f);
        go.AddComponent<Canvas>();
        var building = go.AddComponent<GameEnterSceneButton>();
        building.bakeryStore = store;
        building.buildingRecipeType = type;
        building.scaleFactor = 1.2f;
        building.allImage = Child(go, "Images");
        Child(building.allImage, "House").AddComponent<Image>();
        return building;
    }

    /// <summary>The phone: its order count badge, light, portrait and message bubble.</summary>
    static GameTasksManager Phone(GameObject parent)
    {
        // The phone is itself a button keyed MapPhone. Its Canvas, Button and task manager share
        // the same object.
        GameObject go = UIButton(parent, "MapPhone").gameObject;
        go.AddComponent<Canvas>();
        go.AddComponent<Button>();
        var phone = go.AddComponent<GameTasksManager>();
        phone.tipParent = Child(go, "Tip");
        // The order count label sits under the Tip object.
        phone.tipText = Label(phone.tipParent, "Count");
        phone.lightImage = Child(go, "Light");
        phone.phoneAvatarImage = Child(go, "Avatar").AddComponent<RawImage>();
        phone.messageParent = Child(go, "Message");
        // The shake curve rises from 1 to 1.1 at half time and falls back to 1, so it ends where
        // it began.
        phone.shakeAnimCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f));
        return phone;
    }

    /// <summary>The building panel: three recipe slots, the lock with its unlock button, and a close button.</summary>
    static MapBuildingDetailPanel BuildingPanel(GameObject parent, GameGlodControl goldControl)
    {
        GameObject go = Child(parent, "MapBuildingDetailPanel");
        var panel = go.AddComponent<MapBuildingDetailPanel>();
        panel.panelContent = Child(go, "Content");
        GameObject buttons = Child(panel.panelContent, "Buttons");
        panel.buttonsGroup = buttons.AddComponent<CanvasGroup>();
        // There are three recipe slots. Each slot object carries the lineImage and serves as
        // parentUi, while its Recipe child holds the button, icon, price and lock.
        panel.recipeButtons = new MapBuildingDetailButton[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Child(buttons, "Slot_" + i);
            GameObject recipe = Child(slot, "Recipe_" + i);
            var button = recipe.AddComponent<MapBuildingDetailButton>();
            button.iconImage = Child(recipe, "Icon").AddComponent<Image>();
            button.lineImage = slot.AddComponent<Image>();
            button.priceText = Label(Child(recipe, "PriceBg"), "Price");
            button.lockUi = Child(recipe, "Lock");
            button.parentUi = slot;
            // Every recipe button shares the map's gold counter.
            button.goldControl = goldControl;
            panel.recipeButtons[i] = button;
        }
        panel.lockBgUis = Child(panel.panelContent, "LockBg");
        // The unlock and close keys come from the panel's own constants, so the panel and its
        // buttons agree on them.
        UIButton(panel.lockBgUis, MapBuildingDetailPanel.UnlockKey);
        UIButton(panel.panelContent, MapBuildingDetailPanel.CloseKey);
        // The panel's content starts hidden.
        panel.panelContent.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Every popup's close button is keyed "Close" and carries the Popup_Close id.
    /// </summary>
    static TallenorUINormalButton CloseButton(GameObject parent)
    {
        return UIButton(parent, "Close", TallenorUIButtonID.Popup_Close);
    }

    /// <summary>The prefabs the map loads: its popups, the talk bubble, the portrait phone, the roles, the car and the flying number.</summary>
    static void PutMapAssets()
    {
        // The tasks popup has three rows, each with a portrait, name, message and go button. The
        // go button's key is GoKeyPrefix followed by the row index, 0 to 2.
        GameObject tasks = ResourceStore.NewPrefab("Tasks_popup");
        var tasksPopup = tasks.AddComponent<GameTasksPopup>();
        tasksPopup.taskRows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Child(tasks, "Task_" + i);
            Child(row, "Portrait").AddComponent<RawImage>();
            Label(row, "Name");
            Label(row, "Message");
            UIButton(row, GameTasksPopup.GoKeyPrefix + i);
            tasksPopup.taskRows[i] = row;
        }
        CloseButton(tasks);

        GameObject lockPopup = ResourceStore.NewPrefab("MapBuildingLockPopup");
        var lockCom = lockPopup.AddComponent<MapBuildingLockPopup>();
        lockCom.expText = Label(lockPopup, "Exp");
        lockCom.coinText = Label(lockPopup, "Coins");
        UIButton(lockPopup, MapBuildingLockPopup.UnlockKey);
        CloseButton(lockPopup);

        // The path comes from MapBuildingLockPopup.NeedCoinPopup, so the lock popup and this
        // prefab use the same name.
        GameObject needCoin = ResourceStore.NewPrefab(MapBuildingLockPopup.NeedCoinPopup);
        var needCom = needCoin.AddComponent<MapNeedCoinPopup>();
        needCom.coinText = Label(Child(needCoin, "CoinIcon"), "Coins");
        needCom.contentText = Label(needCoin, "Content");
        needCom.coinPosCN = new Vector3[8];
        needCom.coinPosEN = new Vector3[8];
        // Each language has eight coin positions at y 20. For CN, x runs from -40 in steps of 12
        // to 44 at i = 7; for EN, x runs from 60 in steps of 14 to 158.
        for (int i = 0; i < 8; i++)
        {
            needCom.coinPosCN[i] = new Vector3(-40f + 12f * i, 20f, 0f);
            needCom.coinPosEN[i] = new Vector3(60f + 14f * i, 20f, 0f);
        }
        // Get Now reports itself as the map's store button, so the map opens the store as for that button.
        GameObject getNow = Child(needCoin, "GetNow");
        // A click calls the popup's GetNowBtnClicked directly.
        getNow.AddComponent<Button>().onClick.AddListener(needCom.GetNowBtnClicked);
        Player.SetField(getNow.AddComponent<TallenorUINormalButton>(), "m_ButtonKey", "MapStore");
        CloseButton(needCoin);

        // The talk bubble is put at TalkDialogManager's own PrefabPath, with its background, text,
        // hand tip and yes and no buttons.
        GameObject dialog = ResourceStore.NewPrefab(TalkDialogManager.PrefabPath);
        var talk = dialog.AddComponent<TalkDialogManager>();
        talk.bgRectTrans = Child(dialog, "Bg").AddComponent<Image>().rectTransform;
        talk.contentText = Label(dialog, "Content");
        talk.handTip = Child(dialog, "HandTip");
        talk.yesButton = Child(dialog, "Yes").AddComponent<Button>();
        talk.noButton = Child(dialog, "No").AddComponent<Button>();

        Child(ResourceStore.NewPrefab("TakeAvatarPhone"), "Phone").AddComponent<Animator>();
        // Each role prefab holds an Animator on a child named model.
        foreach (string role in new[] { "tallenor", "customer_girl", "customer_boy" })
            Child(ResourceStore.NewPrefab("role/" + role), "model").AddComponent<Animator>();

        // The car has a Canvas and two wheel transforms.
        GameObject car = ResourceStore.NewPrefab("map/MapCar");
        car.AddComponent<Canvas>();
        var carControl = car.AddComponent<MapCarControl>();
        carControl.firstWheelTrans = Child(car, "Wheel1").transform;
        carControl.secondWheelTrans = Child(car, "Wheel2").transform;

        // The flying number and the coin and star icons are put along with the map's assets.
        PutRewardIcons();

        // The rate-us popup is only a generic popup base with a close button.
        GameObject rateUs = ResourceStore.NewPrefab("Panel_RateUSPop");
        rateUs.AddComponent<TallenorGenericPopupBase>();
        CloseButton(rateUs);
    }

    /// <summary>The flying number (its text on its RectTransform root) and the coin and star icons that rewards fly.</summary>
    static void PutRewardIcons()
    {
        // The RectTransform is added before the Text, and the Text on the same root is assigned to
        // m_text by name.
        GameObject flyNumber = ResourceStore.NewPrefab("Text_FlyPrice");
        flyNumber.AddComponent<RectTransform>();
        Player.SetField(flyNumber.AddComponent<GameFlyNumberControl>(), "m_text", flyNumber.AddComponent<Text>());
        foreach (string icon in new[] { "Gold_Prefab", "Star_Prefab" })
            ResourceStore.NewPrefab(icon).AddComponent<CommonIconEvent>();
    }
}
