// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager. No scene files exist here: the host builds the
// start scene's objects itself. LoadScene ends the current scene at the end of the frame (every object goes but those
// under DontDestroyOnLoad) and makes the named, empty scene the active one.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static Scene activeScene = new Scene("Main");

        public static Scene GetActiveScene() { return activeScene; }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject root in SceneObjects.Roots())
                if (!root.dontDestroyOnLoad) Object.Destroy(root);
            activeScene = new Scene(sceneName);
        }
    }
}
