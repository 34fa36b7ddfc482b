// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest hands the request to a shared HttpClient; its
// operation is pending until the response is in, so `completed` is raised on the main thread by EngineHost.
// UnityWebRequestTexture/DownloadHandlerTexture give a Texture2D whose size is read from the PNG header.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        /// <summary>
        /// Unity's Result enum also has DataProcessingError, which this stub lacks, so a failure
        /// while reading the response body is reported as ConnectionError.
        /// </summary>
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient();
        readonly string url, method;
        readonly List<(string name, string value)> headers = new List<(string, string)>();

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public DownloadHandler downloadHandler { get; }
        public UploadHandler uploadHandler { get; }
        public Result result { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value) => headers.Add((name, value));

        /// <summary>
        /// Each call starts a new send of the same request, whereas Unity throws when a request is
        /// sent a second time.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(Send());

        async Task Send()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var (name, value) in headers)
                    if (!message.Headers.TryAddWithoutValidation(name, value)) message.Content?.Headers.TryAddWithoutValidation(name, value);
                using HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (downloadHandler != null) downloadHandler.data = body;
                if (response.IsSuccessStatusCode) result = Result.Success;
                else
                {
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    result = Result.ProtocolError;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                result = Result.ConnectionError;
            }
        }
    }

    /// <summary>Done once the HTTP exchange has finished (read from the main thread by EngineHost).</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task) => this.task = task;

        public override bool isDone => task != null && task.IsCompleted;
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D texture;

        /// <summary>Made on first call (on the main thread); an image that is not a PNG keeps Unity's 8x8 error size.</summary>
        public static Texture2D GetContent(UnityWebRequest request)
        {
            var handler = (DownloadHandlerTexture)request.downloadHandler;
            if (handler.texture == null)
            {
                handler.texture = new Texture2D(8, 8);
                handler.texture.LoadImage(handler.data);
            }
            return handler.texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }
}
