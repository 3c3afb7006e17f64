// Stand-in for Unity's UnityEngine.Object (no engine here): null rules, Instantiate (hierarchy clone, references remapped), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool dead;
        string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : other is null && dead;
        public override int GetHashCode() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null || o.dead);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, (position, rotation));

        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.destroys.Add((obj, Time.now + t)); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> Found(Type type)
        {
            foreach (var go in Engine.objects)
                if (!go.dead && !go.isPrefab && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (type.IsInstanceOfType(c)) yield return c;
        }

        // Instantiate: the whole hierarchy, serialized fields copied, references into it pointed at the clone's parts.
        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 p, Quaternion r)? pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var o = (Object)Blank(original.GetType());
                // Every field of a non-GameObject original is copied here, serialized or not,
                // unlike Unity's Instantiate, which copies only the serialized fields.
                foreach (var f in AllFields(original.GetType())) f.SetValue(o, f.GetValue(original));
                o.id = ++nextId;
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Engine.deferDepth++;
            try
            {
                var root = CloneTree(src, map, parent is not null && parent.gameObject.isPrefab);
                root.name = src.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component c)
                    {
                        if (c is Behaviour b) ((Behaviour)kv.Value).en = b.en;
                        foreach (var f in Fields(c.GetType())) f.SetValue(kv.Value, Copy(f.GetValue(c), map, 0));
                    }
                Transform t = root.transform, st = src.transform;
                if (pose is { } ps) { t.SetParentRaw(parent); t.position = ps.p; t.rotation = ps.r; }
                else if (worldStays) { t.position = st.position; t.rotation = st.rotation; if (parent is not null) t.SetParent(parent, true); }
                else t.SetParentRaw(parent);
            }
            finally { Engine.deferDepth--; }
            Engine.Flush();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, bool prefab)
        {
            var go = new GameObject(src.name, prefab) { tag = src.tag, layer = src.layer, active = src.active };
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            Transform st = src.transform, t = go.transform;
            map[src] = go;
            map[st] = t;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            for (int i = 1; i < src.components.Count; i++) map[src.components[i]] = go.Add(src.components[i].GetType());
            foreach (var ch in st.children) CloneTree(ch.gameObject, map, prefab).transform.SetParentRaw(t);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new(), allCache = new(), defaultsCache = new();
        static readonly Assembly stubs = typeof(Object).Assembly;

        // A component's copied fields: every field of a stand-in type, the serialized ones of a script type.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == stubs ? !NotSer(f) : Serialized(f)) l.Add(f);
            return fieldCache[type] = l.ToArray();
        }

        static FieldInfo[] AllFields(Type type)
        {
            if (allCache.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return allCache[type] = l.ToArray();
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !NotSer(f) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Ser(f.FieldType, false);

        static bool Ser(Type t, bool element) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || !element && t.IsArray && t.GetArrayRank() == 1 && Ser(t.GetElementType(), true)
            || !element && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Ser(t.GetGenericArguments()[0], true)
            || !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
               && (t.IsValueType && t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute), true));

        static bool NotSer(FieldInfo f) => f.IsDefined(typeof(NonSerializedAttribute), false);

        static object Blank(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Past ten levels this stub shares the original's reference, unlike Unity, whose
            // serializer stops at ten levels of nesting and leaves deeper fields unset.
            if (t.IsValueType || depth > 10) return v;
            if (v is Delegate d)
            {
                var calls = d.GetInvocationList();
                if (calls.Length > 1) return Delegate.Combine(calls.Select(x => (Delegate)Copy(x, map, depth)).ToArray());
                return d.Target is Object to && map.TryGetValue(to, out var mt) ? Delegate.CreateDelegate(t, mt, d.Method) : d;
            }
            if (v is Array a)
            {
                var r = (Array)a.Clone();
                if (a.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IDictionary dict)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return n;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in list) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (t.Namespace == "System.Collections.Generic" && v is IEnumerable) return Activator.CreateInstance(t, v);
            if (t.Namespace?.StartsWith("System") != false || t.Assembly != stubs && !t.IsDefined(typeof(SerializableAttribute), true)) return v;
            var c = Blank(t);
            // A nested serializable object gets every field not marked NonSerialized here, private
            // ones included, unlike Unity, which copies only its public and SerializeField fields.
            foreach (var f in AllFields(t))
                if (!NotSer(f)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
            return c;
        }

        // As Unity's loader leaves a script: a null serialized string, array or List field is empty.
        internal static void SetDefaults(Component c)
        {
            var type = c.GetType();
            if (!(c is MonoBehaviour) || type.Assembly == stubs) return;
            if (!defaultsCache.TryGetValue(type, out var fs))
                defaultsCache[type] = fs = Fields(type).Where(f => f.DeclaringType.Assembly != stubs && (f.FieldType == typeof(string)
                    || f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))).ToArray();
            foreach (var f in fs)
                if (f.GetValue(c) is null)
                    f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray
                        ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }
    }
}
