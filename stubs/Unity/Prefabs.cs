// Stand-in for the Unity engine: what Unity's serializer does for the game's prefabs.
// The project ships no prefabs, so a new component's serialized reference fields are wired
// to blank child objects carrying the field's type, and what a prefab would also carry
// (array lengths, counts, positions, callbacks) comes from plain data lines:
//     Type.member[.member...] = value
// A member is a field or property; on a GameObject it may be a component type (added when missing).
// Values: numbers, true/false, enum names, text, (x,y,z) vectors and colours, null,
// self (the rule's own object, or the component of the member's type on it, added when missing),
// @member[.member...] (the same for the object at that path from the rule's component),
// [n] for an array or list of n wired elements, or space-separated values for an array or list
// (for an array of components the values may name component types, each on its own blank child);
// for a list of callbacks (a tween's onFinished) the values name methods of the rule's component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Prefabs
    {
        static readonly Dictionary<string, List<(string[] path, string value)>> s_rules = new Dictionary<string, List<(string[], string)>>();
        static readonly HashSet<Type> s_wiring = new HashSet<Type>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// Loads data lines; later lines for the same member win.
        public static void Load(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                if (eq < 0) { Debug.LogError("[Prefabs] Invalid line: " + line); continue; }
                string[] path = line.Substring(0, eq).Trim().Split('.');
                string value = line.Substring(eq + 1).Trim();
                if (!s_rules.TryGetValue(path[0], out var list)) s_rules[path[0]] = list = new List<(string[], string)>();
                list.Add((path.Skip(1).ToArray(), value));
            }
        }

        public static void Clear() { s_rules.Clear(); }

        // ------------------------------------------------------------------ serialized fields
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skips every compiler-generated backing field, so an auto-property marked
                    // [field: SerializeField], which Unity serializes, is neither wired nor copied
                    // here.
                    if (f.IsInitOnly || f.IsNotSerialized || f.Name.Contains("<")) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
        }

        static bool IsSerializableClass(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !t.IsArray && !IsList(t) && t.GetCustomAttribute<SerializableAttribute>() != null
                && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "UnityEngine";
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        // ------------------------------------------------------------------ wiring
        internal static void Wire(Component c)
        {
            Type type = c.GetType();
            if (!s_wiring.Add(type)) return;
            try { WireFields(c, type, c.transform); }
            finally { s_wiring.Remove(type); }
        }

        static void WireFields(object owner, Type type, Transform parent)
        {
            IEnumerable<FieldInfo> fields = owner is Component ? SerializedFields(type)
                : type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
            foreach (FieldInfo f in fields)
            {
                Type ft = f.FieldType;
                object v = f.GetValue(owner);
                if (ft == typeof(string)) { if (v == null) f.SetValue(owner, string.Empty); }
                else if (typeof(Object).IsAssignableFrom(ft)) { if ((v as Object) == null) f.SetValue(owner, MakeBlank(ft, f.Name, parent)); }
                else if (ft.IsArray) { if (v == null) f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0)); }
                else if (IsList(ft)) { if (v == null) f.SetValue(owner, Activator.CreateInstance(ft)); }
                else if (IsSerializableClass(ft))
                {
                    if (v == null) v = Activator.CreateInstance(ft, true);
                    WireFields(v, ft, parent);
                    f.SetValue(owner, v);
                }
            }
        }

        /// A blank object for a reference of the given type: a child, a blank prefab, or a blank clip.
        static object MakeBlank(Type t, string name, Transform parent)
        {
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (t == typeof(GameObject))
            {
                if (prefab) return NewPlaceholder(name);
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                return go;
            }
            if (t == typeof(AudioClip)) return new AudioClip(name, AudioClip.DefaultLength);
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Transform)) return null;
            if (s_wiring.Contains(t)) return null;
            if (prefab) return NewPlaceholder(name).GetComponent(t);
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child.AddComponent(t);
        }

        /// A blank prefab outside the scene; asked for a component it lacks, it gets one.
        public static GameObject NewPlaceholder(string name)
        {
            return new GameObject(name, true) { m_placeholder = true };
        }

        // ------------------------------------------------------------------ rules
        internal static void ApplyRules(Component c)
        {
            var chain = new List<Type>();
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                if (!s_rules.TryGetValue(t.Name, out var rules)) continue;
                foreach (var (path, value) in rules)
                {
                    try { Apply(c, path, value); }
                    catch (Exception e) { Debug.LogError(string.Format("[Prefabs] {0}.{1} = {2}: {3}", t.Name, string.Join(".", path), value, e.Message)); }
                }
            }
        }

        static void Apply(Component root, string[] path, string value)
        {
            ApplyAt(root, root, path, 0, value, root.transform);
        }

        // Sets the value at path[i..] under cur; a struct on the way is changed in its box and written back.
        static void ApplyAt(Component root, object cur, string[] path, int i, string value, Transform parent)
        {
            string seg = path[i];
            if (i == path.Length - 1)
            {
                if (cur is GameObject && FindMember(typeof(GameObject), seg) == null) { StepInto(cur, seg, parent); return; }
                MemberInfo m = FindMember(cur.GetType(), seg) ?? throw new InvalidOperationException("no member " + seg);
                SetMember(cur, m, Parse(MemberType(m), value, root, seg, parent));
                return;
            }
            object next = StepInto(cur, seg, parent) ?? throw new InvalidOperationException("no " + seg);
            Transform p = next is Component comp ? comp.transform : next is GameObject go ? go.transform : parent;
            ApplyAt(root, next, path, i + 1, value, p);
            if (!next.GetType().IsValueType) return;
            int br = seg.IndexOf('[');
            if (br > 0) ((IList)GetMember(cur, FindMember(cur.GetType(), seg.Substring(0, br))))[int.Parse(seg.Substring(br + 1).TrimEnd(']'))] = next;
            else SetMember(cur, FindMember(cur.GetType(), seg), next);
        }

        static object StepInto(object cur, string seg, Transform parent)
        {
            int index = -1;
            int br = seg.IndexOf('[');
            if (br > 0) { index = int.Parse(seg.Substring(br + 1).TrimEnd(']')); seg = seg.Substring(0, br); }
            MemberInfo m = FindMember(cur.GetType(), seg);
            object v;
            if (m == null)
            {
                if (!(cur is GameObject go)) throw new InvalidOperationException("no member " + seg);
                Type t = FindType(seg) ?? throw new InvalidOperationException("no type " + seg);
                v = go.GetComponent(t);
                if ((v as Object) == null) v = go.AddComponent(t);
            }
            else
            {
                v = GetMember(cur, m);
                if (v == null || (v is Object o && o == null))
                {
                    Type mt = MemberType(m);
                    v = typeof(Object).IsAssignableFrom(mt) ? MakeBlank(mt, seg, parent) : Activator.CreateInstance(mt, true);
                    SetMember(cur, m, v);
                }
            }
            if (index >= 0) v = ((IList)v)[index];
            return v;
        }

        static MemberInfo FindMember(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                MemberInfo m = (MemberInfo)t.GetField(name, flags) ?? t.GetProperty(name, flags);
                if (m != null) return m;
            }
            return null;
        }
        static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }
        static object GetMember(object o, MemberInfo m) { return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o); }
        static void SetMember(object o, MemberInfo m, object v)
        {
            if (m is FieldInfo f) f.SetValue(o, v);
            else ((PropertyInfo)m).SetValue(o, v);
        }

        public static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && !x.IsGenericType); }
                catch (ReflectionTypeLoadException) { t = null; }
                if (t != null) break;
            }
            return s_types[name] = t;
        }

        static object Parse(Type t, string value, Component root, string name, Transform parent)
        {
            if (value == "null") return null;
            if (value == "self" || value.StartsWith("@"))
            {
                object target = root;
                if (value != "self")
                    foreach (string seg in value.Substring(1).Split('.')) target = StepInto(target, seg, parent);
                GameObject go = target as GameObject ?? ((Component)target).gameObject;
                if (t == typeof(GameObject)) return go;
                return go.GetComponent(t) ?? go.AddComponent(t);
            }
            if (t.IsArray || IsList(t))
            {
                Type et = ElementType(t);
                var items = new List<object>();
                if (value.StartsWith("[") && value.EndsWith("]"))
                {
                    int n = int.Parse(value.Substring(1, value.Length - 2), CultureInfo.InvariantCulture);
                    for (int i = 0; i < n; i++) items.Add(NewElement(et, name + "[" + i + "]", parent));
                }
                else
                {
                    int i = 0;
                    foreach (string token in Tokens(value))
                    {
                        ConstructorInfo callback = et.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
                        if (callback != null && root is MonoBehaviour mb) items.Add(callback.Invoke(new object[] { mb, token }));
                        else if (typeof(Component).IsAssignableFrom(et)) items.Add(MakeBlank(FindType(token) ?? et, name + "[" + i + "]", parent));
                        else items.Add(Parse(et, token, root, name, parent));
                        i++;
                    }
                }
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (t == typeof(string)) return value.Trim('"');
            if (t == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(value, CultureInfo.InvariantCulture);
            if (t == typeof(double)) return double.Parse(value, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(value);
            if (t.IsEnum) return Enum.Parse(t, value, true);
            float[] n3 = value.Trim('(', ')').Split(',').Select(s => float.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (t == typeof(Vector3)) return new Vector3(n3[0], n3[1], n3.Length > 2 ? n3[2] : 0f);
            if (t == typeof(Vector2)) return new Vector2(n3[0], n3[1]);
            if (t == typeof(Color)) return new Color(n3[0], n3[1], n3[2], n3.Length > 3 ? n3[3] : 1f);
            throw new InvalidOperationException("cannot parse " + t.Name);
        }

        static object NewElement(Type et, string name, Transform parent)
        {
            if (typeof(Object).IsAssignableFrom(et)) return MakeBlank(et, name, parent);
            if (IsSerializableClass(et))
            {
                object o = Activator.CreateInstance(et, true);
                WireFields(o, et, parent);
                return o;
            }
            return et.IsValueType ? Activator.CreateInstance(et) : null;
        }

        static IEnumerable<string> Tokens(string value)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= value.Length; i++)
            {
                if (i == value.Length || (value[i] == ' ' && depth == 0))
                {
                    if (i > start) yield return value.Substring(start, i - start);
                    start = i + 1;
                }
                else if (value[i] == '(') depth++;
                else if (value[i] == ')') depth--;
            }
        }

        // ------------------------------------------------------------------ copying (Instantiate)
        internal static void CopySerialized(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map));
        }

        static object CloneValue(object v, Type t, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), vt.GetElementType(), map), i);
                return copy;
            }
            if (IsList(vt))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) copy.Add(CloneValue(e, ElementType(vt), map));
                return copy;
            }
            if (vt.IsValueType && vt.Namespace == "UnityEngine") return v;
            if (vt.IsValueType || vt.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object copy = vt.IsValueType ? v : Activator.CreateInstance(vt, true);
                // Every non-readonly field of the struct or class is copied, private and
                // [NonSerialized] ones included, whereas Unity's Instantiate carries over only
                // serialized data.
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, CloneValue(f.GetValue(v), f.FieldType, map));
                return copy;
            }
            // A value of any other class is shared by source and copy; Unity does not serialize
            // such a field, so its clone keeps what its own construction gave it.
            return v;
        }
    }
}
