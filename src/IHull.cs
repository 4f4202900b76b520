/*
 * Two hull kinds. A hull reports whether it is empty, builds a Mesh, and splits along a local
 * plane into two result hulls, optionally filling the cut. A triangulator fills edge and triangle
 * index arrays.
 */
using UnityEngine;

public enum HullType
{
    FastHull,
    LegacyHull
}

public interface IHull
{
    bool IsEmpty { get; }

    Mesh GetMesh();

    void Split(Vector3 localPointOnPlane, Vector3 localPlaneNormal, bool fillCut, UvMapper uvMapper, out IHull resultA, out IHull resultB);
}

public interface ITriangulator
{
    void Fill(out int[] newEdges, out int[] newTriangles, out int[] newTriangleEdges);
}
