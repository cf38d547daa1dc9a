// Stand-in for the engine's Resources, AsyncOperation/ResourceRequest, TextAsset and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation counts as done after four ticks, whatever work it stands for; progress
        /// climbs in quarters, for example 0.5 after two ticks.
        /// </summary>
        const int Frames = 4;
        int m_Frames;
        public float progress { get { return Math.Min(1f, m_Frames / (float)Frames); } }
        public bool isDone { get { return m_Frames >= Frames; } }
        internal AsyncOperation() { Engine.operations.Add(this); }
        internal void Tick() { m_Frames++; }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal ResourceRequest(Object asset) { m_Asset = asset; }
        /// <summary>
        /// Gives null until the four ticks have passed; in Unity, reading asset early stalls until
        /// the load finishes and then returns it.
        /// </summary>
        public Object asset { get { return isDone ? m_Asset : null; } }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

        /// The host registers prefabs and levels here; Load looks here before the files.
        public static void Register(string path, Object asset) { s_Registered[path] = asset; }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        static Object Load(string path, Type type)
        {
            Object asset;
            if (s_Registered.TryGetValue(path, out asset))
                return type.IsInstanceOfType(asset) ? asset : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
                return new TextAsset(File.ReadAllBytes(file + ".txt")) { name = Path.GetFileName(path) };
            if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
            {
                var tex = new Texture2D(0, 0) { name = Path.GetFileName(path) };
                tex.LoadImage(File.ReadAllBytes(file + ".png"));
                return tex;
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }
    }

    /// A GET over HttpClient (through HTTP_PROXY/http_proxy when set), running beside the frame loop.
    public class WWW : CustomYieldInstruction
    {
        readonly Task<byte[]> m_Task;
        Texture2D m_Texture;

        static int s_Pending;

        public WWW(string url)
        {
            Interlocked.Increment(ref s_Pending);
            m_Task = Get(url);
            m_Task.ContinueWith(t => Interlocked.Decrement(ref s_Pending));
        }

        /// <summary>Stand-in: requests still under way (they finish in real time, beside the frames; the host waits for them).</summary>
        public static int pending { get { return s_Pending; } }

        static async Task<byte[]> Get(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy))
            {
                handler.Proxy = new WebProxy(proxy);
                handler.UseProxy = true;
            }
            using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
            using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error
        {
            get { return m_Task.IsFaulted ? m_Task.Exception.GetBaseException().Message : m_Task.IsCanceled ? "timed out" : null; }
        }
        public byte[] bytes { get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }
    }
}
