// Stand-in for UnityEngine.Collider and its kinds (BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider). A collider's shape is used by its world bounds: the stand-in's raycasts (Physics,
// Collider.Raycast) and rigid bodies (Rigidbody) meet those boxes; a MeshCollider with no mesh of
// its own takes its object's MeshFilter mesh, as the engine does.

namespace UnityEngine
{
    public class Collider : Component
    {
        bool isEnabled = true;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        /// <summary>The shape's box in the object's own space (before its transform).</summary>
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        /// <summary>The world axis-aligned box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 min = local.min, max = local.max;
                var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        /// <summary>Casts the ray against this collider alone, as Physics.Raycast would.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !gameObject.activeInHierarchy) return false;
            return Physics.Cast(this, ray, maxDistance, out hitInfo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis the capsule lies along: 0 x, 1 y, 2 z.</summary>
        public int direction { get; set; } = 1;
        internal override Bounds LocalBounds
        {
            get
            {
                Vector3 size = Vector3.one * (radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        Mesh mesh;

        public Mesh sharedMesh
        {
            get { return mesh ?? GetComponent<MeshFilter>()?.sharedMesh; }
            set { mesh = value; }
        }
        public bool convex { get; set; }
        internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; } }
    }

    public class PhysicMaterial : Object
    {
    }
}
