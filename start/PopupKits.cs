// The host part's popups that scene 1 and the contest load by their Resources path: the stores, the
// age gate with its row item, the role select, the debug skip-video popup, and the contest's
// challenge and result popups, each holding what its code reads (art blank).
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ZenmeNia;

public static partial class Scenes
{
    /// <summary>The popups any scene opens: the two stores, the age gate, the role select and the skip-video popup.</summary>
    static void PutPopups()
    {
        // The main store's path comes from the controller's MainStorePopupName. Its buttons and
        // close button sit under Content, which is assigned to m_Content.
        GameObject mainStore = ResourceStore.NewPrefab(TallenorMainController.MainStorePopupName);
        GameObject content = Child(mainStore, "Content");
        Player.SetField(mainStore.AddComponent<GameMainStorePopManager>(), "m_Content", content);
        // Each store id becomes a button keyed by its enum name, for example TallenorStoreID.NoAds
        // gives "NoAds", and every one of them gets a StorePopItem.
        foreach (TallenorStoreID id in new[] { TallenorStoreID.FullVersion, TallenorStoreID.AllItems, TallenorStoreID.NoAds, TallenorStoreID.Coins, TallenorStoreID.Makers })
            UIButton(content, id.ToString()).gameObject.AddComponent<StorePopItem>();
        CloseButton(content);

        // The mini store has a single buy button, keyed by MiniStoreManager.BuyButtonName, plus a
        // close button.
        GameObject miniStore = ResourceStore.NewPrefab(TallenorMainController.MiniStorePopupName);
        content = Child(miniStore, "Content");
        Player.SetField(miniStore.AddComponent<GameMiniStorePopManager>(), "m_Content", content);
        UIButton(content, MiniStoreManager.BuyButtonName);
        CloseButton(content);

        PutAgeGate();

        // The role model gets an Animator and two skinned parts, each with a material built on a
        // null shader.
        GameObject role = Child(ResourceStore.NewPrefab("role/tallenor"), "model");
        role.AddComponent<Animator>();
        foreach (string part in new[] { "girl_body", "girl_head" })
            Child(role, part).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null);
        GameObject select = ResourceStore.NewPrefab("SelectRolePopup");
        var view = select.AddComponent<SelectRolePopup>();
        view.scaleParent = Child(select, "Scale");
        view.scaleParent.AddComponent<CanvasGroup>();
        view.tempRoleParent = Child(view.scaleParent, "Roles");
        view.selectRoleParticle = Child(select, "SelectParticle").AddComponent<ParticleSystem>();
        view.roleAnimController = new RuntimeAnimatorController();
        // There are four role buttons, each with a Selected child that the view holds in
        // selectUis.
        view.selectUis = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Button button = Child(view.scaleParent, "Role_" + i).AddComponent<Button>();
            view.selectUis[i] = Child(button.gameObject, "Selected");
            ClickRole(button, view, i);
        }
        // The OK button calls the view's ClickOkButton directly.
        Child(view.scaleParent, "Ok").AddComponent<Button>().onClick.AddListener(view.ClickOkButton);

        // The skip popup holds both an AppModalView and the debug view. Its yes and no buttons sit
        // under the Entity child.
        GameObject skip = ResourceStore.NewPrefab("DebugSkipRVPopup");
        GameObject entity = Child(skip, "Entity");
        skip.AddComponent<TabTale.AppModalView>();
        var skipView = skip.AddComponent<GameDebugSkipRVPopup>();
        Player.SetField(skipView, "m_Entity", entity.AddComponent<TallenorTweenShowOrHide>());
        Player.SetField(skipView, "m_YesButton", Child(entity, "Yes").AddComponent<Button>());
        Player.SetField(skipView, "m_NoButton", Child(entity, "No").AddComponent<Button>());
    }

    /// <summary>A role button's persistent call: ClickRoleByIndex with its index.</summary>
    static void ClickRole(Button button, SelectRolePopup view, int index)
    {
        // Each lambda captures this method's own index parameter. In a for loop, a lambda that
        // captured i directly would share one variable across iterations and would see 4 after the
        // loop ends.
        button.onClick.AddListener(() => view.ClickRoleByIndex(index));
    }

    /// <summary>The age gate: its wheel row, and the popup with ages 1..99, the drag handle, arrows, OK and skip.</summary>
    static void PutAgeGate()
    {
        // The wheel row prefab is a RectTransform holding a drag view whose m_AgeText is its Text
        // child.
        GameObject item = ResourceStore.NewPrefab("GameAgeGateItem");
        item.AddComponent<RectTransform>();
        Player.SetField(item.AddComponent<GameAgeGateDragView>(), "m_AgeText", Label(item, "Text"));

        GameObject gate = ResourceStore.NewPrefab("GameAgeGatePopup");
        var view = gate.AddComponent<GameAgeGateManagerView>();
        view.minAge = 1;
        // scrollRect is held as a plain GameObject, with the Roler child whose transform is
        // dragged.
        view.scrollRect = Child(gate, "Scroll");
        view.dragRolerTrans = Child(view.scrollRect, "Roler").transform;
        view.disableOkButton = Child(gate, "OkDisabled");
        GameObject handle = Child(gate, "Handle");
        handle.AddComponent<Image>();
        // The handle carries both an Image and its own drag view.
        view.m_DragView = handle.AddComponent<GameAgeGateDragView>();
        view.m_UIOkButton = Child(gate, "AgeGateOK").AddComponent<TallenorUITweenScaleButton>();
        Player.SetField(view.m_UIOkButton, "m_ButtonKey", "AgeGateOK");
        // The OK button is a tween-scale button keyed AgeGateOK that starts hidden.
        view.m_UIOkButton.gameObject.SetActive(false);
        // The arrows and the skip button carry only their keys.
        UIButton(gate, "AgeGateUp");
        UIButton(gate, "AgeGateDown");
        UIButton(gate, "age_skip");
    }

    /// <summary>The contest's popups: the challenge choice (three time-locked slots, one purchase/video-locked slot, back) and the result with its counters.</summary>
    static void PutContestPopups()
    {
        // The challenge popup's path comes from ContestData.specialPopupName. Its slots and back
        // button sit under Scale.
        GameObject special = ResourceStore.NewPrefab(ContestData.specialPopupName);
        special.AddComponent<CanvasGroup>();
        GameObject scale = Child(special, "Scale");
        special.AddComponent<ContestSpecialPopup>().scaleParent = scale;
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Child(scale, "Slot" + i);
            var slot = go.AddComponent<ContestSpecialPopupEventButton>();
            // All four slots share the key SelectContestBtn and differ only in btnIndex.
            Player.SetField(slot, "m_ButtonKey", "SelectContestBtn");
            Player.SetField(slot, "m_ButtonID", TallenorUIButtonID.None);
            slot.btnIndex = i;
            // Slots 0 to 2 use the time lock, and slot 3 does not.
            slot.useTimeLock = i < 3;
            slot.timeText = Label(Child(go, "Time"), "TimeText");
            slot.contentImage = Child(go, "Content").AddComponent<Image>();
            slot.eventNameText = Label(go, "Name");
            slot.expValueText = Label(go, "Exp");
            slot.goldValueText = Label(go, "Gold");
            slot.lockUi = Child(go, "Lock");
            slot.getfreeUi = Child(go, "GetFree");
        }
        UIButton(scale, "ContestBackToMapBtn");

        GameObject result = ResourceStore.NewPrefab("ContestResultPopup");
        var popup = result.AddComponent<ContestResultPopup>();
        scale = Child(result, "Scale");
        // The result popup's scale parent is set by name through Player.SetField.
        Player.SetField(popup, "m_ScaleParent", scale);
        GameObject coins = Child(scale, "Coins");
        // The result's coin counter is wired like the map's, except that its fly-number parent is
        // the Coins object itself.
        popup.glodControl = coins.AddComponent<GameGlodControl>();
        Player.SetField(popup.glodControl, "m_GlodText", Label(coins, "Text"));
        Player.SetField(popup.glodControl, "m_GlodIcon", Child(coins, "Icon"));
        Player.SetField(popup.glodControl, "m_IconParticle", Child(coins, "Particle").AddComponent<ParticleSystem>());
        Player.SetField(popup.glodControl, "m_FlyNumberParent", coins.transform);
        GameObject exp = Child(scale, "Exp");
        popup.expService = exp.AddComponent<GameExpService>();
        popup.expService.fillImage = Child(exp, "Fill").AddComponent<Image>();
        popup.expService.iconUi = Child(exp, "Icon");
        popup.expService.iconParticle = Child(exp, "Particle").AddComponent<ParticleSystem>();
        // Experience fly text is parented to the Exp object itself.
        popup.expService.flyTextParentTrans = exp.transform;
        popup.expService.expText = Label(exp, "Text");
        popup.goldText = Label(scale, "GoldText");
        popup.expText = Label(scale, "ExpText");
        popup.titleText = Label(scale, "Title");
        popup.lightUis = Child(scale, "Lights");
        popup.cupUiImage = Child(scale, "Cup").AddComponent<Image>();
        popup.cupParticle = Child(scale, "CupParticle");
        popup.okBtnParent = Child(scale, "Ok");
        // The OK button closes the popup with Popup_Close, and its parent starts hidden.
        UIButton(popup.okBtnParent, "ContestResultOk", TallenorUIButtonID.Popup_Close);
        popup.okBtnParent.SetActive(false);
        // BuildContest does not call PutMapAssets, so the flying number and the reward icons are
        // put here as well.
        PutRewardIcons();
    }
}
