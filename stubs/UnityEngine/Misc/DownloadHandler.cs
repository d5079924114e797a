// Stand-in for Unity's engine: UnityEngine.Networking.DownloadHandler, what a UnityWebRequest received.
namespace UnityEngine.Networking
{
    /// <summary>
    /// Exposes the owning request's received bytes and their decoded text.
    /// </summary>
    public class DownloadHandler
    {
        private readonly UnityWebRequest request;

        internal DownloadHandler(UnityWebRequest request)
        {
            this.request = request;
        }

        public byte[] data { get { return request.received; } }

        public string text { get { return data == null ? null : WWW.DecodeText(data); } }
    }
}
