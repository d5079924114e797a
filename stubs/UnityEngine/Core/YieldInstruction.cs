// Stand-in for Unity's UnityEngine.YieldInstruction: the base of what a coroutine yields to wait.
namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>
        /// The frame loop resumes a coroutine that yielded this once it turns false (checked after Update each frame).
        /// Other parts of the stand-in (an AsyncOperation, for instance) override it.
        /// </summary>
        internal virtual bool keepWaiting { get { return false; } }
    }
}
