// Stand-in for Unity's UnityEngine.WaitForFixedUpdate: a coroutine resumes after the next FixedUpdate step.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
