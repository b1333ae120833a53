// Stand-in for the Unity engine: WWW (real HTTP), JsonUtility, SceneManager, the Android bridge
// and the platform's social API (sign-in, achievements, leaderboards).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(kv => WWW.EscapeURL(kv.Key) + "=" + WWW.EscapeURL(kv.Value)))); }
        }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    /// Real HTTP. A request made in one frame is done at the start of the next one: the loop
    /// waits for it there, so the game's coroutines see answers in a fixed number of frames.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> s_pending = new List<WWW>();

        readonly Task<HttpResponseMessage> m_task;
        byte[] m_bytes = new byte[0];
        string m_error;
        bool m_done;
        Texture2D m_texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                string type = headers != null && headers.TryGetValue("Content-Type", out string t) ? t : "application/x-www-form-urlencoded";
                request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
            }
            if (headers != null)
                foreach (var kv in headers) if (kv.Key != "Content-Type") request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
            try { m_task = s_client.SendAsync(request); }
            catch (Exception e) { m_error = e.Message; m_done = true; return; }
            s_pending.Add(this);
        }

        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                    m_texture.LoadImage(m_bytes);
                }
                return m_texture;
            }
        }
        public override bool keepWaiting { get { return !m_done; } }
        public void Dispose() { }

        void Finish()
        {
            try
            {
                if (!m_task.Wait(TimeSpan.FromSeconds(35))) { m_error = "Request timeout"; }
                else
                {
                    HttpResponseMessage response = m_task.Result;
                    m_bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode)
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (AggregateException e)
            {
                m_error = e.InnerException is HttpRequestException ? "Cannot connect to destination host" : e.InnerException?.Message;
            }
            m_done = true;
        }

        internal static void WaitForPending()
        {
            if (s_pending.Count == 0) return;
            WWW[] pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (WWW w in pending) w.Finish();
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        /// <summary>
        /// prettyPrint is ignored here, so the output is always compact, unlike Unity, which
        /// indents the JSON when it is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }
        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null: sb.Append("null"); return;
                // This stub escapes only backslashes and double quotes, so control characters such
                // as newlines pass through raw, whereas Unity escapes them.
                case string s: sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"'); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case Enum e: sb.Append(Convert.ToInt32(e)); return;
                case IFormattable f when v.GetType().IsPrimitive: sb.Append(f.ToString(null, CultureInfo.InvariantCulture)); return;
                case IList list:
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Write(sb, list[i]); }
                    sb.Append(']');
                    return;
            }
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(v));
            }
            sb.Append('}');
        }
    }

    // ---------------------------------------------------------------------- Android bridge
    /// The device's Java side: the activity answers GetRegistrationId by sending
    /// SetRegistrationId to the GCMManager object, as the push service would.
    public class AndroidJavaObject
    {
        protected readonly string m_className;
        public AndroidJavaObject(string className, params object[] args) { m_className = className; }

        /// <summary>
        /// Nothing reaches Java in this stub: each call is only logged. The one call with an effect
        /// is GetRegistrationId on the activity, which answers at once through UnitySendMessage
        /// instead of waiting on a push service.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Debug.Log(string.Format("[Android] {0}.{1}({2})", m_className, methodName, string.Join(", ", args)));
            if (m_className == "com.unity3d.player.UnityPlayerActivity" && methodName == "GetRegistrationId")
                UnitySendMessage("GCMManager", "SetRegistrationId", "APA91b-standin-" + SystemInfo.deviceUniqueIdentifier);
        }
        public T GetStatic<T>(string fieldName)
        {
            if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            return default(T);
        }
        static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) { Debug.LogError("[Android] UnitySendMessage: no object " + objectName); return; }
            go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // ---------------------------------------------------------------------- social platform
    /// The platform's sign-in, achievements and leaderboards: sign-in succeeds, reports are
    /// recorded and printed, the screens are printed.
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            /// <summary>
            /// Authentication always succeeds at once in this stub, while in Unity the result
            /// depends on the platform's social service.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[Social] Authenticate ok");
                callback?.Invoke(true);
            }
        }

        static readonly LocalUser s_user = new LocalUser();
        public static ILocalUser localUser { get { return s_user; } }
        public static readonly List<string> reportedAchievements = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedAchievements.Add(achievementID);
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "[Social] ReportProgress {0} {1}", achievementID, progress));
            callback?.Invoke(s_user.authenticated);
        }
        public static void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI"); }
        public static void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);

    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int m_index;
        internal Scene(int index) { m_index = index; }
        public int buildIndex { get { return m_index; } }
        /// <summary>
        /// The name and path are built from the build index here, not read from the build settings
        /// as Unity does.
        /// </summary>
        public string name { get { return "Scene" + m_index; } }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool IsValid() { return m_index >= 0; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        static int s_last = -1;

        /// <summary>
        /// Only one scene is modelled, so this count is 0 or 1, while Unity counts every loaded
        /// scene.
        /// </summary>
        public static int sceneCount { get { return Engine.activeScene >= 0 ? 1 : 0; } }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
        public static Scene GetSceneAt(int index) { return new Scene(index == 0 ? Engine.activeScene : -1); }
        /// Loads at the end of the frame, as Unity does.
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestSceneLoad(sceneBuildIndex); }

        internal static void RaiseSceneLoaded(int index)
        {
            if (s_last >= 0) sceneUnloaded?.Invoke(new Scene(s_last));
            sceneLoaded?.Invoke(new Scene(index), LoadSceneMode.Single);
            activeSceneChanged?.Invoke(new Scene(s_last), new Scene(index));
            s_last = index;
        }
    }
}
