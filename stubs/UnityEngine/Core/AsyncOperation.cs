// Stand-in for Unity's UnityEngine.AsyncOperation: a coroutine that yields it waits until the operation is done.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly Func<bool> isFinished;

        internal AsyncOperation(Func<bool> isFinished) { this.isFinished = isFinished; }

        internal override bool keepWaiting { get { return !isFinished(); } }
    }
}
