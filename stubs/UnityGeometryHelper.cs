// A small working replacement, written from this project's callers, for the outside geometry helper library the project uses; all geometry is in the XZ plane (y ignored).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityGeometryHelper
{
    /// <summary>
    /// Geometry helpers on the plan. Lines, segments and polygons are taken in the XZ plane and
    /// y is ignored; a returned point takes its y from the segment it lies on. IsClose and the
    /// direction tests (IsDirParallel, IsDirSame) compare the full vectors, which gives the same
    /// answer for plan points and directions (y = 0).
    /// Handedness follows Unity: looking along +Z (forward) with y up, +X is on the right.
    /// </summary>
    public static class Geometric
    {
        /// <summary>
        /// Length tolerance (plan units) for "on the segment" decisions, so a foot or crossing
        /// exactly at an end point is not lost to float rounding.
        /// </summary>
        private const float Eps = 1e-4f;

        /// <summary>
        /// Perpendicular distance on XZ from p to the infinite line through lp1 and lp2.
        /// </summary>
        public static float GetHoverDis(Vector3 lp1, Vector3 lp2, Vector3 p)
        {
            Vector3 foot = Lerp(lp1, lp2, FootParam(lp1, lp2, p));
            return XZDistance(foot, p);
        }

        /// <summary>
        /// True when the foot of the perpendicular from p falls on the segment lp1-lp2 (ends
        /// included).
        /// </summary>
        public static bool IsHover(Vector3 lp1, Vector3 lp2, Vector3 p)
        {
            return IsParamOnSegment(FootParam(lp1, lp2, p), lp1, lp2);
        }

        /// <summary>
        /// True when toCheck lies within width of the segment lineP1-lineP2 on XZ.
        /// </summary>
        public static bool IsPointAlmostOnSegment(Vector3 lineP1, Vector3 lineP2, float width, Vector3 toCheck)
        {
            float t = Clamp01(FootParam(lineP1, lineP2, toCheck));
            return XZDistance(Lerp(lineP1, lineP2, t), toCheck) <= width;
        }

        /// <summary>
        /// True when a and b are closer than offset.
        /// </summary>
        public static bool IsClose(Vector3 a, Vector3 b, float offset = 0.01f)
        {
            return Vector3.Distance(a, b) < offset;
        }

        /// <summary>
        /// True when the directions are parallel or anti-parallel within offset degrees.
        /// </summary>
        public static bool IsDirParallel(Vector3 a, Vector3 b, float offset = 3f)
        {
            float angle = Vector3.Angle(a, b);
            return angle < offset || angle > 180f - offset;
        }

        /// <summary>
        /// True when the directions point the same way within offset degrees.
        /// </summary>
        public static bool IsDirSame(Vector3 a, Vector3 b, float offset)
        {
            return Vector3.Angle(a, b) < offset;
        }

        /// <summary>
        /// Foot of the perpendicular from p on the SEGMENT lp1-lp2 (y taken from the segment).
        /// Returns default(Vector3) when the foot falls outside the segment or p lies farther
        /// than attachR from it.
        /// </summary>
        public static Vector3 GetHoverPoint(Vector3 lp1, Vector3 lp2, Vector3 p, float attachR = 9999f)
        {
            float t = FootParam(lp1, lp2, p);
            if (!IsParamOnSegment(t, lp1, lp2))
            {
                return default(Vector3);
            }
            Vector3 foot = Lerp(lp1, lp2, Clamp01(t));
            return XZDistance(foot, p) > attachR ? default(Vector3) : foot;
        }

        /// <summary>
        /// Foot of the perpendicular from p on the infinite LINE through lp1 and lp2 (y taken
        /// from the line). Returns default(Vector3) when p lies farther than attachR from it.
        /// </summary>
        public static Vector3 GetHoverPointOfLine(Vector3 lp1, Vector3 lp2, Vector3 p, float attachR = 9999f)
        {
            Vector3 foot = Lerp(lp1, lp2, FootParam(lp1, lp2, p));
            return XZDistance(foot, p) > attachR ? default(Vector3) : foot;
        }

        /// <summary>
        /// True when p lies strictly on the right of the directed line a->b, seen from above.
        /// </summary>
        public static bool IsOnRight(Vector3 a, Vector3 b, Vector3 p)
        {
            return CrossY(b - a, p - a) > 0f;
        }

        /// <summary>
        /// True when the direction toCheck points strictly to the left of the direction forward.
        /// </summary>
        public static bool IsOnLeft(Vector3 forward, Vector3 toCheck)
        {
            return CrossY(forward, toCheck) < 0f;
        }

        /// <summary>
        /// True when the segments p1-p2 and p3-p4 cross or touch on XZ. Parallel (and collinear)
        /// segments never meet here.
        /// </summary>
        public static bool Meet(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            float t, u;
            return TryCrossParams(p1, p2, p3, p4, out t, out u)
                && IsParamOnSegment(t, p1, p2) && IsParamOnSegment(u, p3, p4);
        }

        /// <summary>
        /// Crossing point of the infinite lines p1p2 and p3p4 (y taken from line p1p2), or
        /// default(Vector3) when they are parallel.
        /// </summary>
        public static Vector3 GetCrossPointOfLine(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            float t, u;
            if (!TryCrossParams(p1, p2, p3, p4, out t, out u))
            {
                return default(Vector3);
            }
            return Lerp(p1, p2, t);
        }

        /// <summary>
        /// Crossing point of the segments p1-p2 and p3-p4 (y taken from p1-p2), or
        /// default(Vector3) when they do not meet (see Meet).
        /// </summary>
        public static Vector3 GetCorssPointOfSegment(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            float t, u;
            if (!TryCrossParams(p1, p2, p3, p4, out t, out u)
                || !IsParamOnSegment(t, p1, p2) || !IsParamOnSegment(u, p3, p4))
            {
                return default(Vector3);
            }
            return Lerp(p1, p2, Clamp01(t));
        }

        /// <summary>
        /// True when toCheck lies within width of the infinite line through lineP1 and lineP2.
        /// </summary>
        public static bool AlmostOnLine(Vector3 lineP1, Vector3 lineP2, float width, Vector3 toCheck)
        {
            return GetHoverDis(lineP1, lineP2, toCheck) <= width;
        }

        /// <summary>
        /// Point-in-polygon test on XZ (even-odd ray casting). The polygon is closed implicitly;
        /// a repeated first point at the end does no harm. Points exactly on the boundary may go
        /// either way.
        /// </summary>
        public static bool IsPointInArea(Vector3[] regionVertexes, Vector3 toCheck)
        {
            if (regionVertexes == null || regionVertexes.Length < 3)
            {
                return false;
            }
            bool inside = false;
            for (int i = 0, j = regionVertexes.Length - 1; i < regionVertexes.Length; j = i++)
            {
                Vector3 a = regionVertexes[i];
                Vector3 b = regionVertexes[j];
                // Count the edges that cross the ray going from toCheck toward +X.
                if ((a.z > toCheck.z) != (b.z > toCheck.z))
                {
                    float crossX = a.x + (toCheck.z - a.z) * (b.x - a.x) / (b.z - a.z);
                    if (toCheck.x < crossX)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// True when toCheck is inside the polygon or within offset of one of its edges
        /// (the closing edge included).
        /// </summary>
        public static bool IsPointAlmostInArea(Vector3[] regionVertexes, Vector3 toCheck, float offset)
        {
            if (IsPointInArea(regionVertexes, toCheck))
            {
                return true;
            }
            if (regionVertexes == null)
            {
                return false;
            }
            for (int i = 0; i < regionVertexes.Length; i++)
            {
                Vector3 next = regionVertexes[(i + 1) % regionVertexes.Length];
                if (IsPointAlmostOnSegment(regionVertexes[i], next, offset, toCheck))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new list of the points ordered by AbsYAngle around their centroid, i.e.
        /// starting from the +X side and turning from +X toward +Z. Equal angles keep their
        /// input order.
        /// </summary>
        public static List<Vector3> SortPointsByAngle(List<Vector3> points)
        {
            if (points == null || points.Count == 0)
            {
                return new List<Vector3>();
            }
            Vector3 center = Vector3.zero;
            foreach (Vector3 p in points)
            {
                center += p;
            }
            center /= points.Count;
            return points.OrderBy(p => AbsYAngle(center, p)).ToList();
        }

        /// <summary>
        /// Angle in degrees, in [0, 360), of the direction pointA->pointB on XZ, measured from +X
        /// and growing toward +Z (so +X is 0, +Z is 90, -X is 180, -Z is 270). Seen from above
        /// that is the left-turn sense. 0 when the points coincide on XZ.
        /// </summary>
        public static float AbsYAngle(Vector3 pointA, Vector3 pointB)
        {
            double degrees = Math.Atan2(pointB.z - pointA.z, pointB.x - pointA.x) * 180.0 / Math.PI;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            return result >= 360f ? 0f : result;
        }

        /// <summary>
        /// y of the cross product u x v with y dropped: positive when v points to the right of
        /// u seen from above, negative when to the left.
        /// </summary>
        private static float CrossY(Vector3 u, Vector3 v)
        {
            return u.z * v.x - u.x * v.z;
        }

        private static float XZDistance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return (float)Math.Sqrt(dx * dx + dz * dz);
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        private static float Clamp01(float t)
        {
            return t < 0f ? 0f : (t > 1f ? 1f : t);
        }

        /// <summary>
        /// Parameter t of the foot of p on the line lp1 + t * (lp2 - lp1), on XZ; 0 when lp1
        /// and lp2 coincide on XZ.
        /// </summary>
        private static float FootParam(Vector3 lp1, Vector3 lp2, Vector3 p)
        {
            float dx = lp2.x - lp1.x;
            float dz = lp2.z - lp1.z;
            float lengthSq = dx * dx + dz * dz;
            if (lengthSq < Eps * Eps)
            {
                return 0f;
            }
            return ((p.x - lp1.x) * dx + (p.z - lp1.z) * dz) / lengthSq;
        }

        /// <summary>
        /// True when parameter t lies on the segment lp1-lp2, with Eps of slack at each end.
        /// </summary>
        private static bool IsParamOnSegment(float t, Vector3 lp1, Vector3 lp2)
        {
            float slack = Eps / Math.Max(XZDistance(lp1, lp2), Eps);
            return t >= -slack && t <= 1f + slack;
        }

        /// <summary>
        /// Solves p1 + t * (p2 - p1) = p3 + u * (p4 - p3) on XZ. False when the lines are
        /// parallel (or a segment has no length).
        /// </summary>
        private static bool TryCrossParams(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, out float t, out float u)
        {
            Vector3 d1 = p2 - p1;
            Vector3 d2 = p4 - p3;
            Vector3 w = p3 - p1;
            float denominator = CrossY(d1, d2);
            // The sine of the angle between the lines must be clearly above zero.
            if (Math.Abs(denominator) <= 1e-6f * XZDistance(p1, p2) * XZDistance(p3, p4))
            {
                t = 0f;
                u = 0f;
                return false;
            }
            t = CrossY(w, d2) / denominator;
            u = CrossY(w, d1) / denominator;
            return true;
        }
    }

    /// <summary>
    /// Builds rotations; stands in for UnityEngine.Quaternion.Euler.
    /// </summary>
    public static class QuaternionUtility
    {
        /// <summary>
        /// Rotation from Euler angles in degrees, applied in Unity's order: z first, then x,
        /// then y. A positive y turns forward (+Z) toward right (+X), so Euler(0, 90, 0) * forward
        /// is right and Euler(0, -90, 0) * forward is left.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion qx = AxisRotation(1f, 0f, 0f, x);
            Quaternion qy = AxisRotation(0f, 1f, 0f, y);
            Quaternion qz = AxisRotation(0f, 0f, 1f, z);
            return Multiply(qy, Multiply(qx, qz));
        }

        /// <summary>
        /// Rotation of degrees about a unit axis.
        /// </summary>
        private static Quaternion AxisRotation(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// Hamilton product a * b: the rotation that applies b first, then a.
        /// </summary>
        private static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    /// <summary>
    /// A list of key/value pairs that allows duplicate keys and can be sorted by key.
    /// </summary>
    public class DupKeyMap<TKey, TValue>
    {
        /// <summary>
        /// True when key a should come after key b.
        /// </summary>
        public delegate bool ISBIGGER(TKey a, TKey b);

        private readonly List<KeyValuePair<TKey, TValue>> pairs = new List<KeyValuePair<TKey, TValue>>();

        /// <summary>
        /// Appends a pair; the key may already be present.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            pairs.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        /// <summary>
        /// Sorts the pairs in place so that no key is bigger than a key after it; (a, b) => a > b
        /// gives ascending order. The sort is stable: equal keys keep their insertion order.
        /// </summary>
        public void SortedByKey(ISBIGGER isBigger)
        {
            // Insertion sort: each pair moves left past the bigger keys before it.
            for (int i = 1; i < pairs.Count; i++)
            {
                KeyValuePair<TKey, TValue> current = pairs[i];
                int j = i - 1;
                while (j >= 0 && isBigger(pairs[j].Key, current.Key))
                {
                    pairs[j + 1] = pairs[j];
                    j--;
                }
                pairs[j + 1] = current;
            }
        }

        /// <summary>
        /// The values in the current order, as a new list.
        /// </summary>
        public List<TValue> AllValue
        {
            get { return pairs.Select(p => p.Value).ToList(); }
        }
    }
}
