/*
 * Sets the target frame rate to 30, waits through two end-of-frame points, then loads the scene at
 * build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Game
{
    public class GameStartup : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(Startup());
        }
        IEnumerator Startup()
        {
            Application.targetFrameRate = 30;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            SceneManager.LoadScene(1);
        }
    }
}
