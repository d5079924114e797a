// Stand-in for Unity's UnityEngine.Coroutine: a running routine of a MonoBehaviour; a routine can yield it to wait for its end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool finished;

        internal Coroutine() { }

        internal override bool keepWaiting { get { return !finished; } }
    }
}
