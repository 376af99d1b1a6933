/*
 * Represents a pipe path with a pipe kind and, for 3D use, a main or side role. It adds the kind
 * to the base path's JSON as an integer string. When reading, it accepts a boolean IsHot key
 * instead when PathType is absent. Geometric helpers test point contact within a tolerance, check
 * whether two-point horizontal segments cross in the XZ plane, and sum the length; a static helper
 * groups paths by the distinct points they touch.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Utility.Extension;
using UnityGeometryHelper;
using System.Linq;

namespace WiringAlgo_2_0.Entity
{
    public class WaterPath : AlgoPath, IJsonAble
    {
        /// <summary>
        /// The key is the field's name, so renaming PathType changes what is written and read.
        /// </summary>
        internal static readonly string PathTypeKey = nameof(PathType);
        public TheType PathType;
        //5D的水管不同管径不必区分，主要还是3D，所以主管侧边分开的必要
        public WaterPipeTypeEnum WaterPipeType = WaterPipeTypeEnum.Unknown;

        public enum WaterPipeTypeEnum//3D独有
        {
            Unknown = 0, //5D用，这样2D的序列化和反序列化逻辑可以不变
            Main = 1, //横向主管
            SideWay = 2 //横向副管
        }
        public WaterPath() : base()
        {
            
        }

        public WaterPath(List<Vector3> points, TheType type):base(points)
        {
            PathType = type;
        }

        #region Json
        public JsonData ToJsonData()
        {
            JsonData jd = base.ToJsonData();
            
            // The kind is written as a string, so an enum value of 2 becomes "2", which
            // FromJsonData parses back with int.Parse.
            jd[PathTypeKey] = ((int)PathType).ToString();
            return jd;
        }

        public void FromJson(string json)
        {
            JsonData jd = JsonMapper.ToObject(json);
            FromJsonData(jd);
        }

        public void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            // When neither key is present, PathType keeps its current value.
            if (data.Keys.Contains(PathTypeKey))
            {
                PathType = (TheType)(int.Parse(data[PathTypeKey].ToString()));
            }
            else if (data.Keys.Contains("IsHot"))
            {
                bool isHot = Convert.ToBoolean(data["IsHot"].ToString());
                PathType = isHot ? TheType.HotWaterPipe : TheType.ColdWaterPipe;
            }   
        }

        public override bool Equals(object obj)
        {
            // An object of another type gives false. Equals is overridden without GetHashCode, so
            // paths that are equal may still hash differently.
            WaterPath path = obj as WaterPath;
            if(path==null)
            {
                return false;
            }
            return (PathType == path.PathType) && Points.IsListValueSame(path.Points) ;
        }
        #endregion


        #region 几何操作
        /// <summary>
        /// True when any point lies within offset of a, as judged by IsClose.
        /// </summary>
        public bool IsConnectTo(Vector3 a, float offset=0.01f)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].IsClose(a, offset))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A single shared point within offset is enough.
        /// </summary>
        public bool IsConnectTo(AlgoPath path, float offset = 0.01f)
        {
            for (int j = 0; j < path.Points.Count; j++)
            {
                if (IsConnectTo(path.Points[j], offset))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 线段与Y轴平行
        /// </summary>
        /// <returns></returns>
        public bool IsVerticalSeg()
        {
            if(Points.Count!=2)
            {
                return false;
            }
            // The direction between the two points is compared with straight down, using a
            // tolerance argument of 3f.
            return (Points[0] - Points[1]).IsDirParallel(GeometricConstant.NegativeYDir, 3f);
        }

        public bool IsMinSeg()
        {
            return Points.Count == 2;
        }

        public bool IsCrossOnXZPlane(WaterPath path)
        {
            // Only two-point, non-vertical segments are compared; any other pair gives false.
            if(!path.IsMinSeg() || !IsMinSeg() || path.IsVerticalSeg() || IsVerticalSeg())
            {
                return false;
            }
            Vector3 crossPoint = Geometric.GetCorssPointOfSegment(path.Points[0], path.Points[1], Points[0], Points[1]);
            // A default Vector3 from GetCorssPointOfSegment means no crossing, and paths that
            // share an endpoint within 0.01 are excluded.
            return !crossPoint.Equals(default(Vector3)) && !IsConnectTo(path);
        }

        #endregion


        #region 静态相关

        /// <summary>
        /// Collects every path point, merges points within offset of each other, then lists each
        /// path under every kept point it touches. A path that touches n points therefore appears
        /// under n keys, and the work grows with points times paths.
        /// </summary>
        public static Dictionary<Vector3,List<WaterPath>> ToPointsMap(List<WaterPath> paths, float offset = 0.01f)
        {
            Dictionary<Vector3, List<WaterPath>> map = new Dictionary<Vector3, List<WaterPath>>();
            List<Vector3> points = new List<Vector3>();
            foreach (var p in paths)
            {
                points.AppendNoDup(p.Points);
            }
            points.RemoveAllDup((a, b) => a.IsClose(b, offset));
            foreach (var p in points)
            {
                foreach (var item in paths)
                {
                    if(item.IsConnectTo(p, offset))
                    {
                        map.AddOrNew(p, item);
                    }
                }
            }
            return map;
        }
        #endregion

        #region 扩展重写
        public override string ToString()
        {
            // The first two points; a shorter path shows the points it has.
            return string.Join(" - ", Points.Take(2));
        }

        public float Length()
        {
            float total = 0;
            if(Points.IsEmptyOrNull() || Points.Count==1)
            {
                // An empty or single-point path returns 99999 instead of 0.
                return 99999;
            }
            for (int i = 0; i < Points.Count-1; i++)
            {   
                // Uses full 3D distance, so vertical runs count toward the length.
                total += Points[i].XYZDistance(Points[i + 1]);
            }
            return total;
        }
        #endregion
    }
}
