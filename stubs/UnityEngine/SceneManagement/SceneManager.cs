// Stand-in for UnityEngine.SceneManagement.SceneManager: records the scene the game asks for and
// hands the request to the host part (StandIn.Player), which builds the scene in code.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { StandIn.Player.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { StandIn.Player.RequestScene(sceneName); }
    }
}
