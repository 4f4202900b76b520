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
        public static bool isEditor { get { return false; } }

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
