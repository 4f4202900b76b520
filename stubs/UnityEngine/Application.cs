// Stand-in for UnityEngine.Application: the frame rate the game asks for, the data folder that the
// host part sets, and what the game asked the application to do.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataFolder;

        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get { return true; } }

        /// <summary>The platform and language the host part chose (StandIn.Device): a Linux player in English unless set.</summary>
        public static RuntimePlatform platform { get { return StandIn.Device.Platform; } }
        public static SystemLanguage systemLanguage { get { return StandIn.Device.Language; } }
        public static string identifier { get { return StandIn.Device.Identifier; } }

        /// <summary>Records the request (StandIn.Device.QuitRequested); the program goes on.</summary>
        public static void Quit()
        {
            StandIn.Device.QuitRequested = true;
            Debug.Log("application quit requested");
        }

        public static void OpenURL(string url)
        {
            StandIn.Device.OpenedUrls.Add(url);
            Debug.Log("open url: " + url);
        }

        /// <summary>Set by the host part; a fresh temporary folder otherwise.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Path.Combine(Path.GetTempPath(), "game-data-" + System.Environment.ProcessId);
                    Directory.CreateDirectory(dataFolder);
                }
                return dataFolder;
            }
            internal set { dataFolder = value; Directory.CreateDirectory(value); }
        }
    }
}
