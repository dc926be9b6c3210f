// Stand-in for Unity's math types: vectors, rotation about z (2D), colours, rects, Mathf and Random.
using System;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static readonly Vector2 zero = new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x}, {y})";
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1), right = new Vector3(1, 0, 0);
        public Vector3(float x, float y) : this(x, y, 0) { }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => Normalize(this);
        public static Vector3 Normalize(Vector3 v) => v.magnitude > 1e-5f ? v / v.magnitude : zero;
        public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v.normalized * max : v;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Vector4(float x, float y, float z, float w);

    // Rotation about z only, in degrees.
    public record struct Quaternion(float angle)
    {
        public static readonly Quaternion identity = new Quaternion(0);
        /// <summary>
        /// Only z is kept and the x and y angles are ignored, whereas Unity builds a full 3D
        /// rotation from all three.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(z);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.angle);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.angle + b.angle);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float r = q.angle * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static readonly Color green = new Color(0, 1, 0), blue = new Color(0, 0, 1), red = new Color(1, 0, 0), white = new Color(1, 1, 1);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color c) => Hex(c.r) + Hex(c.g) + Hex(c.b);
        static string Hex(float v) => ((int)MathF.Round(Mathf.Clamp(v, 0, 1) * 255)).ToString("X2");
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public bool Overlaps(Rect o) => o.x + o.width > x && o.x < x + width && o.y + o.height > y && o.y < y + height;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        /// <summary>
        /// System.Random drives every draw, so a seed given to InitState yields a different
        /// sequence here than the same seed gives in Unity.
        /// </summary>
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        /// <summary>
        /// NextDouble stays below 1, so this never returns max, whereas Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1) return v;
                }
            }
        }
    }
}
