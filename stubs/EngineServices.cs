// Stand-in for Unity's web requests, scene management, Android permissions and the namespaces the
// scripts import without calling into (UnityEngine.Device, UnityEngine.Rendering).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        internal byte[] bytes;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { bytes = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone { get { return request.isDone; } }
    }

    /// <summary>
    /// Plain file paths, file:// URIs and http:// URLs, fetched off the main thread; isDone turns true
    /// when the whole answer is in (at the latest by the next frame: see Settle).
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly List<Task> inFlight = new List<Task>();
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private volatile bool done;
        private long received, length;
        public string url;
        public string method;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.IsFile ? uri.LocalPath : uri.AbsoluteUri); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public bool isDone { get { return done; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref received); } }

        public float downloadProgress
        {
            get
            {
                if (done) return 1f;
                long total = Interlocked.Read(ref length);
                return total > 0 ? (float)Interlocked.Read(ref received) / total : 0f;
            }
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        /// <summary>Lets go of the buffers; the answer is no longer readable.</summary>
        public void Dispose()
        {
            downloadHandler = null;
            uploadHandler = null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            lock (inFlight) inFlight.Add(Task.Run(Fetch));
            return new UnityWebRequestAsyncOperation { request = this };
        }

        private async Task Fetch()
        {
            try
            {
                var target = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                if (target.StartsWith("http://") || target.StartsWith("https://"))
                    await FetchHttp(target);
                else
                    Store(File.ReadAllBytes(target));
            }
            catch (Exception e)
            {
                error = e is FileNotFoundException || e is DirectoryNotFoundException ? "Cannot open file: " + url : "Cannot connect to destination host: " + e.Message;
            }
            done = true;
        }

        private async Task FetchHttp(string target)
        {
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.bytes);
            foreach (var h in headers)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
            {
                Interlocked.Exchange(ref length, response.Content.Headers.ContentLength ?? 0);
                var body = new MemoryStream();
                var stream = await response.Content.ReadAsStreamAsync();
                var buffer = new byte[8192];
                int n;
                while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    body.Write(buffer, 0, n);
                    Interlocked.Add(ref received, n);
                }
                if (downloadHandler != null) downloadHandler.bytes = body.ToArray();
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }

        private void Store(byte[] data)
        {
            if (downloadHandler != null) downloadHandler.bytes = data;
            Interlocked.Exchange(ref length, data.Length);
            Interlocked.Exchange(ref received, data.Length);
        }

        /// <summary>
        /// The frame loop waits here for the requests in flight, so an answer is in by the next frame
        /// whatever the speed of the input.
        /// </summary>
        internal static void Settle()
        {
            Task[] tasks;
            lock (inFlight)
            {
                tasks = inFlight.ToArray();
                inFlight.Clear();
            }
            Task.WaitAll(tasks);
        }

    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loading a scene destroys every root object but DontDestroyOnLoad ones and builds the scene anew.</summary>
    public static class SceneManager
    {
        private static Action<int> builder;

        /// <summary>Stand-in only: the start registers the code that builds scene i.</summary>
        public static void SetBuilder(Action<int> build) { builder = build; }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (Engine.inFrame) Engine.pendingScene = sceneBuildIndex;
            else LoadNow(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return new AsyncOperation { isDone = true };
        }

        internal static void LoadNow(int index)
        {
            foreach (var root in Engine.roots.ToArray())
                if (!root.keepOnLoad) Engine.DestroyNow(root);
            builder(index);
        }
    }
}

namespace UnityEngine.Android
{
    /// <summary>Nothing is granted unless a test grants it.</summary>
    public static class Permission
    {
        internal static readonly HashSet<string> granted = new HashSet<string>();
        public const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        public static bool HasUserAuthorizedPermission(string permission) { return granted.Contains(permission); }

        /// <summary>Stand-in only: a test grants a permission.</summary>
        public static void Grant(string permission) { granted.Add(permission); }
    }
}

namespace UnityEngine.Device
{
    /// <summary>Named by an alias in the scripts; none of its members is called.</summary>
    public static class Application { }
}

namespace UnityEngine.Rendering
{
    /// <summary>The scripts import this namespace without calling into it.</summary>
    internal static class Unused { }
}
