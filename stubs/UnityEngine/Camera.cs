// Stand-in for UnityEngine.Camera: Camera.main (the first enabled camera of an active object
// tagged MainCamera) and the real projection between screen pixels and the world, computed from
// the camera's transform and field of view (or orthographic size) over Screen.width x height.
// It renders nothing.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        /// <summary>Every enabled camera of an active object, by depth.</summary>
        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray(); }
        }

        public void Render() { }

        /// <summary>The point in camera space (x right, y up, z forward) seen at a screen pixel at depth z.</summary>
        Vector3 ScreenToCamera(Vector3 screen)
        {
            float nx = pixelWidth == 0 ? 0f : screen.x / pixelWidth * 2f - 1f;
            float ny = pixelHeight == 0 ? 0f : screen.y / pixelHeight * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, screen.z);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tan * aspect * screen.z, ny * tan * screen.z, screen.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToCamera(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / (orthographicSize * aspect);
                ny = local.y / orthographicSize;
            }
            else
            {
                float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Mathf.Abs(local.z) < 1e-7f ? 1e-7f : local.z;
                nx = local.x / (z * tan * aspect);
                ny = local.y / (z * tan);
            }
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>A ray from the near plane through the screen pixel, as in the engine.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
    }
}
