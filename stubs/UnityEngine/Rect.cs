// Stand-in for UnityEngine.Rect: an axis-aligned 2D rectangle with real containment.
using System;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        float xMinValue, yMinValue, widthValue, heightValue;

        public Rect(float x, float y, float width, float height)
        {
            xMinValue = x; yMinValue = y; widthValue = width; heightValue = height;
        }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

        public float x { get { return xMinValue; } set { xMinValue = value; } }
        public float y { get { return yMinValue; } set { yMinValue = value; } }
        public float width { get { return widthValue; } set { widthValue = value; } }
        public float height { get { return heightValue; } set { heightValue = value; } }
        public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }
        public Vector2 min { get { return new Vector2(xMin, yMin); } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } }
        /// <summary>
        /// For a negative width this gives x + width and xMax gives x, where the engine's xMin is x
        /// and its xMax is x + width; so Contains here also accepts points in a flipped rect, which
        /// the engine's Contains(Vector2) rejects.
        /// </summary>
        public float xMin { get { return Mathf.Min(x, x + width); } set { float old = xMax; x = value; width = old - value; } }
        public float yMin { get { return Mathf.Min(y, y + height); } set { float old = yMax; y = value; height = old - value; } }
        public float xMax { get { return Mathf.Max(x, x + width); } set { width = value - x; } }
        public float yMax { get { return Mathf.Max(y, y + height); } set { height = value - y; } }

        public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
        public bool Contains(Vector3 point) { return Contains((Vector2)point); }

        public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
        public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }
        public bool Equals(Rect other) { return x == other.x && y == other.y && width == other.width && height == other.height; }
        public override bool Equals(object other) { return other is Rect r && Equals(r); }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}
