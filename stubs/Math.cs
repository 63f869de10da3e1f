// Stand-in for the Unity engine's math types: vectors, rotation, colour, rect, Mathf and a Random
// that can be seeded.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => Mathf.Format(x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => Mathf.Format(x, y, z);
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public static Vector4 zero => new Vector4();
        public override string ToString() => Mathf.Format(x, y, z, w);
    }

    // Keeps the Euler angles it was made from, so eulerAngles gives them back.
    public struct Quaternion
    {
        Vector3 angles;
        public static Quaternion Euler(Vector3 euler) => new Quaternion { angles = euler };
        /// <summary>
        /// Angles come back exactly as given, including negative ones or ones above 360, while
        /// Unity returns them normalised to 0..360.
        /// </summary>
        public Vector3 eulerAngles => angles;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color magenta => new Color(1, 0, 1, 1);
        public override string ToString() => "RGBA" + Mathf.Format(r, g, b, a);
    }

    public struct Rect
    {
        public float xMin, xMax, yMin, yMax;
    }

    public static class Mathf
    {
        public static float Repeat(float t, float length) => Math.Clamp(t - MathF.Floor(t / length) * length, 0, length);
        public static float InverseLerp(float a, float b, float value) => a == b ? 0 : Math.Clamp((value - a) / (b - a), 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        internal static string Format(params float[] values) =>
            "(" + string.Join(", ", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture))) + ")";
    }

    public static class Random
    {
        static System.Random source = new System.Random();
        public static void InitState(int seed) => source = new System.Random(seed);
        public static float value => (float)source.NextDouble();
        public static int Range(int min, int max) => min < max ? source.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
