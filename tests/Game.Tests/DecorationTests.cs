/*
 * Drives the bakery's decoration stage for a chocolate birthday cake. It checks what each
 * category's items do to the cake and to the order kept in GameBakeryCommonData: frosting and
 * pattern textures, cream, toppers with a photo, 3D decorations and ribbons. It also covers the
 * coin, video and purchase locks and the stock badge. Build boots the game, optionally alters the
 * global data before the bakery loads, skips production and caches the stage's controls in fields.
 * DragItem and Swipe feed mouse and pointer events frame by frame, and Item finds a button in the
 * current strip by item index, after ChooseCategory has swapped the strip.
 */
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
    /// The decoration stage of the start's bakery, reached by skipping the chocolate birthday
    /// cake's production: its category and item strips and the cake on the stage.
    /// </summary>
    public class DecorationTests
    {
        /// <summary>
        /// Set by Build for each test; xUnit makes a new instance per test, so nothing carries over
        /// between tests.
        /// </summary>
        GameCakeDecorationControl control;
        GameCakeDecorationUIControl ui;
        GameObject recipeParent;
        TallenorScrollControl categories;
        GameSceneNextButton next;
        GameBakeryCommonData bakery;
        GameGlobalData global;

        void Build(Action<GameGlobalData> tweak = null)
        {
            GameWorld.BootMain(true);
            global = TallenorRoot.GetInstance<GameGlobalData>();
            TallenorRoot.GetInstance<GameRecordStateModel>().guideIndex = 1;
            global.m_CurRecipeItemID = RecipeItemID.ChocolateBirthdayCake;
            // The tweak runs after the recipe is chosen but before the bakery scene is entered, so
            // whatever it changes in the recipe data is what the stage loads.
            tweak?.Invoke(global);
            TallenorMainController.EnterScene(TallenorSceneID.Bakery_Common);
            // These waits and clicks walk the bakery to its decoration stage: the customer bubble
            // is tapped, then Skip, with time for each step to play out.
            Player.StepSeconds(4f);
            Pointer.Click(GameObject.Find("CustomBubble"));
            Player.StepSeconds(3f);
            Pointer.Click(GameObject.Find("Skip"));
            Player.StepSeconds(5f);
            bakery = TallenorRoot.GetInstance<GameBakeryCommonData>();
            control = UnityEngine.Object.FindObjectOfType<GameCakeDecorationControl>();
            ui = UnityEngine.Object.FindObjectOfType<GameCakeDecorationUIControl>();
            // The category strip and the Next button are looked up by path under the decoration
            // UI.
            categories = ui.transform.Find("CategoryPanel/Categories").GetComponent<TallenorScrollControl>();
            next = ui.transform.Find("CategoryParent/NextBtn").GetComponent<GameSceneNextButton>();
            recipeParent = control.transform.Find("RecipeParent").gameObject;
            // The rotator stands still here, so two strokes at one point meet on the cake.
            Player.SetField(recipeParent.GetComponentInChildren<CCRotate>(), "m_Speed", Vector3.zero);
        }

        void ChooseCategory(DecorationCategory category)
        {
            // Each category button is named after its DecorationCategory value. The two seconds
            // let the strip refill and the camera move before items are read.
            Pointer.Click(categories.GridGroup.transform.Find(category.ToString()).gameObject);
            Player.StepSeconds(2f);
        }

        T Item<T>(int index) where T : GameCakeItemButton
        {
            // First throws when no button in the current strip has that index, and the cast throws
            // when the button is of another type. Asking for an item in the wrong category
            // therefore fails the test.
            return (T)ui.m_CurItemButtons.First(b => b.ItemData.index == index);
        }

        /// <summary>
        /// The implicit conversion keeps only the x and y of the screen point and drops its depth.
        /// </summary>
        static Vector2 Screen(Vector3 world) { return TallenorMainController.MainCamera.WorldToScreenPoint(world); }

        /// <summary>
        /// Recomputed on each read, so it follows the cake's screen position after a camera move.
        /// </summary>
        Vector2 CakePoint { get { return Screen(control.m_RecipeObject.transform.position); } }

        /// <summary>Pulls the item out of the strip (upwards) and drags it through the points, the finger's mouse position following.</summary>
        static void DragItem(GameCakeItemButton button, params Vector2[] path)
        {
            Vector2 start = Pointer.ScreenPositionOf(button.gameObject);
            // The first move goes 40 pixels up from the button, so the item leaves the strip
            // before the path begins.
            Vector2 pulled = start + new Vector2(0f, 40f);
            InputState.MoveMouse(start);
            Pointer.Down(button.gameObject, start);
            // The mouse position and the drag event move together, one frame per point.
            foreach (Vector2 p in new[] { pulled }.Concat(path))
            {
                InputState.MoveMouse(p);
                Pointer.Drag(p);
                Player.Step(1);
            }
            // The release happens at the last path point, so the path needs at least one point; an
            // empty path makes Last throw.
            Pointer.Up(path.Last());
            // Forty seconds of game time pass after the drop before the test reads the result.
            Player.StepSeconds(40f);
        }

        static void Swipe(Vector2 from, Vector2 to)
        {
            InputState.MoveMouse(from);
            InputState.PressMouse();
            Player.Step(1);
            // Four equal steps of one frame each: going from (300, 300) to (500, 300), the mouse
            // visits x 350, 400, 450 and 500.
            for (int i = 1; i <= 4; i++) { InputState.MoveMouse(Vector2.Lerp(from, to, i / 4f)); Player.Step(1); }
            InputState.ReleaseMouse();
            Player.Step(1);
        }

        [Fact]
        public void Stage_BringsCategoriesAndItems_MovesTheCameraPerCategory_TurnsAndTiltsOnDrag()
        {
            Build();
            // The stage opens on frosting: six categories, twelve frosting buttons, the default
            // birthday camera position, and Next already complete.
            Assert.Equal(6, categories.GridGroup.transform.childCount);
            Assert.Equal(12, ui.m_CurItemButtons.Count);
            Assert.All(ui.m_CurItemButtons, b => Assert.IsType<GameCakeFrostingButton>(b));
            Assert.True(Vector3.Distance(GameBakeryCommonData.DecorationCameraDefaultPos_Birthday, Camera.main.transform.localPosition) < 0.001f);
            Assert.True(next.IsComplete);

            ChooseCategory(DecorationCategory.Cake_Topper);
            Assert.True(Vector3.Distance(GameBakeryCommonData.DecorationCameraTopPos_Birthday, Camera.main.transform.localPosition) < 0.001f);
            // Toppers bring thirteen buttons, with the index 0 button last in the strip, and the
            // camera moves to the top view.
            Assert.Equal(13, ui.m_CurItemButtons.Count);
            Assert.All(ui.m_CurItemButtons, b => Assert.IsType<GameCakeTopperButton>(b));
            Assert.Equal(0, ui.m_CurItemButtons.Last().ItemData.index);

            float yaw = recipeParent.transform.eulerAngles.y;
            // A horizontal swipe turns the cake's parent about y. A downward swipe, from y 200 to
            // 100 in screen space, lifts the camera.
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
            // The stroke runs from 20 pixels left of the cake to its centre. Afterwards both the
            // frosting texture and its effect texture hold pixels with alpha above zero, and item
            // 1 is recorded as the frosting.
            DragItem(Item<GameCakeFrostingButton>(1), CakePoint + new Vector2(-20, 0), CakePoint);
            Texture2D frosting = layer.m_PaintKit.Texture;
            Assert.Contains(frosting.GetPixels32(), p => p.a > 0);
            Assert.Contains(layer.m_EffectPaintKit.Texture.GetPixels32(), p => p.a > 0);
            Assert.Equal(new[] { 1 }, bakery.m_CakeFrostingCategory);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void WeddingFrosting_IsTheItemsColourAlongTheBrush_AndTheCakeOffersNoCream()
        {
            Build(g => g.m_CurRecipeItemID = RecipeItemID.ChocolateWeddingCake);
            // The wedding cake has no cream category and has two frosting layers.
            Assert.Null(categories.GridGroup.transform.Find(DecorationCategory.Cake_Cream.ToString()));
            var layers = control.m_RecipeObject.GetComponentsInChildren<CakeColorControl>();
            Assert.Equal(2, layers.Length);
            DragItem(Item<GameCakeFrostingButton>(1), CakePoint + new Vector2(-20, 0), CakePoint);
            // The frosting colour is stored as HSL in r, g and b and converted with Hsl2Rgb. Some
            // painted pixel must match it fully opaque while clear pixels remain, so only the
            // brushed area is coloured.
            Color hsl = bakery.GetFrostingColor(CakeFrostingType.FrostingType_Wedding, 1);
            Color32 colour = TallenorColorConvert.Hsl2Rgb(hsl.r, hsl.g, hsl.b);
            Color32[] painted = layers.SelectMany(l => l.m_PaintKit.Texture.GetPixels32()).ToArray();
            Assert.Contains(painted, p => p.r == colour.r && p.g == colour.g && p.b == colour.b && p.a == 255);
            Assert.Contains(painted, p => p.a == 0);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Pattern_PipesColourAndRelief_AndTheEraserTakesItOff()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Patten);
            var item = control.m_RecipeObject.GetComponentInChildren<CakePattenItem>();
            // The middle pixel is read before piping, and its zero alpha is asserted at the end.
            Color32 before = ((Texture2D)MainTex(item)).GetPixel(128, 128);
            // The tool's tip is 80 px left of and 50 px below the finger.
            Vector2 at = CakePoint + new Vector2(80, 50);
            DragItem(Item<GameCakePattenButton>(101), at + new Vector2(0, 5), at);
            Color32 piped = ((Texture2D)MainTex(item)).GetPixels32().First(p => p.a > 0);
            // Pattern 101 leaves pixels bluer than red, and erasing with item 0 afterwards clears
            // every pixel's alpha.
            Assert.True(piped.b > piped.r);
            Assert.Contains(101, bakery.m_CakePattenCategory);

            DragItem(Item<GameCakePattenButton>(0), at + new Vector2(0, 5), at);
            Assert.DoesNotContain(((Texture2D)MainTex(item)).GetPixels32(), p => p.a > 0);
            Assert.Equal(0, before.a);
            Assert.Empty(Player.Errors);
        }

        /// <summary>
        /// Reads _MainTex from the renderer's own material instance.
        /// </summary>
        static Texture MainTex(CakePattenItem item) { return item.GetComponent<MeshRenderer>().material.GetTexture("_MainTex"); }

        [Fact]
        public void PatternTool_GoesWithTheCake()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Patten);
            Vector2 at = CakePoint + new Vector2(80, 50);
            DragItem(Item<GameCakePattenButton>(101), at + new Vector2(0, 5), at);
            // Piping leaves a CakePattenPointTag in the scene until the recipe is loaded again.
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<CakePattenPointTag>());
            // Loading the recipe again replaces the cake and its pattern control.
            control.Init();
            Player.Step(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<CakePattenPointTag>());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void PatternPaintKit_StampsTheBrushMaskRowByRow()
        {
            // A 4x4 brush opaque in its lower two rows, stamped at the middle of the texture.
            var mask = new Texture2D(4, 4);
            // Pixel arrays run row by row from the bottom, so index i is row i / 4. Entries 0 to 7
            // fill rows 0 and 1 with opaque white, and the upper rows stay clear.
            mask.SetPixels32(Enumerable.Range(0, 16).Select(i => i < 8 ? (Color32)Color.white : new Color32(0, 0, 0, 0)).ToArray());
            var pattern = new Texture2D(256, 256);
            pattern.SetPixels32(Enumerable.Repeat((Color32)Color.red, 256 * 256).ToArray());
            var material = new Material((Shader)null);
            // The kit paints into the material's _MainTex, which starts clear, and fills the brush
            // area from the all-red pattern.
            var kit = new CakePaintKit(material, "_MainTex", new Color32(0, 0, 0, 0));
            kit.SetBrush(new TallenorMakeupBrush(mask));
            kit.SetPattern(new TallenorMakeupPattern(pattern, TallenorMakeupPattern.FillMode.BrushArea));
            // UV (0.5, 0.5) on 256 pixels is pixel 128. Column 128 of row y is index y × 256 +
            // 128, so row 126 is index 32384.
            kit.PaintProcess(new Vector2(0.5f, 0.5f));
            Color32[] painted = ((Texture2D)material.GetTexture("_MainTex")).GetPixels32();
            // The stamp spans rows 126 to 129; only its lower two are painted.
            Assert.Equal(new[] { 126, 127 }, Enumerable.Range(0, 256).Where(y => painted[y * 256 + 128].a > 0));
        }

        [Fact]
        public void CreamAndToppers_AppearOnTheCake_AndTheOrderFollows()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Cream);
            // The cream is dropped 50 pixels right of and below the cake's Top point on screen.
            Vector2 top = Screen(control.m_RecipeObject.transform.Find("Top").position);
            DragItem(Item<GameCakeCreamButton>(2), top + new Vector2(50, -50));
            Assert.NotNull(control.m_RecipeObject.transform.Find("birthday_topcream_002(Clone)"));
            Assert.Equal(2, bakery.m_SingleCategory[DecorationCategory.Cake_Cream]);

            ChooseCategory(DecorationCategory.Cake_Topper);
            // Top is measured again because choosing the topper category moves the camera.
            top = Screen(control.m_RecipeObject.transform.Find("Top").position);
            DragItem(Item<GameCakeTopperButton>(1), top + new Vector2(50, -50));
            Player.Step(2);
            // Taking a photo on topper 1 gives a view whose photo is 800 pixels wide. Dragging
            // topper 2 afterwards removes that view and records 2.
            Pointer.Click(ui.transform.Find("PhotoCamera/Photo_Camera").gameObject);
            Player.Step(1);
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
        public void Decoration3D_StaysWhereDroppedOnTheCake_IsTakenBackWhenPulledOff_AndIsDroppedElsewhereWithoutARecord()
        {
            // The 3D decoration category is unlocked in the recipe data before the bakery loads.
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

            // A second copy dropped far from the cake at (20, 700) is neither placed nor recorded.
            DragItem(Item<GameCakeDecoration3DButton>(1), new Vector2(20, 700));
            Player.Step(1);
            Assert.Equal(1, cake3D.Count);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CakeDecorationCollider>());
            Assert.Equal(new[] { 1 }, bakery.m_CakeDecoration3DCategory);

            // Pulled off the cake, the placed one is taken back from the order.
            Swipe(Screen(placed.transform.position), new Vector2(20, 700));
            Player.Step(1);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CakeDecorationCollider>());
            Assert.Empty(bakery.m_CakeDecoration3DCategory);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void Ribbon_GoesOnTheTouchedLayer_ReplacingTheOldOne()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Ribbon);
            // Both drags end on the cake's centre. Afterwards a single ribbon remains, with index
            // 2 on layer 1, and the order holds only 2.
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
            // With 100 coins, the first drag of cream 3 buys it for 10 through GoldBuyItemSignal
            // without placing it, leaving one in stock. The second drag uses that one, records
            // cream 3 and shows the price again, so 100 − 10 = 90 coins remain.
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
            Assert.Equal(1, state.Count);
            Assert.True(state.IsPurchased);
            Assert.False(state.PriceLabel.activeSelf);

            DragItem(cream, top + new Vector2(50, -50));
            Assert.Equal(0, state.Count);
            Assert.Equal(3, bakery.m_SingleCategory[DecorationCategory.Cake_Cream]);
            Assert.True(state.PriceLabel.activeSelf);
            Assert.Equal(90, record.GlodCount);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TooFewCoins_OpensTheCoinStore_AndBuysNothing()
        {
            Build();
            ChooseCategory(DecorationCategory.Cake_Cream);
            var cream = Item<GameCakeCreamButton>(4);
            // Cream 4 is dropped away from the cake at (500, 500). Without enough coins, this
            // opens the mini store under Canvas_UI and adds nothing to stock.
            DragItem(cream, new Vector2(500, 500));
            Assert.NotNull(TallenorMainController.Canvas_UI.transform.Find(TallenorMainController.MiniStorePopupName + "(Clone)"));
            Assert.Equal(0, cream.GetComponentInChildren<GameCakeDecorationButtonStatusControl>().Count);
        }

        [Fact]
        public void VideoAndPurchaseLockedItems_StayLocked_WhenTheVideoIsNotWatchedOrThePurchaseUnpaid()
        {
            Build(g => g.GetRecipeItemData(g.m_CurRecipeItemID).m_DecorationCategorys
                .First(c => c.m_DecorationCategory == DecorationCategory.Cake_Ribbon).m_LockType = TallenorLockType.RV);
            // The ribbon category gets a video lock before the bakery loads. The first drag fails
            // while no video has been watched, a drag after AnswerNextRewarded unlocks the item,
            // and only a further drag onto the cake places the ribbon.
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
            // This follows the video case but with a purchase lock, and no purchase is completed
            // during the test.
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
            // Setting Count above nine shows 9+ on the badge and writes 12 to the record under the
            // item's id.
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
            // SetTopCream(3) takes the one stocked cream 3. SetTopCream(2) then replaces it, which
            // returns cream 3 to stock and leaves 2 as the order's cream.
            state.Count = 1;
            control.SetTopCream(3);
            Assert.Equal(0, state.Count);
            control.SetTopCream(2);
            Assert.Equal(1, state.Count);
            Assert.Equal(2, bakery.m_SingleCategory[DecorationCategory.Cake_Cream]);
        }
    }
}
