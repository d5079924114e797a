// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a loaded scene, known by its name.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }

        /// <summary>The scene's objects without a parent, in their order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            string sceneName = name;
            return SceneObjects.Roots().Where(root => root.sceneName == sceneName).ToArray();
        }
    }
}
