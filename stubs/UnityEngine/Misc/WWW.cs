// Stand-in for Unity's engine: UnityEngine.WWW, a download (or form post) doing real HTTP; a coroutine that yields it waits
// until it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly HttpTransfer transfer;

        public WWW(string url)
        {
            transfer = new HttpTransfer(url, null, null);
        }

        public WWW(string url, WWWForm form)
        {
            transfer = new HttpTransfer(url, form.data, form.headers);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            transfer = new HttpTransfer(url, postData, headers);
        }

        public override bool keepWaiting { get { return !transfer.isDone; } }

        public string url { get { return transfer.url; } }

        public bool isDone { get { return transfer.isDone; } }

        /// <summary>0 until the transfer is done, then 1 (the stand-in does not count bytes on the way).</summary>
        public float progress { get { return transfer.isDone ? 1f : 0f; } }

        public float uploadProgress { get { return transfer.isDone ? 1f : 0f; } }

        public string error { get { return transfer.isDone ? transfer.error : null; } }

        public byte[] bytes { get { return transfer.isDone ? transfer.bytes : new byte[0]; } }

        public string text { get { return DecodeText(bytes); } }

        /// <summary>A new texture decoded from the bytes (PNG or JPG).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2);
                result.LoadImage(bytes);
                return result;
            }
        }

        public void Dispose() { transfer.Abort(); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

        /// <summary>The bytes as UTF-8 text, without a byte order mark.</summary>
        internal static string DecodeText(byte[] data)
        {
            return Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        }
    }
}
