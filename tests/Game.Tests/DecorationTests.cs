using System;
using System.Linq;
using TabTale;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>
    /// The decoration stage as the bakery scene holds it: the decoration control with its cake
    /// rotator, the UI panel with its category and item strips, a birthday cake prefab with two
    /// paintable layers, a top and a piece, and the item button prefabs of each category.
    /// </summary>
    public class DecorationTests
    {
        static readonly Vector3 CakePos = new Vector3(-0.076f, 0.85f, 0f);
        GameCakeDecorationControl control;
        GameCakeDecorationUIControl ui;
        GameObject recipeParent;
        TallenorScrollControl items, categories;
        GameSceneNextButton next;
        GameBakeryCommonData bakery;
        GameGlobalData global;

        static GameObject Node(string name, Transform parent, bool rect = false)
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static void Set(object target, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2) Player.SetField(target, (string)pairs[i], pairs[i + 1]);
        }

        static Texture2D Filled(int size, Color color)
        {
            var t = new Texture2D(size, size);
            t.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
            return t;
        }

        static T Box<T>(GameObject parent, string name, Vector3 local, Vector3 size) where T : Component
        {
            var go = Node(name, parent.transform);
            go.transform.localPosition = local;
            go.AddComponent<BoxCollider>().size = size;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = name };
            return go.AddComponent<T>();
        }

        static void MakeCake()
        {
            GameObject cake = ResourceStore.NewPrefab("recipe/ChocolateBirthdayCake");
            cake.AddComponent<CakeColorManager>();
            cake.AddComponent<CakePattenControl>();
            cake.AddComponent<Cake3DControl>();
            Set(Box<CakeColorControl>(cake, "Frosting1", Vector3.zero, new Vector3(0.3f, 0.1f, 0.3f)), "m_LayerNumber", 1);
            Box<CakePattenItem>(cake, "Patten1", Vector3.zero, new Vector3(0.3f, 0.1f, 0.3f)).m_layer = 1;
            Box<CakeTopTag>(cake, "Top", new Vector3(0f, 0.06f, 0f), new Vector3(0.3f, 0.02f, 0.3f));
            Box<CakePiectTag>(cake, "Piece", new Vector3(0.5f, 0f, 0f), new Vector3(0.05f, 0.05f, 0.05f));
            ResourceStore.Put("brush/brush_cream_001_1", Filled(8, Color.white));
            ResourceStore.Put("birthday_cake_001", Filled(8, Color.red));
            ResourceStore.Put("birthday_decoration_2d_001", Filled(256, Color.blue));
            ResourceStore.Put("birthday_decoration_2d_001_nm", Filled(256, Color.green));
            GameObject tool = ResourceStore.NewPrefab("caketool_patten");
            tool.AddComponent<Animator>();
            Node("Tip", tool.transform).AddComponent<CakePattenPointTag>();
            ResourceStore.NewPrefab("cake_top/birthday_decoration_topper_001").AddComponent<CakePhotoTopperView>();
            ResourceStore.NewPrefab("cake_topcream/birthday_topcream_002");
            ResourceStore.NewPrefab("cake_top/birthday_decoration_topper_002");
            ResourceStore.NewPrefab("ribbon_000_002_001").AddComponent<BoxCollider>().gameObject.AddComponent<CakeRibbonTag>();
            ResourceStore.NewPrefab("ribbon_000_001_001").AddComponent<BoxCollider>().gameObject.AddComponent<CakeRibbonTag>();
            Node("Mesh", ResourceStore.NewPrefab("cake_3d/birthday_decoration_3d_001").transform).AddComponent<MeshRenderer>();
            ResourceStore.NewPrefab(GameDecorationCategoryButton.PrefabPath).AddComponent<RectTransform>().gameObject.AddComponent<GameDecorationCategoryButton>();
        }

        static void MakeItemButton<T>(string path) where T : GameCakeItemButton
        {
            GameObject p = ResourceStore.NewPrefab(path);
            p.AddComponent<RectTransform>();
            var icon = Node("Icon", p.transform, true).AddComponent<Image>();
            GameObject state = Node("State", p.transform, true);
            GameObject count = Node("Count", state.transform, true);
            GameObject price = Node("Price", state.transform, true);
            Node("Text", price.transform, true).AddComponent<Text>();
            var sc = state.AddComponent<GameCakeDecorationButtonStatusControl>();
            Set(sc, "countLabel", count, "m_CountText", count.AddComponent<Text>(), "m_PriceLabel", price,
                "m_LockLabel", Node("Lock", state.transform, true), "m_GetFreeLabel", Node("Free", state.transform, true));
            var b = p.AddComponent<T>();
            Set(b, "m_Icon", icon, "m_SelectObj", Node("Select", p.transform, true), "m_StateControl", sc);
            if (b is GameCakeFrostingButton)
                Set(b, "m_HandTran", Node("Hand", p.transform, true).transform, "m_DrawTran", Node("Draw", icon.transform, true).transform);
        }

        static TallenorScrollControl Scroll(string name, Transform parent)
        {
            GameObject go = Node(name, parent, true);
            var rect = go.AddComponent<ScrollRect>();
            var grid = Node("Grid", go.transform, true).AddComponent<TallenorGridGroup>();
            var scroll = go.AddComponent<TallenorScrollControl>();
            Set(scroll, "m_ScrollRect", rect, "m_GridGroup", grid);
            return scroll;
        }

        void Build(Action<GameGlobalData> tweak = null)
        {
            GameWorld.BootMain(true);
            global = TallenorRoot.GetInstance<GameGlobalData>();
            bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            tweak?.Invoke(global);
            MakeCake();
            MakeItemButton<GameCakeFrostingButton>(PlayerKey.CakeDecoration_Frosting_Item);
            MakeItemButton<GameCakePattenButton>(PlayerKey.CakeDecoration_Patten_Item);
            MakeItemButton<GameCakeCreamButton>(PlayerKey.CakeDecoration_Cream_Item);
            MakeItemButton<GameCakeRibbonButton>(PlayerKey.CakeDecoration_Ribbon_Item);
            MakeItemButton<GameCakeTopperButton>(PlayerKey.CakeDecoration_Topper_Item);
            MakeItemButton<GameCakeDecoration3DButton>(PlayerKey.CakeDecoration_Decoration3d_Item);

            var deco = new GameObject("Decoration");
            deco.SetActive(false);
            recipeParent = Node("RecipeParent", deco.transform);
            recipeParent.transform.position = CakePos;
            GameObject rotator = Node("CakeRotate", recipeParent.transform);
            control = deco.AddComponent<GameCakeDecorationControl>();
            GameObject uiGo = Node("DecorationUI", TallenorMainController.Canvas_UI.transform, true);
            uiGo.SetActive(false);
            ui = uiGo.AddComponent<GameCakeDecorationUIControl>();
            items = Scroll("Items", uiGo.transform);
            categories = Scroll("Categories", Node("CategoryPanel", uiGo.transform, true).transform);
            next = Node("Next", uiGo.transform, true).AddComponent<GameSceneNextButton>();
            Set(ui, "m_CategoryScroll", items, "m_DecorationCategoryScroll", categories, "m_CakeDecorationControl", control,
                "m_PreButton", Node("Pre", uiGo.transform, true), "m_NextButton", next,
                "mDecorationCategoryParentObj", Node("CategoryParent", uiGo.transform, true), "m_StatusBarObj", Node("StatusBar", uiGo.transform, true));
            GameObject photo = Node("PhotoCamera", uiGo.transform, true);
            photo.SetActive(false);
            var spin = rotator.AddComponent<CCRotate>();
            // The rotator stands still here, so two strokes at one point meet on the cake.
            Set(spin, "m_Speed", Vector3.zero);
            Set(control, "m_RecipeParent", recipeParent, "m_CakeRotate", spin,
                "m_CakeParentShadow", Node("Shadow", deco.transform), "m_DoughnutParent", Node("Doughnut", deco.transform),
                "m_CakeRotateGuide", Node("RotateGuide", uiGo.transform, true), "m_CameraRotateGuide", Node("CameraGuide", uiGo.transform, true),
                "m_CakeRotatePos", recipeParent.transform, "m_CakeCameraRotatePos", recipeParent.transform,
                "m_DoughRotatePos", recipeParent.transform, "m_DoughCameraRotatePos", recipeParent.transform,
                "m_CameratRototate", recipeParent.transform, "mCameraControl", photo.AddComponent<PhotoCameraControl>(),
                "m_CakeDecorationUIControl", ui, "m_RibbonIcon", Node("RibbonIcon", uiGo.transform, true).AddComponent<Image>());
            deco.SetActive(true);
            uiGo.SetActive(true);
            // As the bakery scene starts the decoration.
            control.Init();
            control.AddEventListeners();
            ui.Init(global.GetRecipeItemData(global.m_CurRecipeItemID));
            Player.StepSeconds(2f);
        }

        void ChooseCategory(DecorationCategory category)
        {
            Pointer.Click(categories.GridGroup.transform.Find(category.ToString()).gameObject);
            Player.StepSeconds(2f);
        }

        T Item<T>(int index) where T : GameCakeItemButton
        {
            return (T)ui.m_CurItemButtons.First(b => b.ItemData.index == index);
        }

        static Vector2 Screen(Vector3 world) { return TallenorMainController.MainCamera.WorldToScreenPoint(world); }

        Vector2 CakePoint { get { return Screen(control.m_RecipeObject.transform.position); } }

        /// <summary>Pulls the item out of the strip (upwards) and drags it through the points, the finger's mouse position following.</summary>
        static void DragItem(GameCakeItemButton button, params Vector2[] path)
        {
            Vector2 start = Pointer.ScreenPositionOf(button.gameObject);
            Vector2 pulled = start + new Vector2(0f, 40f);
            InputState.MoveMouse(start);
            Pointer.Down(button.gameObject, start);
            foreach (Vector2 p in new[] { pulled }.Concat(path))
            {
                InputState.MoveMouse(p);
                Pointer.Drag(p);
                Player.Step(1);
            }
            Pointer.Up(path.Last());
            Player.StepSeconds(40f);
        }

        static void Swipe(Vector2 from, Vector2 to)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            for (int i = 1; i <= 4; i++) { InputState.MoveMouse(Vector2.Lerp(from, to, i / 4f)); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        [Fact]
        public void Stage_BringsCategoriesAndItems_MovesTheCameraPerCategory_TurnsAndTiltsOnDrag()
        {
            Build();
            Assert.Equal(6, categories.GridGroup.transform.childCount);
            Assert.Equal(12, ui.m_CurItemButtons.Count);
            Assert.All(ui.m_CurItemButtons, b => Assert.IsType<GameCakeFrostingButton>(b));
            Assert.True(Vector3.Distance(GameBakeryCommonData.DecorationCameraDefaultPos_Birthday, Camera.main.transform.localPosition) < 0.001f);
            Assert.True(next.IsComplete);

            ChooseCategory(DecorationCategory.Cake_Topper);
            Assert.True(Vector3.Distance(GameBakeryCommonData.DecorationCameraTopPos_Birthday, Camera.main.transform.localPosition) < 0.001f);
            Assert.Equal(13, ui.m_CurItemButtons.Count);
            Assert.All(ui.m_CurItemButtons, b => Assert.IsType<GameCakeTopperButton>(b));
            Assert.Equal(0, ui.m_CurItemButtons.Last().ItemData.index);

            float yaw = recipeParent.transform.eulerAngles.y;
            Swipe(new Vector2(300, 300), new Vector2(500, 300));
            Assert.NotEqual(yaw, recipeParent.transform.eulerAngles.y);
            Vector3 cameraPos = Camera.main.transform.position;
            Swipe(new Vector2(300, 200), new Vector2(300, 100));
            Assert.True(Camera.main.transform.position.y > cameraPos.y);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Frosting_DraggedOverTheCake_PaintsItsLayer_AndIsRecorded()
        {
            Build();
            var layer = control.m_RecipeObject.GetComponentInChildren<CakeColorControl>();
            DragItem(Item<GameCakeFrostingButton>(1), CakePoint + new Vector2(-20, 0), CakePoint);
            Texture2D frosting = layer.m_PaintKit.Texture;
            Assert.Contains(frosting.GetPixels32(), p => p.a > 0);
            Assert.Contains(layer.m_EffectPaintKit.Texture.GetPixels32(), p => p.a > 0);
            Assert.Equal(new[] { 1 }, bakery.m_CakeFrostingCategory);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Pattern_PipesColourAndRelief_AndTheEraserTakesItOff()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Patten);
            var item = control.m_RecipeObject.GetComponentInChildren<CakePattenItem>();
            Color32 before = ((Texture2D)MainTex(item)).GetPixel(128, 128);
            // The tool's tip is 80 px left of and 50 px below the finger.
            Vector2 at = CakePoint + new Vector2(80, 50);
            DragItem(Item<GameCakePattenButton>(101), at + new Vector2(0, 5), at);
            Color32 piped = ((Texture2D)MainTex(item)).GetPixels32().First(p => p.a > 0);
            Assert.True(piped.b > piped.r);
            Assert.Contains(101, bakery.m_CakePattenCategory);

            DragItem(Item<GameCakePattenButton>(0), at + new Vector2(0, 5), at);
            Assert.DoesNotContain(((Texture2D)MainTex(item)).GetPixels32(), p => p.a > 0);
            Assert.Equal(0, before.a);
            Assert.Empty(Player.Errors);
        }

        static Texture MainTex(CakePattenItem item) { return item.GetComponent<MeshRenderer>().material.GetTexture("_MainTex"); }

        [Fact]
        public void CreamAndToppers_AppearOnTheCake_AndTheOrderFollows()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Cream);
            Vector2 top = Screen(control.m_RecipeObject.transform.Find("Top").position);
            DragItem(Item<GameCakeCreamButton>(2), top + new Vector2(50, -50));
            Assert.NotNull(control.m_RecipeObject.transform.Find("birthday_topcream_002(Clone)"));
            Assert.Equal(2, bakery.m_SingleCategory[DecorationCategory.Cake_Cream]);

            ChooseCategory(DecorationCategory.Cake_Topper);
            top = Screen(control.m_RecipeObject.transform.Find("Top").position);
            DragItem(Item<GameCakeTopperButton>(1), top + new Vector2(50, -50));
            Player.Step(2);
            control.ClickPhotoCameraButton();
            var photo = control.m_RecipeObject.GetComponentInChildren<CakePhotoTopperView>();
            Assert.Equal(800, photo.Photo.width);
            Assert.Equal(1, bakery.m_SingleCategory[DecorationCategory.Cake_Topper]);

            DragItem(Item<GameCakeTopperButton>(2), top + new Vector2(50, -50));
            Player.Step(1);
            Assert.Null(control.m_RecipeObject.GetComponentInChildren<CakePhotoTopperView>());
            Assert.Equal(2, bakery.m_SingleCategory[DecorationCategory.Cake_Topper]);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Decoration3D_StaysWhereDroppedOnTheCake_AndIsDroppedElsewhereWithoutARecord()
        {
            Build(g => g.GetRecipeItemData(g.m_CurRecipeItemID).m_DecorationCategorys
                .First(c => c.m_DecorationCategory == DecorationCategory.Cake_Decoration3D).m_LockType = TallenorLockType.Non);
            ChooseCategory(DecorationCategory.Cake_Decoration3D);
            DragItem(Item<GameCakeDecoration3DButton>(1), CakePoint + new Vector2(0, 10), CakePoint);
            var cake3D = control.m_RecipeObject.GetComponent<Cake3DControl>();
            Assert.Equal(1, cake3D.Count);
            var placed = control.m_RecipeObject.GetComponentInChildren<CakeDecorationCollider>();
            Assert.NotNull(placed);
            Assert.True(placed.gameObject.activeInHierarchy);
            Assert.Equal(new[] { 1 }, bakery.m_CakeDecoration3DCategory);

            DragItem(Item<GameCakeDecoration3DButton>(1), new Vector2(20, 700));
            Player.Step(1);
            Assert.Equal(1, cake3D.Count);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CakeDecorationCollider>());
            Assert.Equal(new[] { 1 }, bakery.m_CakeDecoration3DCategory);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Ribbon_GoesOnTheTouchedLayer_ReplacingTheOldOne()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Ribbon);
            DragItem(Item<GameCakeRibbonButton>(2), CakePoint + new Vector2(0, 10), CakePoint);
            Assert.Equal(2, control.m_RecipeObject.GetComponentInChildren<CakeRibbonTag>().index);
            DragItem(Item<GameCakeRibbonButton>(3), CakePoint + new Vector2(0, 10), CakePoint);
            Player.Step(1);
            CakeRibbonTag ribbon = control.m_RecipeObject.GetComponentsInChildren<CakeRibbonTag>().Single();
            Assert.Equal(2, ribbon.index);
            Assert.Equal(1, ribbon.layer);
            Assert.Equal(new[] { 2 }, bakery.m_CakeRibbonCategory);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void PricedItem_IsBoughtWithCoins_GivesOneInStock_UsedUpByOneUse()
        {
            Build();
            var record = TallenorRoot.GetInstance<GameRecordStateModel>();
            record.GlodCount = 100;
            int paid = 0;
            TallenorRoot.GetInstance<GoldBuyItemSignal>().AddListener((price, trans) => paid = price);
            ChooseCategory(DecorationCategory.Cake_Cream);
            var cream = Item<GameCakeCreamButton>(3);
            var state = cream.GetComponentInChildren<GameCakeDecorationButtonStatusControl>();
            Assert.False(state.IsPurchased);
            Assert.True(state.PriceLabel.activeSelf);

            Vector2 top = Screen(control.m_RecipeObject.transform.Find("Top").position);
            DragItem(cream, top + new Vector2(50, -50));
            Assert.Equal(10, paid);
            Assert.Null(control.m_RecipeObject.transform.Find("birthday_topcream_003(Clone)"));
            // The coin counter's fly animation ends.
            TallenorRoot.GetInstance<GoldReleaseLockSignal>().Dispatch();
            Assert.Equal(1, state.Count);
            Assert.True(state.IsPurchased);
            Assert.False(state.PriceLabel.activeSelf);

            DragItem(cream, top + new Vector2(50, -50));
            Assert.Equal(0, state.Count);
            Assert.Equal(3, bakery.m_SingleCategory[DecorationCategory.Cake_Cream]);
            Assert.True(state.PriceLabel.activeSelf);
        }

        [Fact]
        public void TooFewCoins_OpensTheCoinStore_AndBuysNothing()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Cream);
            var cream = Item<GameCakeCreamButton>(4);
            DragItem(cream, new Vector2(500, 500));
            Assert.NotNull(TallenorMainController.Canvas_UI.transform.Find(TallenorMainController.MiniStorePopupName + "(Clone)"));
            Assert.Equal(0, cream.GetComponentInChildren<GameCakeDecorationButtonStatusControl>().Count);
        }

        [Fact]
        public void VideoAndPurchaseLockedItems_StayLocked_WhenTheVideoIsNotWatchedOrThePurchaseUnpaid()
        {
            Build(g => g.GetRecipeItemData(g.m_CurRecipeItemID).m_DecorationCategorys
                .First(c => c.m_DecorationCategory == DecorationCategory.Cake_Ribbon).m_LockType = TallenorLockType.RV);
            ChooseCategory(DecorationCategory.Cake_Ribbon);
            var ribbon = Item<GameCakeRibbonButton>(1);
            var state = ribbon.GetComponentInChildren<GameCakeDecorationButtonStatusControl>();
            DragItem(ribbon, CakePoint);
            Assert.True(state.IsLocked);
            Assert.Null(control.m_RecipeObject.GetComponentInChildren<CakeRibbonTag>());

            TallenorRoot.GetInstance<RequestRewardedAdsSignal>().AnswerNextRewarded();
            DragItem(ribbon, CakePoint);
            Assert.False(state.IsLocked);
            DragItem(ribbon, CakePoint + new Vector2(0, 10), CakePoint);
            Assert.NotNull(control.m_RecipeObject.GetComponentInChildren<CakeRibbonTag>());
        }

        [Fact]
        public void PurchaseLockedItem_StaysLocked_WhenThePurchaseIsUnpaid()
        {
            Build(g => g.GetRecipeItemData(g.m_CurRecipeItemID).m_DecorationCategorys
                .First(c => c.m_DecorationCategory == DecorationCategory.Cake_Ribbon).m_LockType = TallenorLockType.IAP);
            ChooseCategory(DecorationCategory.Cake_Ribbon);
            var ribbon = Item<GameCakeRibbonButton>(1);
            DragItem(ribbon, CakePoint + new Vector2(0, 10), CakePoint);
            Assert.True(ribbon.GetComponentInChildren<GameCakeDecorationButtonStatusControl>().IsLocked);
            Assert.Null(control.m_RecipeObject.GetComponentInChildren<CakeRibbonTag>());
        }

        [Fact]
        public void StockBadge_ShowsNinePlusAboveNine_AndIsSaved()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Cream);
            var state = Item<GameCakeCreamButton>(3).GetComponentInChildren<GameCakeDecorationButtonStatusControl>();
            state.Count = 12;
            Assert.Equal("9+", state.transform.Find("Count").GetComponent<Text>().text);
            Assert.True(state.transform.Find("Count").gameObject.activeSelf);
            Assert.Equal(12, TallenorRoot.GetInstance<GameRecordStateModel>().GetInt(Item<GameCakeCreamButton>(3).ItemData.ItemId));
        }

        [Fact]
        public void TakingAnItemBack_ReturnsItToStock_AndToTheOrder()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Cream);
            var state = Item<GameCakeCreamButton>(3).GetComponentInChildren<GameCakeDecorationButtonStatusControl>();
            state.Count = 1;
            control.SetTopCream(3);
            Assert.Equal(0, state.Count);
            control.SetTopCream(2);
            Assert.Equal(1, state.Count);
            Assert.Equal(2, bakery.m_SingleCategory[DecorationCategory.Cake_Cream]);
        }
    }
}
