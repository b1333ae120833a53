// Stand-in for the Tapjoy SDK's Unity binding: the scene events it is given and the callbacks object it asks.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: UnityStandIn.StandInAssembly]

namespace TapjoyUnity
{
    public abstract class TapjoyRuntimeCallbacks
    {
        public virtual string GetFyberUserId() { return null; }
    }
}

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static bool installed { get; private set; }

        public static void Install()
        {
            installed = true;
            Debug.Log("[Tapjoy] ApiBindingAndroid installed");
        }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public sealed class SceneCompat
    {
        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            this.scene = scene;
            this.isValid = isValid;
            this.buildIndex = buildIndex;
            this.name = name;
            this.path = path;
        }
        public object scene { get; private set; }
        public bool isValid { get; private set; }
        public int buildIndex { get; private set; }
        public string name { get; private set; }
        public string path { get; private set; }
    }

    /// What the game binds to the SDK: scene queries and events. A loaded scene starts a session,
    /// for which the SDK asks the game's callbacks object for the user id.
    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static string lastUserId { get; private set; }
        public static int sessions { get; private set; }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
            sessions++;
            lastUserId = Callbacks()?.GetFyberUserId();
            Debug.Log(string.Format("[Tapjoy] session on scene {0} ({1} scene(s)), user id '{2}'", scene.name, sceneCount == null ? 0 : sceneCount(), lastUserId));
        }

        public static void OnSceneUnloaded(SceneCompat scene) { }
        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene) { }

        static TapjoyRuntimeCallbacks Callbacks()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException) { continue; }
                Type t = types.FirstOrDefault(x => typeof(TapjoyRuntimeCallbacks).IsAssignableFrom(x) && !x.IsAbstract);
                if (t != null) return (TapjoyRuntimeCallbacks)Activator.CreateInstance(t);
            }
            return null;
        }
    }
}
