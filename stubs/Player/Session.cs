// Stand-in for the Unity player: starts the game's first scene, runs its frames and takes the
// touch screen's commands (wait, tap, touch, show, quit). Tests drive the game through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityStandIn;

namespace PlayerStandIn
{
    public static class Session
    {
        static string s_serverURL;

        // a test's server setting holds for every load of the scene (SceneManager.LoadScene(0) too)
        static Session()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (s_serverURL != null) NetworkManager.Inst.ServerURL = s_serverURL;
            };
        }

        /// Starts the game as the player does: a fresh engine, the run's data folder, the scene's
        /// prefab data, then the first scene with its Awake and OnEnable; the first frame runs Start.
        /// A test may point the game's server setting at its own server on this machine.
        public static void Start(string dataPath, string serverURL = null)
        {
            Engine.Reset();
            Prefabs.Clear();
            Application.SetPersistentDataPath(dataPath);
            foreach (string file in Directory.GetFiles(System.IO.Path.Combine(Application.dataPath, MainScene.PrefabDataPath), "*.txt").OrderBy(f => f, StringComparer.Ordinal))
                Prefabs.Load(File.ReadAllText(file));
            Engine.AddScene(MainScene.Build);
            s_serverURL = serverURL;
            Engine.LoadScene(0);
            Engine.Step();
            Engine.SendApplicationFocus(true);
        }

        /// The active, enabled components of a type, in hierarchy order.
        public static List<MonoBehaviour> FindActive(string typeName)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (mb.GetType().Name == typeName && mb.enabled) list.Add(mb);
            }
            return list;
        }

        /// "Type" or "Type[i]": the i-th active component of that type (a popup: the top one).
        static MonoBehaviour Target(string spec, out string error)
        {
            int index = 0;
            string typeName = spec;
            int br = spec.IndexOf('[');
            if (br > 0)
            {
                typeName = spec.Substring(0, br);
                int.TryParse(spec.Substring(br + 1).TrimEnd(']'), out index);
            }
            List<MonoBehaviour> found = FindActive(typeName);
            // stacked popups: the one on top (opened last) takes the tap
            if (br < 0 && found.Count > 1 && IsPopup(found[0].GetType())) found.Reverse();
            error = found.Count == 0 ? "no active " + typeName
                : index >= found.Count ? string.Format("only {0} active {1}", found.Count, typeName) : null;
            return error == null ? found[index] : null;
        }

        /// The tap of the button wired to a public method of an active component.
        public static string Tap(string target, params string[] args)
        {
            int dot = target.LastIndexOf('.');
            if (dot <= 0) return "usage: tap Component.Method [args]";
            MonoBehaviour mb = Target(target.Substring(0, dot), out string error);
            if (mb == null) return error;
            string methodName = target.Substring(dot + 1);
            error = Covered(mb);
            if (error != null) return error;
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) return string.Format("{0} has no public method {1} with {2} argument(s)", mb.GetType().Name, methodName, args.Length);
            // the buttons wired to the method (prefab data): one of them must show and be enabled
            List<UIButton> wired = Engine.AllSceneObjects().SelectMany(go => go.GetComponents<UIButton>())
                .Where(b => b.onClick.Any(d => d.target == mb && d.methodName == methodName)).ToList();
            if (wired.Count > 0 && !wired.Any(b => b.gameObject.activeInHierarchy && b.isEnabled))
                return "the button of " + methodName + " is hidden or disabled";
            UIButton button = mb.gameObject.GetComponents<UIButton>().FirstOrDefault();
            if (button != null && !button.isEnabled) return "the button is disabled";
            object[] values;
            try { values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray(); }
            catch (Exception e) { return "bad argument: " + e.Message; }
            try { m.Invoke(mb, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            // a touch is taken in a frame: the frame runs on
            Engine.Step();
            return null;
        }

        // a lobby page not moved into view is off the screen, an open popup covers what is under it
        static string Covered(MonoBehaviour mb)
        {
            if (OffScreen(mb)) return "the page of " + mb.GetType().Name + " is not on the screen";
            Popup top = Engine.AllSceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Popup>()).LastOrDefault();
            return top != null && Above<Popup>(mb) != top ? "the popup " + top.GetType().Name + " covers " + mb.GetType().Name : null;
        }

        // under a lobby page that is not moved into view
        static bool OffScreen(Component c)
        {
            PageListPage page = Above<PageListPage>(c);
            return page != null && page.transform.position.x != 0;
        }

        // the component of that type on the object or up its parents (a placeholder gets none)
        static T Above<T>(Component c) where T : Component
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                T[] found = t.gameObject.GetComponents<T>();
                if (found.Length > 0) return found[0];
            }
            return null;
        }

        static object Convert(string text, Type t)
        {
            if (t == typeof(string)) return text;
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (t == typeof(bool)) return bool.Parse(text);
            if (t == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
            if (t == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
            throw new ArgumentException("cannot pass " + t.Name);
        }

        /// NGUI's OnPress and OnDrag to an active component, at screen position (x, y).
        public static string Touch(string target, string phase, float x, float y)
        {
            MonoBehaviour mb = Target(target, out string error);
            if (mb == null) return error;
            if (phase == "down" && (error = Covered(mb)) != null) return error;
            GameObject go = mb.gameObject;
            var pos = new Vector2(x, y);
            switch (phase)
            {
                case "down":
                    UICamera.currentTouch = new UICamera.MouseOrTouch { pos = pos, lastPos = pos, current = go, pressed = go };
                    UICamera.Notify(go, "OnPress", true);
                    break;
                case "drag":
                    if (UICamera.currentTouch == null) return "no touch is down";
                    UICamera.MouseOrTouch t = UICamera.currentTouch;
                    t.lastPos = t.pos;
                    t.delta = pos - t.pos;
                    t.totalDelta += t.delta;
                    t.pos = pos;
                    t.dragged = go;
                    UICamera.Notify(go, "OnDrag", t.delta);
                    break;
                case "up":
                    if (UICamera.currentTouch == null) return "no touch is down";
                    UICamera.currentTouch.pos = pos;
                    UICamera.Notify(go, "OnPress", false);
                    UICamera.currentTouch = null;
                    break;
                default:
                    return "usage: touch Component down|drag|up x y";
            }
            // each phase of a touch is taken in a frame
            Engine.Step();
            return null;
        }

        /// The stage on screen, the active objects' labels, sprites, buttons, sounds and effects (a lobby page's while it is in view), then the open popups.
        public static string Show()
        {
            var sb = new StringBuilder();
            var stages = new List<string>();
            foreach (Transform t in StageManager.Inst.transform) if (t.gameObject.activeSelf) stages.Add(t.name);
            sb.AppendLine("stage: " + string.Join(", ", stages));
            var popups = new List<string>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || OffScreen(go.transform)) continue;
                string path = Path(go.transform);
                foreach (Component c in go.GetComponents<Component>())
                {
                    switch (c)
                    {
                        case UILabel l when l.enabled && l.text.Length > 0:
                            sb.AppendLine(string.Format("{0}  label \"{1}\"", path, l.text.Replace("\n", "\\n")));
                            break;
                        case UISprite s when s.enabled && s.spriteName.Length > 0:
                            sb.AppendLine(string.Format("{0}  sprite {1}{2}", path, s.spriteName, s.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " fill {0:0.##}", s.fillAmount) : string.Empty));
                            break;
                        case UITexture tex when tex.enabled && tex.mainTexture != null:
                            sb.AppendLine(string.Format("{0}  texture {1}x{2}", path, tex.mainTexture.width, tex.mainTexture.height));
                            break;
                        case UIButton b:
                            sb.AppendLine(string.Format("{0}  button {1}", path, b.isEnabled ? "enabled" : "disabled"));
                            break;
                        case AudioSource a when a.isPlaying:
                            sb.AppendLine(string.Format("{0}  playing {1}{2}", path, a.clip.name, a.loop ? " (loop)" : string.Empty));
                            break;
                        case ParticleSystem p when p.isPlaying:
                            sb.AppendLine(path + "  playing effect");
                            break;
                        case MonoBehaviour mb when IsPopup(mb.GetType()):
                            popups.Add(mb.GetType().Name);
                            break;
                    }
                }
            }
            sb.AppendLine("popups: " + (popups.Count == 0 ? "(none)" : string.Join(", ", popups)));
            return sb.ToString();
        }

        static bool IsPopup(Type t)
        {
            for (Type b = t; b != null; b = b.BaseType) if (b.Name == "Popup") return true;
            return false;
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
