// Stand-in for Unity's engine: the transfer under WWW and UnityWebRequest. It runs real HTTP with System.Net.Http (or reads a
// file: URL from disk) in the background, and the frame loop polls it until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class HttpTransfer
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private volatile bool done;

        /// <summary>Starts a GET, or a POST of body when body is not null, with the given request headers.</summary>
        internal HttpTransfer(string url, byte[] body, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Run(body, headers == null ? null : new Dictionary<string, string>(headers)));
        }

        internal string url { get; }

        internal bool isDone { get { return done; } }

        /// <summary>What came back (the body also for an HTTP error); empty until done.</summary>
        internal byte[] bytes { get; private set; } = new byte[0];

        /// <summary>Null on success; the transport failure, or the status line of an HTTP error.</summary>
        internal string error { get; private set; }

        internal long responseCode { get; private set; }

        internal void Abort() { cancellation.Cancel(); }

        private async Task Run(byte[] body, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = File.ReadAllBytes(LocalPath(url));
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    if (body != null) request.Content = new ByteArrayContent(body);
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                            if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, cancellation.Token))
                    {
                        responseCode = (long)response.StatusCode;
                        bytes = await response.Content.ReadAsByteArrayAsync(cancellation.Token);
                        if (!response.IsSuccessStatusCode) error = responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception exception)
            {
                error = exception.Message;
            }
            finally
            {
                done = true;
            }
        }

        /// <summary>The path of a file: URL, as Unity writes them ("file:///" + an absolute path).</summary>
        private static string LocalPath(string fileUrl)
        {
            string path = Uri.UnescapeDataString(fileUrl.Substring("file:".Length)).TrimStart('/');
            if (path.Length > 1 && path[1] == ':') return path;
            return "/" + path;
        }
    }
}
