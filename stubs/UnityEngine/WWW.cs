// Part of the stand-in for the Unity engine: WWW, which really reads its URL (file:// or http(s)://).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    /// <summary>
    /// Reads the URL on a background task; texture blocks until the read ends, where Unity gives a
    /// dummy image, and is null if reading failed.
    /// </summary>
    public class WWW : IDisposable {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;
        Texture2D loadedTexture;

        public WWW(string url) {
            download = Task.Run(() => Fetch(url));
        }

        static async Task<byte[]> Fetch(string url) {
            Uri uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            using (HttpResponseMessage response = await client.GetAsync(uri)) {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        public bool isDone { get { return download.IsCompleted; } }

        public Texture2D texture {
            get {
                if (loadedTexture == null && Wait()) {
                    loadedTexture = new Texture2D(2, 2);
                    loadedTexture.LoadImage(download.Result);
                }
                return loadedTexture;
            }
        }

        bool Wait() {
            try {
                download.Wait();
            } catch (AggregateException) {
            }
            return download.Status == TaskStatus.RanToCompletion;
        }

        public void Dispose() {
            loadedTexture = null;
        }
    }
}
