// Stand-in for Unity's engine: UnityEngine.AnimationClip; a clip is its name (no curves are kept or played).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
