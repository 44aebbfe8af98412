// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest makes a real HTTP request with
// .NET's HttpClient. Send() returns an operation that a coroutine can yield; it is done when the
// response has come. As in this Unity version, isError tells of a request that failed to get any
// response (an HTTP error status still gives a response and its text).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Send runs an HttpClient request in the background that fills the response code, body or
    /// error; isDone reads that task.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Data); }
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unlike Unity, where requests have no timeout by default, each request here fails after
        /// 60 seconds with error "Request timeout".
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private Task m_Task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return m_Task != null && m_Task.IsCompleted; }
        }

        public bool isError
        {
            get { return isDone && error != null; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() };
        }

        public AsyncOperation Send()
        {
            if (m_Task != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be changed");
            m_Task = Run();
            return new RequestOperation(this);
        }

        private async Task Run()
        {
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                using (var response = await s_Client.SendAsync(request).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (downloadHandler != null)
                        downloadHandler.m_Data = body;
                }
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        /// <summary>
        /// Empty here; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }

        private class RequestOperation : AsyncOperation
        {
            private readonly UnityWebRequest m_Request;

            public RequestOperation(UnityWebRequest request)
            {
                m_Request = request;
            }

            public override bool isDone
            {
                get { return m_Request.isDone; }
            }
        }
    }
}
