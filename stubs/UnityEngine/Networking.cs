// Stand-in for Unity's web requests (UnityEngine.Networking). There is no network: a request
// reaches the server that the host or a test plugs in, in this process; with none, it completes
// with responseCode 0, as an unreachable server does.
using System;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest
    {
        /// <summary>The server in this process: method, url and body in, status and body out.</summary>
        public static Func<string, string, string, (long code, string body)> server;

        public string url { get; }
        public string method { get; }
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value) { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string body = uploadHandler == null ? "" : Encoding.UTF8.GetString(uploadHandler.data);
            (long code, string answer) = server == null ? (0L, "") : server(method, url, body);
            responseCode = code;
            if (downloadHandler != null)
                downloadHandler.text = answer;
            Engine.Report("web", method + " " + url + (body == "" ? "" : " " + body) + " -> " + code + " " + answer);
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }
    }
}
