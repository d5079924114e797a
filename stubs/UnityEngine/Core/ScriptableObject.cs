// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset; Resources.Load builds one from its description file.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
