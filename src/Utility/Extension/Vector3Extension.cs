using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityGeometryHelper;

namespace WiringAlgo_2_0.Utility.Extension
{
    /// <summary>
    /// Vector helpers of the plan: y is the height, the plan lies in x/z.
    /// A vector is written as "x,y,z" with the invariant culture, a list as vectors joined by ';'
    /// ("" for an empty list).
    /// </summary>
    public static class Vector3Extension
    {
        #region 距离
        /// <summary>
        /// 平面距离，不计高度
        /// </summary>
        public static float XZDistance(this Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a.CloneXZ(), b.CloneXZ());
        }

        public static float XYZDistance(this Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b);
        }
        #endregion

        #region 复制与投影
        /// <summary>
        /// Wall face along x: (x, y) of the face become (x, z) of the plane.
        /// </summary>
        public static Vector3 XYtoXZ(this Vector3 v)
        {
            return new Vector3(v.x, 0f, v.y);
        }

        /// <summary>
        /// Wall face along z: (z, y) of the face become (x, z) of the plane.
        /// </summary>
        public static Vector3 ZYtoXZ(this Vector3 v)
        {
            return new Vector3(v.z, 0f, v.y);
        }

        public static Vector3 Clone(this Vector3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        /// <summary>
        /// Keeps x and z, takes the given height.
        /// </summary>
        public static Vector3 CloneXZ(this Vector3 v, float y = 0f)
        {
            return new Vector3(v.x, y, v.z);
        }

        /// <summary>
        /// 毫米转米
        /// </summary>
        public static Vector3 ToM(this Vector3 inMM)
        {
            return inMM / 1000f;
        }

        /// <summary>
        /// The unit vector of a direction, so directions of any length give one key.
        /// </summary>
        public static Vector3 ToAnxiVector3(this Vector3 dir)
        {
            return dir.normalized;
        }

        /// <summary>
        /// Rotation of angle degrees about this vector.
        /// </summary>
        public static Quaternion Axis(this Vector3 axis, float angle)
        {
            Vector3 n = axis.normalized;
            float half = angle * (float)Math.PI / 360f;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }
        #endregion

        #region 判断
        public static bool IsXSame(this Vector3 a, Vector3 b, float offset = 0.01f)
        {
            return Mathf.Abs(a.x - b.x) < offset;
        }

        public static bool IsYSame(this Vector3 a, Vector3 b, float offset = 0.01f)
        {
            return Mathf.Abs(a.y - b.y) < offset;
        }

        public static bool IsZSame(this Vector3 a, Vector3 b, float offset = 0.01f)
        {
            return Mathf.Abs(a.z - b.z) < offset;
        }

        public static bool IsDirParallel(this Vector3 a, Vector3 b, float angleOffset = 3f)
        {
            return Geometric.IsDirParallel(a, b, angleOffset);
        }

        public static bool IsDirSame(this Vector3 a, Vector3 b, float angleOffset = 3f)
        {
            return Geometric.IsDirSame(a, b, angleOffset);
        }

        public static bool IsClose(this Vector3 a, Vector3 b, float offset = 0.01f)
        {
            return Geometric.IsClose(a, b, offset);
        }
        #endregion

        #region 字符串
        public static string Vector3ToString(this Vector3 v)
        {
            return string.Join(",", new[] { v.x, v.y, v.z }.Select(a => a.ToString("R", CultureInfo.InvariantCulture)));
        }

        public static Vector3 StringToVector3(this string s)
        {
            float[] xyz = s.Split(',').Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }

        public static string Vector3ListToString(this List<Vector3> points)
        {
            return points == null ? "" : string.Join(";", points.Select(a => a.Vector3ToString()));
        }

        public static List<Vector3> StringToVector3List(this string s)
        {
            return s.IsEmptyOrNull() ? new List<Vector3>() : s.Split(';').Select(a => a.StringToVector3()).ToList();
        }
        #endregion

        #region 点列表
        public static Vector3 GetCenter(this List<Vector3> points)
        {
            Vector3 sum = Vector3.zero;
            foreach (Vector3 p in points)
            {
                sum += p;
            }
            return sum / points.Count;
        }

        /// <summary>
        /// Removes, in place, every point within offset of one of toRemove.
        /// </summary>
        public static List<Vector3> RemoveClose(this List<Vector3> points, float offset, params Vector3[] toRemove)
        {
            return points.RemoveBy(p => p.IsClose(toRemove.ToList(), offset));
        }

        /// <summary>
        /// 去除多边形中直线中间的点：a point whose incoming and outgoing edges keep the same direction
        /// within offset degrees (or that repeats its neighbour) is dropped. The points form a ring.
        /// </summary>
        public static List<Vector3> RemoveMidStrightPoints(this List<Vector3> points, float offset)
        {
            List<Vector3> res = points.DeepClone();
            for (int i = 0; i < res.Count && res.Count > 2; i++)
            {
                if ((res[i] - res.PreviousOf(i)).IsDirSame(res.NextOf(i) - res[i], offset))
                {
                    res.RemoveAt(i);
                    i = -1;
                }
            }
            return res;
        }
        #endregion
    }
}
