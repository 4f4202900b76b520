// Stand-in for the Shatter Toolkit's ShatterTool, in the form the game's copy of it is called: the
// component that cuts its object's mesh in two by a plane. TestSplit clips the mesh's triangles
// against the plane for real, makes one copy of the object for each side holding that side's mesh
// (so the renderer's bounds and the mesh collider follow the piece), destroys the original and hands
// the pieces to onPost: first the piece on the side the plane's normal points to, then the other.
// A plane that misses the mesh leaves it whole. The cut face is not filled and nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShatterTool : MonoBehaviour
{
    /// <summary>Told the new pieces after a split. Not copied to the pieces (a delegate is not serialized).</summary>
    public Action<GameObject[]> onPost;

    /// <summary>Splits the object by a plane in world space; false when the plane does not cross its mesh.</summary>
    public bool TestSplit(Plane plane)
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        Mesh mesh = filter != null ? filter.sharedMesh : null;
        if (mesh == null) return false;

        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        var distances = new float[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
            distances[i] = plane.GetDistanceToPoint(transform.TransformPoint(vertices[i]));

        var front = new List<Vector3>();
        var back = new List<Vector3>();
        for (int i = 0; i + 2 < triangles.Length; i += 3)
            ClipTriangle(vertices, distances, triangles[i], triangles[i + 1], triangles[i + 2], front, back);
        if (front.Count == 0 || back.Count == 0) return false;

        var pieces = new[] { MakePiece(front, "front"), MakePiece(back, "back") };
        Destroy(gameObject);
        if (onPost != null) onPost(pieces);
        return true;
    }

    /// <summary>Adds the triangle's part in front of the plane to front and its part behind to back, as triangle lists.</summary>
    static void ClipTriangle(Vector3[] v, float[] d, int a, int b, int c, List<Vector3> front, List<Vector3> back)
    {
        int[] corners = { a, b, c };
        bool anyFront = d[a] > 0f || d[b] > 0f || d[c] > 0f;
        bool anyBack = d[a] < 0f || d[b] < 0f || d[c] < 0f;
        if (!anyBack || !anyFront)
        {
            List<Vector3> side = anyBack ? back : front;
            foreach (int i in corners) side.Add(v[i]);
            return;
        }
        var inFront = new List<Vector3>();
        var behind = new List<Vector3>();
        for (int k = 0; k < 3; k++)
        {
            int i = corners[k], j = corners[(k + 1) % 3];
            if (d[i] >= 0f) inFront.Add(v[i]);
            if (d[i] <= 0f) behind.Add(v[i]);
            if ((d[i] > 0f && d[j] < 0f) || (d[i] < 0f && d[j] > 0f))
            {
                Vector3 cross = Vector3.Lerp(v[i], v[j], d[i] / (d[i] - d[j]));
                inFront.Add(cross);
                behind.Add(cross);
            }
        }
        Fan(inFront, front);
        Fan(behind, back);
    }

    static void Fan(List<Vector3> polygon, List<Vector3> into)
    {
        for (int i = 1; i + 1 < polygon.Count; i++)
        {
            into.Add(polygon[0]);
            into.Add(polygon[i]);
            into.Add(polygon[i + 1]);
        }
    }

    GameObject MakePiece(List<Vector3> triangleCorners, string side)
    {
        var mesh = new Mesh { name = name + "_" + side };
        var indices = new int[triangleCorners.Count];
        for (int i = 0; i < indices.Length; i++) indices[i] = i;
        mesh.vertices = triangleCorners.ToArray();
        mesh.triangles = indices;
        mesh.RecalculateNormals();

        GameObject piece = Instantiate(gameObject, transform.parent, false);
        piece.name = name;
        piece.GetComponent<MeshFilter>().sharedMesh = mesh;
        MeshCollider collider = piece.GetComponent<MeshCollider>();
        if (collider != null) collider.sharedMesh = mesh;
        return piece;
    }
}
