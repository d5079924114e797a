// Stand-in for Unity's UnityEngine.SceneManagement.Scene: the loaded scene, known by its name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }
}
