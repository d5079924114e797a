// Stand-in for Unity's engine: UnityEngine.Networking.UnityWebRequestAsyncOperation; a coroutine that yields it waits until the request is done.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : CustomYieldInstruction
    {
        private readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool keepWaiting { get { return !request.isDone; } }
    }
}
