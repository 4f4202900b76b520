using Game;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class BootTests
    {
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
    }
}
