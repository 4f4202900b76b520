// Stand-in for UnityEngine.Physics, RaycastHit and LayerMask: rays and lines are cast against the
// world bounds of the enabled colliders of active objects (box, sphere, capsule, and a mesh by its
// mesh's bounds), nearest first, and RaycastHit is filled with the collider, point, distance,
// normal and transform.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// The texture coordinate at the hit: from the mesh's triangles and uv when the collider is a
        /// MeshCollider whose mesh has them and the ray meets one, else the place of the hit on the
        /// face of the collider's own (local) box, from 0 to 1 along the face's two other axes.
        /// </summary>
        public Vector2 textureCoord { get; set; }
        public int triangleIndex { get; set; }
        public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        /// <summary>The built-in layers, then the names the host part gave with Physics stand-in's layer list.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = System.Array.IndexOf(builtIn, layerName);
            if (i >= 0 && layerName.Length > 0) return i;
            int user = Physics.LayerNames.IndexOf(layerName);
            return user >= 0 ? 8 + user : -1;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>Stand-in only: the names of the user layers 8, 9, … that LayerMask.NameToLayer knows. The host part may add to it.</summary>
        public static readonly List<string> LayerNames = new List<string>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static Physics() { Player.ResetHooks += () => { LayerNames.Clear(); queriesHitTriggers = true; }; }

        public static bool Raycast(Ray ray) { return Raycast(ray, out RaycastHit _, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray, out RaycastHit _, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Raycast(ray, out RaycastHit _, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }
        /// <summary>Every collider the ray meets within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                if (Cast(c, ray, maxDistance, out RaycastHit hit)) hits.Add(hit);
            }
            // Sorting nearest first goes beyond Unity, whose RaycastAll returns hits in no set
            // order; Raycast takes the first of this array as the nearest hit.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, out RaycastHit _, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Linecast(start, end, out RaycastHit _, layerMask); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }

        /// <summary>The ray against one collider's world bounds.</summary>
        internal static bool Cast(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Bounds b = c.bounds;
            // Each collider is tested as its world box, so a sphere or capsule is hit at its box's
            // corners and faces with the box face's normal, and a MeshCollider by its mesh's box
            // rather than its triangles, where Unity tests the real shape.
            if (!b.IntersectRay(ray, out float distance) || distance > maxDistance) return false;
            Vector3 point = ray.GetPoint(distance);
            hit.hitCollider = c;
            hit.distance = distance;
            hit.point = point;
            hit.normal = FaceNormal(b, point, ray.direction);
            hit.triangleIndex = -1;
            hit.textureCoord = TextureCoord(c, ray, point, ref hit);
            return true;
        }

        static Vector2 TextureCoord(Collider c, Ray ray, Vector3 point, ref RaycastHit hit)
        {
            Transform t = c.transform;
            var localRay = new Ray(t.InverseTransformPoint(ray.origin), t.InverseTransformDirection(ray.direction));
            // The triangle is searched along the whole local ray on its own, with no maxDistance,
            // so uv and triangleIndex can come from a triangle other than the one under the box
            // point reported as point and distance.
            if (c is MeshCollider mc && mc.sharedMesh != null && MeshUV(mc.sharedMesh, localRay, out Vector2 uv, out int tri))
            {
                hit.triangleIndex = tri;
                return uv;
            }
            // Unity fills textureCoord only for a MeshCollider and leaves it zero for other
            // colliders; here every other collider, and a MeshCollider whose mesh has no matching
            // uv or no triangle on the ray, gets a coordinate on its local box face.
            Bounds lb = c.LocalBounds;
            Vector3 lp = t.InverseTransformPoint(point) - lb.min, size = lb.size;
            Vector3 f = new Vector3(size.x > 0f ? lp.x / size.x : 0f, size.y > 0f ? lp.y / size.y : 0f, size.z > 0f ? lp.z / size.z : 0f);
            Vector3 n = FaceNormal(lb, t.InverseTransformPoint(point), localRay.direction);
            if (n.y != 0f) return new Vector2(Mathf.Clamp01(f.x), Mathf.Clamp01(f.z));
            if (n.x != 0f) return new Vector2(Mathf.Clamp01(f.z), Mathf.Clamp01(f.y));
            return new Vector2(Mathf.Clamp01(f.x), Mathf.Clamp01(f.y));
        }

        /// <summary>The nearest triangle the ray meets (Möller–Trumbore), and the uv there.</summary>
        static bool MeshUV(Mesh mesh, Ray ray, out Vector2 uv, out int triangle)
        {
            uv = Vector2.zero;
            triangle = -1;
            Vector3[] v = mesh.vertices;
            int[] tris = mesh.triangles;
            Vector2[] uvs = mesh.uv;
            if (tris == null || uvs == null || uvs.Length != v.Length) return false;
            float best = float.PositiveInfinity;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
                Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-9f) continue;
                float inv = 1f / det;
                Vector3 s = ray.origin - a;
                float bu = Vector3.Dot(s, p) * inv;
                if (bu < 0f || bu > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float bv = Vector3.Dot(ray.direction, q) * inv;
                if (bv < 0f || bu + bv > 1f) continue;
                float dist = Vector3.Dot(e2, q) * inv;
                if (dist < 0f || dist >= best) continue;
                best = dist;
                triangle = i / 3;
                uv = uvs[tris[i]] * (1f - bu - bv) + uvs[tris[i + 1]] * bu + uvs[tris[i + 2]] * bv;
            }
            return triangle >= 0;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 point, Vector3 direction)
        {
            Vector3 local = point - b.center, ext = b.extents;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float closeness = ext[i] <= 1e-7f ? 1f : Mathf.Abs(local[i]) / ext[i];
                if (closeness > best) { best = closeness; axis = i; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = Mathf.Abs(local[axis]) > 1e-7f ? Mathf.Sign(local[axis]) : -Mathf.Sign(direction[axis]);
            return n;
        }
    }
}
