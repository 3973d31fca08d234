// Stand-in for the Unity engine, written for this project: not a renderer.
// Value types (vectors, quaternion, colour, rect) and Mathf, with real arithmetic.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Engine value types and Mathf with real float arithmetic: vectors convert implicitly between
    /// two and three components, quaternions are built from axis half-angles and rotate vectors
    /// through cross products, and the eulerAngles getter reads the angles back from
    /// rotation-matrix terms, wrapping each into [0, 360). Several members that Unity makes public
    /// are internal here, such as Quaternion.identity, Vector3.normalized and
    /// Quaternion.eulerAngles, so project code sees a smaller surface than the engine offers.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        // Like the engine, == is an approximate comparison (difference shorter than 1e-5).
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return dx * dx + dy * dy < 1e-10f;
        }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        // Like the engine, == is an approximate comparison (difference shorter than 1e-5).
        public static bool operator ==(Vector3 a, Vector3 b) { return Dot(a - b, a - b) < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }

        // Helpers for the stand-in itself (not part of its public surface).
        internal static Vector3 Mul(Vector3 a, float s) { return new Vector3(a.x * s, a.y * s, a.z * s); }
        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
        internal Vector3 normalized
        {
            get { float m = magnitude; return m > 1e-5f ? Mul(this, 1f / m) : zero; }
        }
    }

    /// <summary>
    /// Unlike Unity's Vector4, which has constructors, arithmetic and conversions, this one holds
    /// only its four fields, so it can only be filled field by field.
    /// </summary>
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        /// <summary>
        /// Unity's four-component Quaternion constructor is public; here it is internal, so project
        /// code can only build rotations through Euler.
        /// </summary>
        internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        // Degrees; applied about z first, then x, then y (as the engine documents).
        public static Quaternion Euler(float x, float y, float z)
        {
            return Mul(Mul(Axis(0f, 1f, 0f, y), Axis(1f, 0f, 0f, x)), Axis(0f, 0f, 1f, z));
        }
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Mul(Vector3.Cross(u, v), 2f);
            return v + Vector3.Mul(t, q.w) + Vector3.Cross(u, t);
        }

        internal static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-12f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double h = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(h);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
        }

        // Inverse of Euler: angles in degrees, each in [0, 360).
        internal Vector3 eulerAngles
        {
            get
            {
                float r02 = 2f * (x * z + y * w), r22 = 1f - 2f * (x * x + y * y);
                float r10 = 2f * (x * y + z * w), r11 = 1f - 2f * (x * x + z * z);
                float r12 = 2f * (y * z - x * w);
                float r00 = 1f - 2f * (y * y + z * z), r20 = 2f * (x * z - y * w);
                double sx = Math.Clamp(-r12, -1f, 1f);
                double ax = Math.Asin(sx), ay, az;
                if (Math.Abs(sx) < 0.99999) {
                    ay = Math.Atan2(r02, r22);
                    az = Math.Atan2(r10, r11);
                } else {
                    ay = Math.Atan2(-r20, r00);
                    az = 0.0;
                }
                return new Vector3(Deg(ax), Deg(ay), Deg(az));
            }
        }

        static float Deg(double rad)
        {
            double d = rad * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            if (d >= 359.9999) d = 0.0;
            return (float)(d + 0.0); // no -0
        }
    }

    // Only named as a type by the project.
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

        public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }

        static byte ToByte(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }

        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Rect source) { x = source.x; y = source.y; width = source.width; height = source.height; }

        // Min edges inclusive, max edges exclusive.
        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }

        public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public override bool Equals(object other) { return other is Rect r && this == r; }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
        public override string ToString() { return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")"; }
    }

    public struct Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }
        public static int Clamp(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        // Halves go to the even neighbour, as the engine documents.
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
    }
}
