// Stand-in for UnityEngine.SceneManagement: jig scenes are not written, so loading and unloading
// records and prints the scene's name and returns a finished operation.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<string> loaded = new List<string>();

        public static int sceneCount => loaded.Count;

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single) loaded.Clear();
            loaded.Add(sceneName);
            Engine.Show("scene " + sceneName + " loaded");
            return new AsyncOperation { isDone = true };
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            loaded.Remove(sceneName);
            Engine.Show("scene " + sceneName + " unloaded");
            return new AsyncOperation { isDone = true };
        }
    }
}
