// Stand-in for Unity's WWW (engine stand-in: file:// read from disk at once, http(s) through HttpClient in the background).
// Each frame first waits for the requests still running, so a download ends within a frame and runs stay repeatable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _http = new HttpClient();
        static readonly List<Task> _running = new List<Task>();
        readonly Task _task;
        byte[] _bytes;
        string _error;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                if (!(path.Length > 1 && path[1] == ':')) path = "/" + path;
                try { _bytes = File.ReadAllBytes(path); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { _error = "Cannot open file: " + path; }
                return;
            }
            _task = Task.Run(() => Send(url, postData, headers));
            lock (_running) _running.Add(_task);
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await _http.SendAsync(request))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }

        internal static void WaitPending()
        {
            Task[] running;
            lock (_running)
            {
                running = _running.ToArray();
                _running.Clear();
            }
            if (running.Length > 0) Task.WaitAll(running, TimeSpan.FromSeconds(30));
        }

        public string url { get; }
        public bool isDone => _task == null || _task.IsCompleted;
        /// <summary>
        /// progress here is 0 until the request completes and then 1; Unity's WWW reports
        /// fractional progress while a download runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? _error : null;
        public byte[] bytes => isDone && _bytes != null ? _bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Dispose does nothing in this stub; Unity's WWW aborts a request still running and frees
        /// its resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // The game imports this namespace but calls nothing in it.
    internal static class NetworkingNamespace { }
}
