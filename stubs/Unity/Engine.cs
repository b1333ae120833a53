// Stand-in for the Unity engine: the player loop that Unity runs for the game.
// Messages in Unity's order, coroutines, activation, Instantiate/Destroy and the
// prefab placeholders (serialized reference fields wired to blank children).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// Marks an assembly of the stand-ins: their components are not wired like the game's prefabs.
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class StandInAssemblyAttribute : Attribute { }

    public static partial class Engine
    {
        /// Seconds of game time that one frame takes.
        public const float FrameTime = 1f / 60f;

        static readonly List<Transform> s_roots = new List<Transform>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        static readonly HashSet<(int, int)> s_contacts = new HashSet<(int, int)>();
        static readonly List<Action> s_sceneBuilders = new List<Action>();
        static List<Behaviour> s_pendingActivation;
        static int s_pendingSceneLoad = -1;
        static int s_activeScene = -1;

        // ------------------------------------------------------------------ hierarchy
        internal static void AddRoot(Transform t) { if (!s_roots.Contains(t)) s_roots.Add(t); }
        internal static void RemoveRoot(Transform t) { s_roots.Remove(t); }

        public static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (Transform root in s_roots.ToArray())
                foreach (GameObject go in Walk(root)) yield return go;
        }
        static IEnumerable<GameObject> Walk(Transform t)
        {
            if (t.m_destroyed) yield break;
            yield return t.m_gameObject;
            foreach (Transform c in t.m_children.ToArray())
                foreach (GameObject go in Walk(c)) yield return go;
        }

        internal static GameObject Find(string name)
        {
            // Only whole names match here. A path such as "Parent/Child" finds nothing unless an
            // object bears that exact name, whereas Unity's GameObject.Find follows such a path
            // through the hierarchy.
            foreach (GameObject go in AllSceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // ------------------------------------------------------------------ activation
        internal static List<(GameObject, bool)> CaptureActive(GameObject go)
        {
            var list = new List<(GameObject, bool)>();
            foreach (GameObject g in Walk(go.m_transform)) list.Add((g, g.activeInHierarchy));
            return list;
        }

        internal static void ApplyActiveChanges(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is Behaviour b) || b.m_destroyed) continue;
                    if (now) ActivateOrDefer(b);
                    else Deactivate(b);
                }
            }
        }

        static void ActivateOrDefer(Behaviour b)
        {
            if (s_pendingActivation != null) { s_pendingActivation.Add(b); return; }
            Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (b.m_destroyed || !b.m_gameObject.activeInHierarchy) return;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.m_enabledCalled && b.isActiveAndEnabled)
            {
                b.m_enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (b.m_enabledCalled)
            {
                b.m_enabledCalled = false;
                Call(b, "OnDisable");
            }
            if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.m_gameObject == null || !b.m_gameObject.activeInHierarchy || !b.m_awoken) return;
            if (b.m_enabled && !b.m_enabledCalled) { b.m_enabledCalled = true; Call(b, "OnEnable"); }
            else if (!b.m_enabled && b.m_enabledCalled) { b.m_enabledCalled = false; Call(b, "OnDisable"); }
        }

        // ------------------------------------------------------------------ components
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: invalid component type " + type);
                return null;
            }
            Component c = AddComponentRaw(go, type);
            if (!IsStandInType(type)) Prefabs.Wire(c);
            Prefabs.ApplyRules(c);
            if (c is Behaviour b && go.activeInHierarchy) ActivateOrDefer(b);
            return c;
        }

        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (c is Behaviour b) s_behaviours.Add(b);
            if (c is Collider2D col) s_colliders.Add(col);
            return c;
        }

        internal static bool IsStandInType(Type t) { return t.Assembly.GetCustomAttribute<StandInAssemblyAttribute>() != null; }

        // ------------------------------------------------------------------ messages
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    int count = m.GetParameters().Length;
                    if (paramCount < 0 ? count <= 1 : count == paramCount) { found = m; break; }
                }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        internal static void Call(Behaviour b, string name)
        {
            if (!(b is MonoBehaviour mb)) return;
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// Calls a method by name (with no argument or the one given); false when there is none.
        public static bool Invoke(MonoBehaviour mb, string methodName, object value)
        {
            InvokeForResult(mb, methodName, value, out bool found);
            return found;
        }

        internal static object InvokeForResult(MonoBehaviour mb, string methodName, object value, out bool found)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, -1);
            found = m != null;
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static void Broadcast(string name, object value)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b is MonoBehaviour mb && b.isActiveAndEnabled && FindMethod(b.GetType(), name, 1) != null)
                    Invoke(mb, name, value);
        }

        public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
        public static void SendApplicationPause(bool pause) { Broadcast("OnApplicationPause", pause); }

        // ------------------------------------------------------------------ coroutines
        internal static void AddCoroutine(Coroutine c) { s_coroutines.Add(c); }
        internal static void RemoveCoroutine(Coroutine c) { s_coroutines.Remove(c); }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.m_owner == mb && match(c)) { c.m_done = true; s_coroutines.Remove(c); }
        }

        // ------------------------------------------------------------------ destroy
        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (!immediate && !(obj is GameObject || obj is Component)) immediate = true;
            if (!immediate) { if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj); return; }
            // Here a Transform takes its whole GameObject down with it. Unity refuses to destroy a
            // Transform and logs an error instead.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.gameObject);
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Deactivate(b);
                if (b.m_awoken) Call(b, "OnDestroy");
                s_behaviours.Remove(b);
            }
            if (c is Collider2D col) s_colliders.Remove(col);
            c.m_gameObject.m_components.Remove(c);
            c.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            var all = Walk(go.m_transform).ToList();
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is Behaviour b && !b.m_destroyed) Deactivate(b);
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is Behaviour b && b.m_awoken && !b.m_destroyed) Call(b, "OnDestroy");
            Transform t = go.m_transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            else RemoveRoot(t);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_components)
                {
                    if (c is Behaviour b) s_behaviours.Remove(b);
                    if (c is Collider2D col) s_colliders.Remove(col);
                    c.m_destroyed = true;
                }
                g.m_destroyed = true;
            }
        }

        // ------------------------------------------------------------------ instantiate
        internal static Object Instantiate(Object original)
        {
            if (original == null) { Debug.LogError("The Object you want to instantiate is null."); return null; }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // Any other kind of Object comes back as the same instance rather than a copy, whereas
            // Unity's Instantiate clones it.
            if (srcRoot == null) return original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject dstRoot = CloneObject(srcRoot, null, map, pairs);
            dstRoot.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs) Prefabs.CopySerialized(src, dst, map);
            var before = CaptureActive(dstRoot);
            foreach (GameObject g in Walk(dstRoot.m_transform)) g.m_isAsset = false;
            AddRoot(dstRoot.m_transform);
            ApplyActiveChanges(before);
            return original is GameObject ? dstRoot : map[original];
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, true)
            {
                tag = src.tag,
                layer = src.layer,
                m_activeSelf = src.m_activeSelf,
                m_placeholder = src.m_placeholder,
            };
            map[src] = dst;
            map[src.m_transform] = dst.m_transform;
            Transform dt = dst.m_transform, st = src.m_transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = AddComponentRaw(dst, c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_children) CloneObject(child.m_gameObject, dt, map, pairs);
            return dst;
        }

        // ------------------------------------------------------------------ scenes
        /// Registers the builder of the next scene in the build settings (index 0 first).
        public static void AddScene(Action build) { s_sceneBuilders.Add(build); }
        internal static int sceneCount { get { return s_sceneBuilders.Count; } }
        internal static int activeScene { get { return s_activeScene; } }
        internal static void RequestSceneLoad(int index) { s_pendingSceneLoad = index; }

        /// Loads a scene now: destroys the objects of the last one, builds the new one,
        /// then runs Awake and OnEnable of its objects, as Unity does after loading.
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= s_sceneBuilders.Count) { Debug.LogError("Scene index out of range: " + index); return; }
            // Every root is destroyed, including objects that Unity would keep across the load
            // because they were marked with DontDestroyOnLoad.
            foreach (Transform root in s_roots.ToArray()) DestroyGameObject(root.gameObject);
            s_coroutines.Clear();
            s_contacts.Clear();
            s_activeScene = index;
            s_pendingActivation = new List<Behaviour>();
            try { s_sceneBuilders[index](); }
            finally
            {
                var pending = s_pendingActivation;
                s_pendingActivation = null;
                foreach (Behaviour b in pending) Activate(b);
            }
            UnityEngine.SceneManagement.SceneManager.RaiseSceneLoaded(index);
        }

        // ------------------------------------------------------------------ frames
        /// Runs one frame: triggers, Start, Update, coroutines, LateUpdate, then the destroys of the frame.
        public static void Step()
        {
            // Each frame advances game time by exactly FrameTime, whereas Unity's frame time
            // follows real elapsed time.
            Time.Advance(FrameTime);
            WWW.WaitForPending();
            // Triggers are checked once per frame. Unity checks them at its fixed physics step,
            // which may run zero times or several times in one frame.
            Physics2DPass();
            foreach (Behaviour b in s_behaviours.ToArray())
            {
                if (b.m_started || !b.m_awoken || !b.isActiveAndEnabled) continue;
                b.m_started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b.m_started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy) continue;
                if (c.IsReady()) c.Advance();
            }
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b.m_started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            foreach (Object o in s_pendingDestroy.ToArray()) Destroy(o, true);
            s_pendingDestroy.Clear();
            if (s_pendingSceneLoad >= 0)
            {
                int index = s_pendingSceneLoad;
                s_pendingSceneLoad = -1;
                LoadScene(index);
            }
            PlayerPrefs.Flush();
        }

        /// Runs frames for the given seconds of game time.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// Runs frames until the condition holds or the seconds run out; true when it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// Ends the run as the device does when the player leaves the app: pause, focus lost, then the
        /// preferences are written.
        public static void Quit()
        {
            Broadcast("OnApplicationPause", true);
            Broadcast("OnApplicationFocus", false);
            PlayerPrefs.Flush();
        }

        /// Destroys every object and clears all engine state, for a new run in the same process
        /// (the last run's preferences are written first, as when it quits).
        public static void Reset()
        {
            PlayerPrefs.Flush();
            foreach (Transform root in s_roots.ToArray()) DestroyGameObject(root.gameObject);
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_colliders.Clear();
            s_contacts.Clear();
            s_sceneBuilders.Clear();
            s_pendingSceneLoad = -1;
            s_activeScene = -1;
            Time.ResetClock();
            PlayerPrefs.Reload();
        }

        // ------------------------------------------------------------------ 2D triggers
        static void Physics2DPass()
        {
            var active = s_colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < active.Count; i++)
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider2D a = active[i], b = active[j];
                    // Two enabled colliders are tested whenever either one is a trigger, with no
                    // Rigidbody2D and no layer check. Unity sends trigger messages only when at
                    // least one of them has a Rigidbody2D and their layers may collide.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!a.Overlaps(b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    now.Add(key);
                    if (s_contacts.Contains(key)) continue;
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    if (b.gameObject) b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
            // Pairs that have stopped overlapping are simply dropped, and pairs that keep
            // overlapping get nothing further. Unity sends OnTriggerExit2D and OnTriggerStay2D for
            // these cases.
            s_contacts.Clear();
            s_contacts.UnionWith(now);
        }
    }

}
