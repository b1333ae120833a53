// Stand-in for the Facebook Unity SDK (Facebook.Unity): sign-in answers the user of FacebookSettings.txt,
// the Graph API answers /me and /me/friends from it, app events are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: UnityStandIn.StandInAssembly]

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here, while the SDK also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    sealed class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        /// <summary>
        /// Always false here, whereas the SDK reports true when the user cancels the login dialog.
        /// </summary>
        public bool Cancelled { get { return false; } }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public static class FB
    {
        static List<Dictionary<string, object>> s_people;
        static bool s_loggedIn;

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Init");
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Here no dialog appears and the permissions are only printed, whereas the SDK asks the
        /// user to grant them.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            s_loggedIn = IsInitialized;
            Debug.Log(string.Format("[Facebook] LogInWithReadPermissions {0}: {1}", string.Join(",", permissions), s_loggedIn ? People()[0]["name"] : "not initialized"));
            callback?.Invoke(new Result { Error = s_loggedIn ? null : "FB.Init has not been called" });
        }

        /// "/me" answers id and name, "/me/friends" answers data: the friends' id and name.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            string path = query.Split('?')[0];
            if (!s_loggedIn) result.Error = "Not logged in";
            else if (path == "/me") result.ResultDictionary = new Dictionary<string, object>(People()[0]);
            else if (path == "/me/friends") result.ResultDictionary["data"] = People().Skip(1).Cast<object>().ToList();
            else result.Error = "Unknown path " + path;
            Debug.Log(string.Format("[Facebook] API {0} {1}{2}", method, query, result.Error == null ? string.Empty : ": " + result.Error));
            callback?.Invoke(result);
        }

        /// <summary>
        /// valueToSum and parameters are ignored here, whereas the SDK sends them with the event.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] LogAppEvent " + logEvent);
        }

        static List<Dictionary<string, object>> People()
        {
            if (s_people == null)
            {
                using (var reader = new StreamReader(typeof(FB).Assembly.GetManifestResourceStream("FacebookSettings.txt")))
                    s_people = reader.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
                        .Select(l => l.Split(new[] { ' ' }, 2))
                        .Select(p => new Dictionary<string, object> { { "id", p[0] }, { "name", p[1] } }).ToList();
            }
            return s_people;
        }
    }
}
