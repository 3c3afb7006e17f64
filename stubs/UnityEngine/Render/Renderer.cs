// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer (nothing is drawn): enabled flag and materials as state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [System.NonSerialized] Material m_Instance;

        // As Unity's: reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material(Shader.Find("Standard"));
                if (sharedMaterial != m_Instance) sharedMaterial = m_Instance = new Material(sharedMaterial);
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { sharedMaterial = value.Length > 0 ? value[0] : null; }
        }
    }

    public class MeshRenderer : Renderer { }
}
