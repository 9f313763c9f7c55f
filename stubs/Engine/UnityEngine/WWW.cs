// Stand-in of the game engine (UnityEngine): WWW and WWWForm, real HTTP through HttpClient on the thread pool.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // One connection a host: requests to it go out, and are answered, in the order the game makes them.
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { MaxConnectionsPerServer = 1 }) { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task task;
        readonly int frame = Time.frameCount;
        byte[] _bytes = new byte[0];
        string _error;
        Texture2D _texture;

        public string url { get; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Fetch(postData, headers); // started here (not on the thread pool), so that the order holds; the rest runs there
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) { _bytes = File.ReadAllBytes(uri.LocalPath); return; }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                using (var resp = await client.SendAsync(req).ConfigureAwait(false))
                {
                    _bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; }
        }

        public override bool keepWaiting => !isDone;
        // Never in the frame that made it (the game attaches its handlers after sending).
        public bool isDone => task.IsCompleted && Time.frameCount > frame;

        // Read before the answer is in, these wait for it.
        public byte[] bytes { get { task.Wait(); return _bytes; } }
        public string error { get { task.Wait(); return _error; } }
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Texture2D texture
        {
            get
            {
                if (_texture == null) { _texture = new Texture2D(2, 2); _texture.LoadImage(bytes); }
                return _texture;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        /// <summary>
        /// This stub's Dispose does nothing, so an unfinished request still runs to its end.
        /// Unity's WWW aborts an unfinished download when disposed.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => HttpUtility.UrlDecode(s);
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string type)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----------" + Guid.NewGuid().ToString("N");
        bool binary;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binary = true;
            fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = binary ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!binary)
                {
                    for (int i = 0; i < fields.Count; i++)
                        W((i > 0 ? "&" : "") + HttpUtility.UrlEncode(fields[i].name) + "=" + HttpUtility.UrlEncode(fields[i].data));
                    return ms.ToArray();
                }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    if (f.file != null) W("; filename=\"" + f.file + "\"\r\nContent-Type: " + f.type);
                    else W("\r\nContent-Type: text/plain; charset=\"utf-8\"");
                    W("\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
