// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer): a renderer holds its materials and draws nothing. As in the engine,
// `material`/`materials` give this renderer's own copies of the shared materials, made on first
// access, while `sharedMaterial(s)` are the shared ones.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool[] instanced = new bool[0];
        bool isEnabled = true;
        int instancedBy; // a clone made by Instantiate shares the materials but owns no copies yet

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) { shared = new Material[1]; instanced = new bool[1]; }
                shared[0] = value;
                instanced[0] = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = new bool[shared.Length]; }
        }

        public Material material
        {
            get
            {
                if (shared.Length == 0) return null;
                return Own(0);
            }
            set
            {
                sharedMaterial = value;
                Own(-1);
                instanced[0] = true;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) Own(i);
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                Own(-1);
                for (int i = 0; i < instanced.Length; i++) instanced[i] = true;
            }
        }

        Material Own(int i)
        {
            if (instancedBy != GetInstanceID()) { instanced = new bool[shared.Length]; instancedBy = GetInstanceID(); }
            if (i < 0) return null;
            if (!instanced[i] && shared[i] != null)
            {
                var copy = (Material)Instantiate(shared[i]);
                copy.name = shared[i].name + " (Instance)";
                shared[i] = copy;
            }
            instanced[i] = true;
            return shared[i];
        }

        internal virtual Bounds LocalBounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }

        /// <summary>The world axis-aligned box around the drawn mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 min = local.min, max = local.max;
                var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Bounds localBounds { get; set; }

        internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : localBounds; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : base.LocalBounds; } }
    }
}
