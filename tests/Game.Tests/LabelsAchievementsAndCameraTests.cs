/*
 * Drives the started game through its scenes to check lock labels on decoration items, achievement
 * coins on the map counter, the shop-count achievement, session counters, text lookup and the
 * photo camera. EnterMap and EnterDecoration each build a fresh world and set the shared record
 * before stepping frames, so each test starts from its own state. The helpers read singletons
 * through TallenorRoot or find scene objects on each access, so a value is only there once its
 * scene is loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>Lock labels, achievement coins on the counter, the shop-count achievement, session figures, the text table and the photo camera, through the start's scenes.</summary>
    public class LabelsAchievementsAndCameraTests
    {
        static GameRecordStateModel Record { get { return TallenorRoot.GetInstance<GameRecordStateModel>(); } }
        /// <summary>
        /// Looked up again on each access, so it is null until the map scene has been built.
        /// </summary>
        static GameMapSceneManage Map { get { return Object.FindObjectOfType<GameMapSceneManage>(); } }

        /// <summary>
        /// The one-frame step lets the click's handlers run before the caller checks the result.
        /// </summary>
        static void Click(string name) { Pointer.Click(GameObject.Find(name)); Player.Step(1); }

        /// <summary>Scene 1 enters the map at the level, the guide over, the experience bar full; the shop of the next level shows its lock.</summary>
        static void EnterMap(int level, int coins)
        {
            GameWorld.NewDataFolder();
            Scenes.Install();
            Scenes.BuildMain();
            // Setting this before the map is built is what makes the lock panel of the next shop
            // open on entry, which the wait below relies on.
            GameMapData.needCheckUnlockBuilding = true;
            GameMapData.storyTimeCount = 1e6f;
            Record.guideIndex = 7;
            Record.curUserLevel = level;
            // These two values match the per-level table in MapTests for levels 1 and 2 only; any
            // other level gets 1000.
            Record.totalExpValue = level == 1 ? 25 : 1000;
            // A full bar is what lets the lock popup go on to the unlock.
            Record.curExpValue = Record.totalExpValue;
            Record.GlodCount = coins;
            // Blocks until the map exists and its lock panel is shown in the hierarchy.
            Assert.True(Player.StepUntil(() => Map != null && Map.uiBuildingPanel.lockBgUis.activeInHierarchy));
            Player.StepSeconds(0.5f);
        }

        /// <summary>The bakery's chocolate birthday cake: the order taken, production skipped, the decoration category chosen.</summary>
        static GameCakeDecorationUIControl EnterDecoration(DecorationCategory category)
        {
            GameWorld.BootMain();
            Scenes.Install();
            GameMapData.needCheckUnlockBuilding = false;
            // Sets the guide step before the bakery is entered.
            Record.guideIndex = 1;
            Record.totalExpValue = 1000;
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            global.m_CurBakeryStore = BakeryStore.shop_1;
            global.m_CurRecipeItemID = RecipeItemID.ChocolateBirthdayCake;
            TallenorMainController.EnterScene(TallenorSceneID.Bakery_Common);
            // The waits are fixed frame time so the customer bubble, the skip button and the
            // decoration UI are each in place before they are used.
            Player.StepSeconds(4f);
            Click("CustomBubble");
            Player.StepSeconds(3f);
            Click("Skip");
            Player.StepSeconds(5f);
            var ui = Object.FindObjectOfType<GameCakeDecorationUIControl>();
            // The category's enum name is also the name of its button under the grid.
            Pointer.Click(ui.transform.Find("CategoryPanel/Categories/Grid/" + category).gameObject);
            Player.StepSeconds(2f);
            return ui;
        }

        [Fact]
        public void VideoLockedItem_ShowsItsLockAndGetFreeLabels_TillTheVideoIsWatched()
        {
            GameCakeDecorationUIControl ui = EnterDecoration(DecorationCategory.Cake_Decoration3D);
            // Item index 1 is the one these tests expect to be video-locked.
            var state = ui.m_CurItemButtons.First(b => b.ItemData.index == 1).GetComponentInChildren<GameCakeDecorationButtonStatusControl>();
            Assert.True(state.LockLabel.activeSelf);
            Assert.True(state.GetFreeLabel.activeSelf);

            // Calling the video-release handler directly should hide both labels at once.
            state.OnRvReleased();
            Assert.False(state.LockLabel.activeSelf);
            Assert.False(state.GetFreeLabel.activeSelf);
        }

        [Fact]
        public void AchievementCoins_ShowOnTheMapsCoinCounterAtOnce()
        {
            EnterMap(1, 5);
            // Starting at 5 coins, two calls are expected to leave the counter at 15, so each call
            // adds 5 and the counter updates without a further step.
            GameCenterData.Instance.SetWinContestAchievements();
            GameCenterData.Instance.SetWinContestAchievements();
            Assert.Equal("15", Map.glodControl.transform.Find("GoldText").GetComponent<Text>().text);
        }

        [Fact]
        public void UnlockingTheSecondShop_ReportsTheShopCountAchievement()
        {
            EnterMap(1, 0);
            Click(MapBuildingDetailPanel.UnlockKey);
            Click(MapBuildingLockPopup.UnlockKey);
            Assert.Equal(2, Record.curUserLevel);
            // Shop count 2 is expected to report the achievement at 100 percent progress, and the
            // coins go from 0 to 10.
            Assert.Equal(100, TallenorGcGpgsService.Instance.AchievementProgress[GameCenterData.ACHIEVEMENT_BakeryTycoon_I]);
            Assert.Equal(10, Record.GlodCount);
        }

        [Fact]
        public void AStartOfTheGame_CountsOneSession_AndPlayTimeAddsUpInSeconds()
        {
            GameWorld.BootMain(withScenes: true);
            Player.StepSeconds(10f);
            // A new record model reads the saved values, so this checks what was stored and not
            // in-memory state.
            var saved = new TallenorGlobalRecordModel();
            Assert.Equal(1, saved.SessionNumber);
            // Ten seconds of stepping count as a duration of 10.
            Assert.Equal(10, saved.GameDuration);
        }

        [Fact]
        public void TextTable_TheNeedCoinPopupSaysThePrice_AndTheLogoFollowsTheLanguage()
        {
            EnterMap(2, 100);
            Click(MapBuildingDetailPanel.UnlockKey);
            Click(MapBuildingLockPopup.UnlockKey);
            // At level 2 the next shop costs 350, more than the 100 coins held, so the need-coin
            // popup opens and its text carries the price.
            Assert.Contains("350 ", GameObject.Find("MapNeedCoinPopup(Clone)").GetComponent<MapNeedCoinPopup>().contentText.text);

            Assert.Equal("logo_title_en", GameLocalization.Get("tex_logo_title"));
            Device.Language = SystemLanguage.Chinese;
            // After the language changes, the same lookup returns the Chinese entry.
            Assert.Equal("logo_content_cn", GameLocalization.Get("tex_logo_content"));
            // This key is expected to come back unchanged.
            Assert.Equal("txt_contest_cookie", GameLocalization.Get("txt_contest_cookie"));
        }

        [Fact]
        public void PhotoTopper_RunsTheBackCameraPreview_SwitchesToTheFront_AndStopsOnBack()
        {
            GameCakeDecorationUIControl ui = EnterDecoration(DecorationCategory.Cake_Topper);
            GameObject topper = ui.m_CurItemButtons.First(b => b.ItemData.index == 1).gameObject;
            // Press and release happen 40 units apart, with frames stepped between, so the item is
            // dragged onto the cake rather than clicked.
            Vector2 from = Pointer.ScreenPositionOf(topper);
            InputState.MoveMouse(from);
            Pointer.Down(topper, from);
            InputState.MoveMouse(from + new Vector2(0, 40));
            Pointer.Drag(from + new Vector2(0, 40));
            Player.Step(1);
            Pointer.Up(from + new Vector2(0, 40));
            Player.Step(2);

            var camera = Object.FindObjectOfType<PhotoCameraControl>();
            Assert.True(camera.gameObject.activeSelf);
            // The texture is kept so its state can be checked after the camera swaps it.
            WebCamTexture back = camera.CameraTexture;
            Assert.True(back.isPlaying);
            Assert.Equal("Back Camera", back.deviceName);

            var decoration = Object.FindObjectOfType<GameCakeDecorationControl>();
            // Switching must stop the old texture and put in a new one for the other device.
            decoration.ClickPhotoSwitchCamera();
            Assert.False(back.isPlaying);
            Assert.Equal("Front Camera", camera.CameraTexture.deviceName);
            WebCamTexture front = camera.CameraTexture;

            // Going back stops the running texture and hides the camera object.
            decoration.ClickPhotoBackButton();
            Assert.False(front.isPlaying);
            Assert.False(camera.gameObject.activeSelf);
        }
    }
}
