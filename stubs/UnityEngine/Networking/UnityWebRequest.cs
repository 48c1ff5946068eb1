// Stand-in for UnityEngine.Networking (Unity engine), written for this project: UnityWebRequest.Get over real HTTP.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_data;
        public byte[] data => m_data;
        public string text => m_data == null ? null : Encoding.UTF8.GetString(m_data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>GET on a worker thread (HttpWebRequest); isDone turns true without the frame loop running.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        UnityWebRequestAsyncOperation m_op;
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => m_op != null && m_op.isDone;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Only 0 or 1 here. Unity reports a fraction as bytes arrive.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_op != null) return m_op;
            m_op = new UnityWebRequestAsyncOperation { webRequest = this };
            new Thread(Run) { IsBackground = true, Name = "UnityWebRequest" }.Start();
            return m_op;
        }

        void Run()
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = method;
                req.Proxy = null;
                if (timeout > 0) req.Timeout = timeout * 1000;
                using (var resp = (HttpWebResponse)req.GetResponse()) Read(resp);
                result = Result.Success;
            }
            catch (WebException e) when (e.Response is HttpWebResponse r)
            {
                error = "HTTP/1.1 " + (int)r.StatusCode + " " + r.StatusDescription;
                result = Result.ProtocolError;
                try { using (r) Read(r); } catch (Exception) { }
            }
            catch (Exception e)
            {
                error = e is WebException w && w.InnerException != null ? w.InnerException.Message : e.Message;
                result = Result.ConnectionError;
            }
            m_op.m_isDone = true;
        }

        void Read(HttpWebResponse resp)
        {
            responseCode = (long)resp.StatusCode;
            using (var s = resp.GetResponseStream())
            using (var ms = new MemoryStream()) { s.CopyTo(ms); downloadHandler.m_data = ms.ToArray(); }
        }

        /// <summary>
        /// Abort does nothing here, so a started request always runs to completion. Dispose
        /// releases nothing, while Unity's frees the request's native resources.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}
