// Stand-in for MegaFiers' MegaBox3: the bounding box a mesh modifier works in, its two corners.
using UnityEngine;

public struct MegaBox3
{
    public Vector3 min;
    public Vector3 max;
}
