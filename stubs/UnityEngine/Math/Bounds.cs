// Stand-in for Unity's UnityEngine.Bounds (no engine here): an axis-aligned box by center and size.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        Vector3 ext;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; ext = size * 0.5f; }

        public Vector3 size { get => ext * 2f; set => ext = value * 0.5f; }
        public Vector3 extents { get => ext; set => ext = value; }
        public Vector3 min { get => center - ext; set => SetMinMax(value, max); }
        public Vector3 max { get => center + ext; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 min, Vector3 max) { ext = (max - min) * 0.5f; center = min + ext; }

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public void Encapsulate(Vector3 p)
        {
            Vector3 a = min, b = max;
            SetMinMax(new Vector3(Mathf.Min(a.x, p.x), Mathf.Min(a.y, p.y), Mathf.Min(a.z, p.z)),
                      new Vector3(Mathf.Max(b.x, p.x), Mathf.Max(b.y, p.y), Mathf.Max(b.z, p.z)));
        }

        public void Encapsulate(Bounds o) { Encapsulate(o.min); Encapsulate(o.max); }

        public override string ToString() => $"Center: {center}, Extents: {ext}";
    }
}
