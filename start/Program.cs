// The start: does only the engine's host part. It builds scene 0 in code (Scenes.BuildStartup: a
// GameObject holding Game.GameStartup and the localized logos, as the scene would), builds each
// scene the game then asks for (Scenes.cs), steps frames, and prints what the game did and asked for.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

static class Program
{
    static int Main(string[] args)
    {
        Player.DataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-start");
        Console.WriteLine("data folder: " + Player.DataPath);
        Scenes.Install();

        Console.WriteLine("scene 0: GameStartup and the logos");
        Scenes.BuildStartup();
        Player.StepSeconds(3f);

        Console.WriteLine("frames run: " + Time.frameCount);
        Console.WriteLine("target frame rate: " + Application.targetFrameRate);
        Console.WriteLine("scenes asked for: " + string.Join(", ", Player.SceneRequests));
        return Player.SceneRequests.Count > 1 ? 0 : 1;
    }
}
