// Stand-in for UnityEngine.SceneManagement: jig scenes are not written, so loading and unloading
// prints the scene's name and returns a finished operation.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive = 1 }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Engine.Show("scene " + sceneName + " loaded");
            return new AsyncOperation { isDone = true };
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Engine.Show("scene " + sceneName + " unloaded");
            return new AsyncOperation { isDone = true };
        }
    }
}
