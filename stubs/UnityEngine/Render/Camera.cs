// Stand-in for Unity's UnityEngine.Camera (no renderer): view settings kept as state, Camera.main, screen rays.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        // A ray from the camera through a screen point (pixels, origin bottom-left) of a plain perspective.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float aspect = (float)Screen.width / Screen.height;
            float x = 2f * pos.x / Screen.width - 1f, y = 2f * pos.y / Screen.height - 1f;
            Quaternion rot = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + rot * new Vector3(x * orthographicSize * aspect, y * orthographicSize, 0f),
                    rot * Vector3.forward);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, (rot * new Vector3(x * t * aspect, y * t, 1f)).normalized);
        }
    }
}
