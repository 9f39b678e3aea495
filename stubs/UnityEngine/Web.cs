// Stand-in for the engine's WWW download (UnityEngine): http(s) only to this machine (loopback), on a
// worker thread; any other host fails at once with "no network"; file:// and jar:file:// read local files.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] data = new byte[0];
        string err;

        /// <summary>Turns true on its own (no frame needed), since callers may busy-wait on it.</summary>
        public bool isDone { get { return done; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return new System.Text.UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public string error { get { return err; } }
        public override bool keepWaiting { get { return !done; } }

        public WWW(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                // jar:file://<package>!/<path>: the package is the program's folder (Application.dataPath).
                int bang = url.IndexOf("!/");
                ReadFile(bang < 0 ? url.Substring(11) : Path.Combine(Application.dataPath, url.Substring(bang + 2)));
            }
            else if (url.StartsWith("file://")) ReadFile(new Uri(url).LocalPath);
            else
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) Finish(null, "unsupported URL");
                else if (!uri.IsLoopback) Finish(null, "no network");
                else Task.Run(() => Fetch(uri));
            }
        }

        void ReadFile(string path)
        {
            if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
            else Finish(null, "file not found: " + path);
        }

        async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage r = await http.GetAsync(uri))
                {
                    byte[] body = await r.Content.ReadAsByteArrayAsync();
                    Finish(body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
                }
            }
            catch (Exception e) { Finish(null, e.Message); }
        }

        void Finish(byte[] body, string error)
        {
            data = body ?? new byte[0];
            err = error;
            done = true;
        }

        public void Dispose() { }
    }
}
