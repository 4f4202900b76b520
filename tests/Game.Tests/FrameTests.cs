/*
 * Drives the main scene's frame: scene switching through TallenorMainController, popups opened by
 * key and closed by button or back key, analytics logging, and the startup logos. Each test starts
 * from a fresh engine and data folder through GameWorld. It then advances frames with Player.Step
 * or Player.StepSeconds and checks the global data, signals and scene objects that result. Scene
 * switches need frames to finish, so checks on the new scene come only after stepping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class FrameTests
    {
        [Fact]
        public void EnteringAScene_SwitchesModulesAndSceneIds()
        {
            // Booting the main scene leaves the game on the map, which is also the first entry of
            // Player.SceneRequests checked at the end.
            GameWorld.BootMain();
            var global = TallenorRoot.GetInstance<GameGlobalData>();
            Assert.Equal(TallenorSceneID.Map, global.CurSceneID);

            // A switch is in progress while sceneSwitchControl is set. Two frames are enough for
            // it to finish and clear, after which the previous scene becomes FrontSceneID.
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Assert.NotNull(TallenorMainController.sceneSwitchControl);
            Player.Step(2);
            Assert.Null(TallenorMainController.sceneSwitchControl);
            Assert.Equal(TallenorSceneID.Contest, global.CurSceneID);
            Assert.Equal(TallenorSceneID.Map, global.FrontSceneID);
            // While the contest is current, repeated GetInstance calls hand back the same
            // ContestData.
            Assert.Same(TallenorRoot.GetInstance<ContestData>(), TallenorRoot.GetInstance<ContestData>());

            TallenorMainController.EnterScene(TallenorSceneID.Map);
            Player.Step(2);
            Assert.Equal(TallenorSceneID.Contest, global.FrontSceneID);
            // Once the map is entered again, the contest's data is no longer available, so asking
            // for it throws.
            Assert.Throws<InvalidOperationException>(() => TallenorRoot.GetInstance<ContestData>());
            Assert.Equal(new object[] { "Map", "Contest", "Map" }, Player.SceneRequests);
        }

        [Fact]
        public void EnterScene_IsIgnoredWhileASwitchIsRunning()
        {
            GameWorld.BootMain();
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            // This request arrives while the first switch still runs and is dropped, so after
            // stepping the contest, not the bakery, is current.
            TallenorMainController.EnterScene(TallenorSceneID.Bakery_Common);
            Player.Step(2);
            Assert.Equal(TallenorSceneID.Contest, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
        }

        [Fact]
        public void Popup_ShownByKey_ButtonsReportKeys_CloseReportsThePopupKey()
        {
            GameWorld.BootMain();
            const string key = TallenorMainController.MainStorePopupName;
            var closed = new List<string>();
            var clicked = new List<string>();
            TallenorRoot.GetInstance<TallenorPopupClosedSignal>().AddListener(closed.Add);
            TallenorRoot.GetInstance<TallenorUIButtonClickSignal>().AddListener(b => clicked.Add(b.ButtonKey));

            TallenorMainController.ShowPopup(key);
            Player.Step(1);
            // Instantiated popups get Unity's (Clone) suffix after the key, which is how the popup
            // is found under the UI canvas.
            Transform popup = TallenorMainController.Canvas_UI.transform.Find(key + "(Clone)");
            Assert.NotNull(popup);
            Assert.True(TallenorMainController.isPopupShowing);

            // The button signal reports the button's own key, Close, while the closed signal
            // reports the popup key. The second of waiting lets the close finish before the popup
            // is checked to be gone.
            Pointer.Click(popup.Find("Content/Close").gameObject);
            Player.StepSeconds(1f);
            Assert.Equal(new[] { "Close" }, clicked);
            Assert.Equal(new[] { key }, closed);
            Assert.False(TallenorMainController.isPopupShowing);
            Assert.Null(TallenorMainController.Canvas_UI.transform.Find(key + "(Clone)"));
        }

        [Fact]
        public void BackKey_ClosesOnlyThePopupOnTop()
        {
            GameWorld.BootMain();
            var closed = new List<string>();
            TallenorRoot.GetInstance<TallenorPopupClosedSignal>().AddListener(closed.Add);
            TallenorMainController.ShowPopup(TallenorMainController.MainStorePopupName);
            // The mini store is shown last, so it sits on top. Escape is then held for one frame
            // and released.
            TallenorMainController.ShowPopup(TallenorMainController.MiniStorePopupName);
            Player.Step(1);

            InputState.PressKey(KeyCode.Escape);
            Player.Step(1);
            InputState.ReleaseKey(KeyCode.Escape);
            Player.StepSeconds(1f);

            Assert.Equal(new[] { TallenorMainController.MiniStorePopupName }, closed);
            // The main store popup stays open, so a popup is still showing.
            Assert.True(TallenorMainController.isPopupShowing);
        }

        [Fact]
        public void Analytics_SceneEntryFromDoneCountsTheFunnelAndLogsItsParameters()
        {
            // Only the root object is made here, without a scene, so the analytics calls run
            // against fresh records.
            GameWorld.Start();
            var log = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured to read the analytics lines. It is restored in the
            // finally block so a failing call does not leave later output going into this writer.
            Console.SetOut(log);
            try
            {
                GameFlurry.m_CurSceneEntryFrom = SceneEntryFrom.From_Done_Click;
                GameFlurry.Instance.SendSceneEntry("Map");
                GameFlurry.Instance.StartEventDuration("Map");
            }
            finally
            {
                Console.SetOut(console);
            }
            // Sending a scene entry from the done button counts one funnel scene.
            Assert.Equal(1, TallenorRoot.GetInstance<TallenorGlobalRecordModel>().FunnelSceneCount);
            Assert.Contains("analytics: Scene_Entry {From_Done_Click=1_Map_unlocked, 1_Progress=1}", log.ToString());
            Assert.Contains("analytics: start Map_duration_unlocked", log.ToString());
        }

        [Fact]
        public void SceneZero_ShowsTheLogosOfTheDeviceLanguage()
        {
            foreach (SystemLanguage language in new[] { SystemLanguage.English, SystemLanguage.Chinese })
            {
                GameWorld.NewDataFolder();
                Device.Language = language;
                Scenes.BuildStartup();
                Player.Step(1);
                // Chinese gets the _cn logos and every other language the _en ones. Each pass uses
                // a new data folder so the first pass leaves nothing behind.
                string suffix = language == SystemLanguage.Chinese ? "_cn" : "_en";
                Assert.Equal("logo_title" + suffix, GameObject.Find("tex_logo_title").GetComponent<Image>().material.mainTexture.name);
                Assert.Equal("logo_content" + suffix, GameObject.Find("tex_logo_content").GetComponent<Image>().material.mainTexture.name);
            }
        }
    }
}
