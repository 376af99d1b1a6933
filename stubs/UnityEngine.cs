// A plain stand-in for the Unity engine API, holding only the members this project calls; the vector maths computes for real.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 3-D point or direction. The plan lies in x/z and y is the height (Unity's left-handed
    /// axes: +X right, +Y up, +Z forward). A struct with public fields and value equality, so it
    /// can be copied, mutated and used as a dictionary key.
    /// </summary>
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        public float magnitude => (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z);

        /// <summary>
        /// The unit vector in the same direction; a zero (or nearly zero) vector stays zero.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                return length > 1e-5f ? this / length : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        /// <summary>
        /// Unsigned angle between two directions in degrees (0..180); 0 when either is zero.
        /// </summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            double lengths = (double)from.magnitude * to.magnitude;
            if (lengths < 1e-15)
            {
                return 0f;
            }
            double cos = ((double)from.x * to.x + (double)from.y * to.y + (double)from.z * to.z) / lengths;
            cos = Math.Max(-1.0, Math.Min(1.0, cos));
            return (float)(Math.Acos(cos) * 180.0 / Math.PI);
        }

        /// <summary>
        /// Cross product. In Unity's left-handed axes Cross(right, forward) is down, so a
        /// negative y means the second vector turns left of the first when seen from above.
        /// </summary>
        public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
        {
            return new Vector3(
                lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.x * rhs.y - lhs.y * rhs.x);
        }

        public bool Equals(Vector3 other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && Equals((Vector3)obj);
        }

        public override int GetHashCode()
        {
            // 0 and -0 are equal, so they must hash alike.
            int hx = x == 0f ? 0 : x.GetHashCode();
            int hy = y == 0f ? 0 : y.GetHashCode();
            int hz = z == 0f ? 0 : z.GetHashCode();
            return (hx * 397 ^ hy) * 397 ^ hz;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// A rotation stored as a unit quaternion (x, y, z imaginary, w real). Unity's convention: a
    /// positive angle about +Y turns +Z (forward) toward +X (right).
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Rotates point by rotation (q * p * q^-1, for a unit quaternion).
        /// </summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var axis = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = 2f * Vector3.Cross(axis, point);
            return point + rotation.w * t + Vector3.Cross(axis, t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        /// <summary>
        /// Smallest of the values; throws when there are none.
        /// </summary>
        public static float Min(params float[] values)
        {
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException("Mathf.Min needs at least one value.", nameof(values));
            }
            float min = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                min = Min(min, values[i]);
            }
            return min;
        }

        /// <summary>
        /// Smallest of the values; throws when there are none.
        /// </summary>
        public static int Min(params int[] values)
        {
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException("Mathf.Min needs at least one value.", nameof(values));
            }
            int min = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                min = Math.Min(min, values[i]);
            }
            return min;
        }
    }

    /// <summary>
    /// An RGBA colour with channels in 0..1; used only for debug output.
    /// </summary>
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color yellow => new Color(1f, 1f, 0f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
    }
}
