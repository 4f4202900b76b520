/*
 * Drives the startup scene frame by frame through Player and checks what it sets: the frame rate
 * on the first frame, a request for scene 1 on the second, and Chinese logo textures when
 * Device.Language is either Chinese variant. Parallel runs are turned off because Player, Device
 * and Application are static.
 */
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class BootTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Player is reset before every one.
        /// </summary>
        public BootTests() { Player.Reset(); }

        [Fact]
        public void Boot_SetsFrameRateThenAsksForSceneOneAfterTwoFrameEnds()
        {
            Scenes.BuildStartup();

            Player.Step(1);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(Player.SceneRequests);

            Player.Step(1);
            Assert.Equal(new object[] { 1 }, Player.SceneRequests);
        }

        [Theory]
        [InlineData(SystemLanguage.ChineseSimplified)]
        [InlineData(SystemLanguage.ChineseTraditional)]
        public void Boot_AChineseDeviceShowsTheChineseLogos(SystemLanguage language)
        {
            Device.Language = language;
            Scenes.BuildStartup();

            Player.Step(1);
            Assert.Equal("logo_title_cn", GameObject.Find("tex_logo_title").GetComponent<Image>().material.mainTexture.name);
            Assert.Equal("logo_content_cn", GameObject.Find("tex_logo_content").GetComponent<Image>().material.mainTexture.name);
        }
    }
}
