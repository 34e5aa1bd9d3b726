// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random),
// which can't be had here: plain versions of the members the scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        {
            return vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
        }
    }

    /// <summary>
    /// Rotations are kept as Euler angles in degrees; nothing here turns vectors by them.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();
        /// <summary>
        /// The angles are stored as given, so Euler(0, -90, 0).eulerAngles reads back (0, -90, 0)
        /// here, while Unity reads back (0, 270, 0).
        /// </summary>
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    /// <summary>
    /// This class has no colour or alpha keys and no Evaluate, unlike Unity's Gradient; here it can
    /// only be passed around by reference.
    /// </summary>
    public class Gradient
    {
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// The same seed gives a different sequence here than in Unity, because this uses
        /// System.Random and Unity uses its own generator.
        /// </summary>
        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// A number from 0 to 1, both included.
        /// </summary>
        public static float value => (float)(random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        /// <summary>
        /// The int form leaves max out; with max not above min it returns min.
        /// </summary>
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
