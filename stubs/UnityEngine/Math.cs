// Stand-in for the Unity engine, not Unity: the value types and maths the game's scripts use.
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

        /// <summary>
        /// Only an exact zero length is left alone here, whereas Unity's Normalize sets any vector
        /// shorter than 1e-5 to zero.
        /// </summary>
        public void Normalize()
        {
            float length = Mathf.Sqrt(x * x + y * y);
            if (length > 0) { x /= length; y /= length; }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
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

        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        /// <summary>
        /// This gives zero only at exact zero length, whereas Unity's returns zero for any length
        /// below 1e-5.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float length = Mathf.Sqrt(sqrMagnitude);
                return length > 0 ? new Vector3(x / length, y / length, z / length) : new Vector3(0, 0, 0);
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float half = angle * Mathf.Deg2Rad / 2;
            float s = Mathf.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(half));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(System.Math.PI / 180);
        public const float Rad2Deg = (float)(180 / System.Math.PI);

        public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        public static float Cos(float f) { return (float)System.Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // The generator is System.Random, so a seed gives a different sequence from Unity's
            // for the same seed.
            random = new System.Random(seed);
        }

        // an int from min up to, but not including, max
        public static int Range(int min, int max)
        {
            // System.Random throws when min exceeds max, whereas Unity's Range does not throw.
            return random.Next(min, max);
        }
    }
}
