// Stand-in for Unity's UnityEngine.Transform and RectTransform (no engine here): local pose, world pose through the parent chain, hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is declared here, while Unity also has World = 0; any value other than Self takes
    /// the world branch of Rotate.
    /// </summary>
    public enum Space { Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> children = new();
        internal int stamp = ++moves;
        static int moves;

        internal Transform() { }

        public Vector3 localPosition { get => lp; set { lp = value; Moved(); } }
        public Quaternion localRotation { get => lr; set { lr = value; Moved(); } }
        public Vector3 localScale { get => ls; set { ls = value; Moved(); } }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        // A new stamp for this transform and those below it: the world pose changed (colliders recompute their boxes).
        internal void Moved()
        {
            stamp = ++moves;
            foreach (var c in children) c.Moved();
        }
        public Transform parent { get => par; set => SetParent(value); }
        public Transform root => par is null ? this : par.root;

        public Vector3 position
        {
            get => par is null ? lp : par.TransformPoint(lp);
            set => localPosition = par is null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => localRotation = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 position)
        {
            var v = lp + lr * Vector3.Scale(ls, position);
            return par is null ? v : par.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            if (par is not null) position = par.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(lr) * (position - lp), ls);
        }

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            for (var t = p; t is not null; t = t.par) if (ReferenceEquals(t, this)) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays) { position = wp; rotation = wr; localScale = p is null ? ws : Div(ws, p.lossyScale); }
            Engine.ActiveChanged(go, was);
        }
        internal void SetParentRaw(Transform p)
        {
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            Moved();
            Physics.structure++;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.Find(c => c.go.name == part)) is null) return null;
            return t;
        }
        /// <summary>
        /// A transform with no parent gives 0 here, while Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => par is null ? 0 : par.children.IndexOf(this);
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    // Layout is not computed: anchors, pivot and size are plain state; the anchored position is the local x, y.
    public sealed class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D { get => lp; set => localPosition = value; }
    }
}
