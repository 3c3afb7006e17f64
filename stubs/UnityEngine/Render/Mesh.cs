// Stand-in for Unity's UnityEngine.Mesh and MeshFilter (no geometry): a mesh is only its bounds, a unit cube by default.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
