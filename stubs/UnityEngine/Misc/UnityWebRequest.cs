// Stand-in for Unity's engine: UnityEngine.Networking.UnityWebRequest, an HTTP request done for real with System.Net.Http.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string url;
        private readonly byte[] body;
        private readonly Dictionary<string, string> headers;
        private HttpTransfer transfer;

        private UnityWebRequest(string url, byte[] body, Dictionary<string, string> headers)
        {
            this.url = url;
            this.body = body;
            this.headers = headers;
            downloadHandler = new DownloadHandler(this);
        }

        /// <summary>A POST of the form's fields, with the form's content type.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData.data, formData.headers);
        }

        public DownloadHandler downloadHandler { get; private set; }

        public bool isDone { get { return transfer != null && transfer.isDone; } }

        public string error { get { return isDone ? transfer.error : null; } }

        internal byte[] received { get { return isDone ? transfer.bytes : null; } }

        /// <summary>Starts the request; a coroutine that yields the operation waits until it is done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (transfer == null) transfer = new HttpTransfer(url, body, headers);
            return new UnityWebRequestAsyncOperation(this);
        }
    }
}
