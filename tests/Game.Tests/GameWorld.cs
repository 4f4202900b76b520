using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>
    /// A fresh engine with its own data folder, and the game's context object as scene 1 holds it.
    /// </summary>
    public static class GameWorld
    {
        public static string NewDataFolder()
        {
            Player.Reset();
            // The game centre keeps the models of the game that first asked for it; each test is a new game.
            typeof(GameCenterData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // So do the contest's draw pools, which a process keeps and draws from without replacement.
            foreach (string pool in new[] { "randomContestIds", "randomContestTypes" })
                typeof(ContestData).GetField(pool, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Player.DataPath = folder;
            return folder;
        }

        public static void Start()
        {
            NewDataFolder();
            MakeRoot();
        }

        /// <summary>A fresh engine with scene 1 built and started; with scenes, the scenes the game enters are built too.</summary>
        public static void BootMain(bool withScenes = false)
        {
            NewDataFolder();
            if (withScenes) Scenes.Install();
            Scenes.BuildMain();
            Player.Step(2);
        }

        public static void MakeRoot()
        {
            new GameObject("TallenorRoot").AddComponent<TallenorRoot>();
        }
    }
}
