// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager. No scene files exist here: the host builds the
// start scene's objects itself; the other scenes come from loaded asset bundles (see AssetBundle.cs).
// LoadScene builds the scene's objects at once (Unity does it on the next frame); Single mode first ends the scenes
// loaded before at the end of the frame (every object goes but those under DontDestroyOnLoad). UnloadSceneAsync
// destroys the scene's objects at the end of the frame.
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>A scene is named after its file, without the folder and extension.</summary>
        public static Scene GetSceneByName(string name) { return new Scene(Path.GetFileNameWithoutExtension(name)); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string[] roots = AssetBundle.FindScene(sceneName);
            if (roots == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in SceneObjects.Roots())
                    if (!root.dontDestroyOnLoad) Object.Destroy(root);
            }
            foreach (string description in roots)
            {
                GameObject root = AssetDescription.BuildPrefab(description, "GameObject");
                root.sceneName = Path.GetFileNameWithoutExtension(sceneName);
                ObjectCopier.EnterScene(root);
                if (root.isLive) root.PropagateLiveChange(true);
            }
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            GameObject[] roots = GetSceneByName(sceneName).GetRootGameObjects();
            foreach (GameObject root in roots) Object.Destroy(root);
            return new AsyncOperation(() => roots.All(root => !root));
        }
    }
}
