// Stand-in-only counterpart of the device the game runs on: the host part (the start, a test)
// chooses the platform and language that Application reports, and reads what the game asked of
// the application (quit, open a web page). Player.Reset sets it back.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Device
    {
        static Device() { Player.ResetHooks += Clear; }

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage Language { get; set; } = SystemLanguage.English;
        public static string Identifier { get; set; } = "com.standin.game";

        /// <summary>Set when the game called Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The pages the game asked Application.OpenURL to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        static void Clear()
        {
            Platform = RuntimePlatform.LinuxPlayer;
            Language = SystemLanguage.English;
            QuitRequested = false;
            OpenedUrls.Clear();
        }
    }
}
