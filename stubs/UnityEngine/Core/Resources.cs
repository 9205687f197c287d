// Stand-in for the Unity engine (Resources, AssetBundle, WWW, WWWForm, AndroidJavaClass/Object): assets the host registered,
// HTTP and file downloads, an Android bridge that records its calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        public static Object Load(string path) { return s_Assets.TryGetValue(path, out var o) ? o : null; }
    }

    // A bundle file here holds the resource path of its main asset, as text.
    public class AssetBundle : Object
    {
        internal byte[] m_Bytes;
        public Object mainAsset { get { return m_Bytes == null ? null : Resources.Load(Encoding.UTF8.GetString(m_Bytes).Trim()); } }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : IDisposable
    {
        /// <summary>
        /// A request that takes longer than 20 seconds ends with the timeout's message as its
        /// error.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<byte[]> m_Task;
        string m_Error;
        readonly string url;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(7);
                int q = path.IndexOf('?'); if (q >= 0) path = path.Substring(0, q);
                // A local file is read in full here, so the request is done as soon as it is made,
                // while Unity loads it in the background.
                m_Task = Task.FromResult(File.Exists(path) ? File.ReadAllBytes(path) : null);
                if (!File.Exists(path)) m_Error = "Couldn't open file " + path;
            }
            else if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // This check is made only by this stub: Unity's WWW does not consult
                // internetReachability, it simply tries the request.
                m_Error = "Could not resolve host"; m_Task = Task.FromResult<byte[]>(null);
            }
            else m_Task = Fetch(url, form);
        }
        async Task<byte[]> Fetch(string u, WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null ? await s_Client.GetAsync(u)
                    : await s_Client.PostAsync(u, new FormUrlEncodedContent(form.m_Fields));
                byte[] body = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                return body;
            }
            catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; return null; }
        }
        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get { if (!isDone) return null; return m_Error; } }
        public byte[] bytes { get { return isDone ? m_Task.Result ?? new byte[0] : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle { get { return new AssetBundle { m_Bytes = bytes }; } }
        /// <summary>
        /// The threeD argument is ignored here, while Unity uses it for the clip it returns.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD) { return AudioClip.FromBytes(Path.GetFileName(url), bytes); }
        // Stand-in: no native request is held here, so there is nothing to release.
        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        // Stand-in only: every call that reached the Android bridge, as "class.method(args)".
        public static readonly List<string> Calls = new List<string>();
        internal readonly string m_Name;
        /// <summary>
        /// No Java object is created and the arguments are ignored: the class name is only used to
        /// label recorded calls.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_Name = className; }
        void Record(string m, object[] args) { Calls.Add(m_Name + "." + m + "(" + string.Join(", ", args ?? new object[0]) + ")"); Debug.Log("[android] " + Calls.Last()); }
        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Make<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Make<T>(methodName); }
        public T GetStatic<T>(string fieldName) { return Make<T>(fieldName); }
        /// <summary>
        /// Every call gives the type's default or a new labelled object, while Unity returns what
        /// the Java method returned.
        /// </summary>
        T Make<T>(string member) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_Name + "." + member) : default(T); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
