// Stand-in for UnityEngine.Mesh and MeshFilter: a mesh keeps its vertices, triangles, normals,
// uv and colours, and its bounds (recalculated from the vertices, or set). A MeshFilter holds one;
// its `mesh` is a copy of the shared mesh made on first access, as in the engine.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verticesValue = new Vector3[0];

        public Mesh() { name = ""; }

        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set { verticesValue = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        /// <summary>
        /// Unlike Unity, whose mesh array getters hand back copies and which checks triangle
        /// indices against the vertex count on assignment, triangles, normals, uv, uv2, colors and
        /// tangents here keep and return the very array they were given, unchecked.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Bounds bounds { get; set; }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            verticesValue = new Vector3[0];
            triangles = new int[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors = new Color[0];
            tangents = new Vector4[0];
            bounds = default(Bounds);
        }

        public void RecalculateBounds()
        {
            if (verticesValue.Length == 0) { bounds = default(Bounds); return; }
            var b = new Bounds(verticesValue[0], Vector3.zero);
            foreach (Vector3 v in verticesValue) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verticesValue.Length];
            int[] tris = triangles ?? new int[0];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = verticesValue[tris[i]], b = verticesValue[tris[i + 1]], c = verticesValue[tris[i + 2]];
                Vector3 face = Vector3.Cross(b - a, c - a);
                n[tris[i]] += face; n[tris[i + 1]] += face; n[tris[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        internal override Object CloneAsset()
        {
            var clone = (Mesh)base.CloneAsset();
            clone.verticesValue = (Vector3[])verticesValue.Clone();
            clone.triangles = (int[])triangles?.Clone();
            clone.normals = (Vector3[])normals?.Clone();
            clone.uv = (Vector2[])uv?.Clone();
            clone.uv2 = (Vector2[])uv2?.Clone();
            clone.colors = (Color[])colors?.Clone();
            clone.tangents = (Vector4[])tangents?.Clone();
            return clone;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared, instance;
        int instancedBy; // a clone made by Instantiate shares the mesh but owns no copy yet

        public Mesh sharedMesh { get { return shared; } set { shared = value; instance = null; } }

        public Mesh mesh
        {
            get
            {
                if (instancedBy != GetInstanceID()) { instance = null; instancedBy = GetInstanceID(); }
                if (instance == null)
                {
                    instance = shared != null ? (Mesh)Instantiate(shared) : new Mesh();
                    if (shared != null) instance.name = shared.name + " Instance";
                    shared = instance;
                }
                return instance;
            }
            set { shared = value; instance = value; instancedBy = GetInstanceID(); }
        }
    }
}
