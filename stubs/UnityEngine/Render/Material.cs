// Stand-in for Unity's UnityEngine.Material and Shader (nothing is drawn): colour and shader kept as state.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
    }

    public class Shader : Object
    {
        Shader() { }

        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
