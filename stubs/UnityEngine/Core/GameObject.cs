// Stand-in for Unity's UnityEngine.GameObject (no engine here): name, tag, layer, active flag, components, Find, a cube primitive, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Cube is defined here, unlike Unity, which also has Sphere, Capsule, Cylinder, Plane and
    /// Quad.
    /// </summary>
    public enum PrimitiveType { Cube = 3 }
    /// <summary>
    /// Only RequireReceiver is defined here, unlike Unity, which also has DontRequireReceiver so
    /// that a message with no receiver passes without an error.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal Transform tr;
        internal bool active = true, isPrefab, keep;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            tr = new Transform { go = this };
            components.Add(tr);
            Engine.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => tr;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.par is null || tr.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            if (GetComponent(type) is { } c) return c;
            foreach (var ch in tr.children)
                if (ch.go.GetComponentInChildren(type, includeInactive) is { } r) return r;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            l.AddRange(components.OfType<T>());
            foreach (var ch in tr.children) ch.go.Collect(l, includeInactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            return Add(componentType);
        }

        internal Component Add(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && tr is not RectTransform) ReplaceTransform();
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            SetDefaults(c);
            c.Attached();
            Engine.Wake(c);
            return c;
        }

        void ReplaceTransform()
        {
            var rt = new RectTransform { go = this, lp = tr.lp, lr = tr.lr, ls = tr.ls, par = tr.par };
            if (tr.par is not null) tr.par.children[tr.par.children.IndexOf(tr)] = rt;
            rt.children.AddRange(tr.children);
            foreach (var ch in tr.children) ch.par = rt;
            tr.dead = true;
            components[0] = tr = rt;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (Engine.Has(c, methodName)) { any = true; Engine.Call(c, methodName, value); }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        static IEnumerable<GameObject> Live => Engine.objects.Where(o => !o.dead && !o.isPrefab && o.activeInHierarchy);
        /// <summary>
        /// This stub matches the plain name only, unlike Unity, which takes a name holding '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(o => o.name == name);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // The cube's mesh here holds only a name and unit bounds, unlike Unity's, which holds
            // the cube's vertices and triangles.
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString(), bounds = new Bounds(Vector3.zero, Vector3.one) };
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }
}
