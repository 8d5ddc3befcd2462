// Stand-in for UnityEngine.SceneManagement: there is one scene; loading one is only logged.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Debug.Log("SceneManager.LoadScene " + sceneBuildIndex + " " + mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("SceneManager.LoadScene " + sceneName + " " + mode);
        }
    }
}
