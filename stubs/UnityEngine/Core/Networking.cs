// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // A real HTTP request, started at once on the thread pool; done when the answer (or the failure) is in.
    internal sealed class HttpCall
    {
        /// <summary>
        /// Every request shares this client and fails with "Request timeout" after 60 seconds.
        /// UnityWebRequest has no timeout by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        internal byte[] body = new byte[0];
        internal readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        internal string error, httpError;
        internal long status;
        readonly Task task;

        internal HttpCall(string method, string url, byte[] data, string contentType, Dictionary<string, string> requestHeaders)
        {
            task = Run(method, url, data, contentType, requestHeaders);
        }
        internal bool done { get { return task.IsCompleted; } }

        async Task Run(string method, string url, byte[] data, string contentType, Dictionary<string, string> requestHeaders)
        {
            await Task.Yield();
            try
            {
                using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (data != null)
                    {
                        msg.Content = new ByteArrayContent(data);
                        if (contentType != null) msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }
                    if (requestHeaders != null)
                        foreach (KeyValuePair<string, string> h in requestHeaders)
                            if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                            {
                                msg.Content.Headers.Remove(h.Key);
                                msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                    using (HttpResponseMessage resp = await client.SendAsync(msg).ConfigureAwait(false))
                    {
                        byte[] b = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        status = (long)resp.StatusCode;
                        headers["STATUS"] = "HTTP/" + resp.Version + " " + status + " " + resp.ReasonPhrase;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        if (!resp.IsSuccessStatusCode) httpError = status + " " + resp.ReasonPhrase;
                        body = b;
                    }
                }
            }
            catch (TaskCanceledException) { error = "Request timeout"; }
            catch (HttpRequestException e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            catch (Exception e) { error = e.Message; }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpCall call;

        public WWW(string url) { call = new HttpCall("GET", url, null, null, null); }
        public WWW(string url, WWWForm form) { call = new HttpCall("POST", url, form.data, "application/x-www-form-urlencoded", null); }

        public override bool keepWaiting { get { return !call.done; } }
        public bool isDone { get { return call.done; } }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public string error { get { return !call.done ? null : call.error ?? call.httpError; } }
        public Dictionary<string, string> responseHeaders { get { return call.done ? call.headers : new Dictionary<string, string>(); } }
        public byte[] bytes { get { Ready(); return call.body; } }
        public string text { get { Ready(); return Encoding.UTF8.GetString(call.body); } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D texture) { Ready(); texture.LoadImage(call.body); }
        /// <summary>
        /// This does nothing, and any request still running carries on. In Unity, disposing a WWW
        /// aborts its download and frees its resources.
        /// </summary>
        public void Dispose() { }

        void Ready() { if (!call.done) throw new InvalidOperationException("WWW is not ready downloading yet"); }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        HttpCall call;

        UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, "PUT") { uploadHandler = new UploadHandler(bodyData), downloadHandler = new DownloadHandler() };
        }

        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public bool isDone { get { return call != null && call.done; } }
        public string error { get { return isDone ? call.error : null; } }
        public long responseCode { get { return isDone ? call.status : 0; } }

        /// <summary>
        /// Each call starts a fresh HttpCall and points the download handler at it. Unity throws if
        /// the same request is sent a second time.
        /// </summary>
        public AsyncOperation Send()
        {
            call = new HttpCall(method, url, uploadHandler?.data, uploadHandler?.contentType ?? "application/octet-stream", requestHeaders);
            if (downloadHandler != null) downloadHandler.call = call;
            return new AsyncOperation(() => call.done);
        }
        /// <summary>
        /// This is empty, so the request is neither aborted nor released. Unity's Dispose aborts a
        /// running request and frees its native resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UploadHandler
    {
        internal readonly byte[] data;
        internal UploadHandler(byte[] data) { this.data = data; }
        public string contentType { get; set; }
    }

    public class DownloadHandler
    {
        internal HttpCall call;
        public byte[] data { get { return call != null && call.done ? call.body : null; } }
    }
}
