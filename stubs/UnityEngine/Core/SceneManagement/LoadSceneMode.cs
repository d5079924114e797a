// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode: whether a scene takes the place of the loaded ones.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
