// Stand-in for UnityEngine.Networking: UnityWebRequest does real HTTP with HttpClient, and
// DownloadHandlerTexture gives a Texture2D the size of the downloaded PNG.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>Width and height are read from the PNG header.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            byte[] png = www.downloadHandler.data;
            int BigEndian(int offset) => png.Length < offset + 4 ? 0 : png[offset] << 24 | png[offset + 1] << 16 | png[offset + 2] << 8 | png[offset + 3];
            // Only the size is taken here, read from the bytes where a PNG header keeps width and
            // height. Unity decodes the PNG or JPEG pixels into the texture. Here any other data
            // gives a size read from whatever bytes sit at those offsets.
            return new Texture2D(BigEndian(16), BigEndian(20)) { name = www.url };
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        public string url { get; }
        public DownloadHandler downloadHandler { get; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler());

        /// <summary>Runs in the background; the operation is done when the response has been read.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    isHttpError = responseCode >= 400;
                    if (isHttpError) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException)
                {
                    isNetworkError = true;
                    error = "Cannot connect to destination host: " + e.Message;
                }
                operation.isDone = true;
            });
            return operation;
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, new DownloadHandlerTexture());
    }
}
