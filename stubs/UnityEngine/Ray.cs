// Stand-in for UnityEngine.Ray and UnityEngine.Plane: a ray and an infinite plane with the real
// intersection maths.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 originValue, directionValue;

        public Ray(Vector3 origin, Vector3 direction) { originValue = origin; directionValue = direction.normalized; }

        public Vector3 origin { get { return originValue; } set { originValue = value; } }
        public Vector3 direction { get { return directionValue; } set { directionValue = value.normalized; } }

        public Vector3 GetPoint(float distance) { return originValue + directionValue * distance; }
        public override string ToString() { return "Origin: " + origin + ", Dir: " + direction; }
    }

    public struct Plane
    {
        Vector3 normalValue;
        float distanceValue;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normalValue = inNormal.normalized;
            distanceValue = -Vector3.Dot(normalValue, inPoint);
        }
        public Plane(Vector3 inNormal, float d) { normalValue = inNormal.normalized; distanceValue = d; }
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normalValue = Vector3.Cross(b - a, c - a).normalized;
            distanceValue = -Vector3.Dot(normalValue, a);
        }

        public Vector3 normal { get { return normalValue; } set { normalValue = value; } }
        public float distance { get { return distanceValue; } set { distanceValue = value; } }

        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(normalValue, point) + distanceValue; }

        /// <summary>As in the engine: false when the ray is parallel or points away; enter is then 0 or negative.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, normalValue);
            float ndot = -Vector3.Dot(ray.origin, normalValue) - distanceValue;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }
}
