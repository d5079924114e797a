// Stand-in for Unity's engine: UnityEngine.Networking.UnityWebRequestAsyncOperation; a coroutine that yields it waits until the request is done.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : CustomYieldInstruction
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public bool isDone { get { return webRequest.isDone; } }

        public override bool keepWaiting { get { return !webRequest.isDone; } }
    }
}
