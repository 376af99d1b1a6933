/*
 * Computes an outline of offset points for each wall. Walls are grouped by the endpoints they
 * touch, and a ring of corner points is built around each endpoint from the meeting walls'
 * thicknesses plus twice the offset. Each wall then takes its corners from the rings at its two
 * ends and stores them in WallBtnPoints. GetPointBetween turns two walls meeting at a point into
 * one corner by intersecting their widened side lines. A lone wall end instead reads RectHeadEdge
 * while its thickness is temporarily widened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;
using UnityGeometryHelper;
using System.Linq;
namespace WiringAlgo_2_0.Utility
{
    public static class WallPointCalculater
    {
        /// <summary>
        /// Hi guy, This is the enterance for all this wall computing beause it need hard work to compute
        /// </summary>
        /// <param name="allW"> Walls to compute </param>
        /// <param name="offset"> Offset for BtnPoints </param>
        public static void UpdateWallInfo(ref  List<WallSegment> allW, float offset)
        {
            var pWallMap = GetWallConnection(allW);
            Dictionary<Vector3, List<Vector3>> pPointMap = GetPointAroundMap(pWallMap, offset);      
            for (int k = 0; k < allW.Count; k++)
            {
                var w = allW[k];
                // The two points of the end ring nearest the start point are passed to Append, and
                // the same is done for the start ring. The points are then sorted by angle,
                // reversed, and rotated so that the wall's start point comes first.
                List<Vector3> WBForCalc = new List<Vector3>() {w.WallStartPoint,w.WallEndPoint };
                WBForCalc.Append(GetKedCloestPoints(w.WallStartPoint,pPointMap[w.WallEndPoint],2));
                WBForCalc.Append(GetKedCloestPoints(w.WallEndPoint, pPointMap[w.WallStartPoint],2));
                WBForCalc = Geometric.SortPointsByAngle(WBForCalc);
                Vector3 startP = w.WallStartPoint;
                WBForCalc.Reverse();
                WBForCalc = ChangeSequence(WBForCalc, startP);
                w.WallBtnPoints = WBForCalc;
            }          
        }
        public static  Dictionary<Vector3, List<Vector3>> GetPointAroundMap(Dictionary<Vector3, List<WallSegment>> pWallMap,float offset) {
            Dictionary<Vector3, List<Vector3>> pPointMap = new Dictionary<Vector3, List<Vector3>>();
            foreach (var item in pWallMap) {
                pPointMap.Add(item.Key, CalculatePointsAround(item.Key, item.Value, offset));
            }
            return pPointMap;
        }
        public static List<Vector3> CalculatePointsAround(Vector3 point, List<WallSegment> wallsConnected, float offset)
        {
            if (wallsConnected.Count == 0)
            {
                return null;
            }
            if(wallsConnected.Count == 1)
            {
                // Thickness is raised only around the RectHeadEdge read and is then lowered by the
                // same amount. The two head points nearest the junction are returned.
                wallsConnected[0].Thickness += offset * 2f;
                List<Vector3> others = GetKedCloestPoints(point, wallsConnected[0].RectHeadEdge, 2);
                wallsConnected[0].Thickness -= offset * 2f;
                return others;
            }
            // The far ends of the meeting walls, each taken once, are ordered by AbsYAngle from
            // the junction. Each neighbouring pair in that order, wrapping from last to first,
            // yields one corner. Example: three walls give three corners, and two walls give two,
            // from the pairs (0,1) and (1,0).
            List<Vector3> remaningPoints = GetFaterPoints(point, wallsConnected);
            //每一个墙是一个节点，源点，墙厚，父点序号，这个用来计算父点对应偏离点；
            Dictionary<Vector3, WallSegment> pointOriWallThicknessMapping = GetPointWallMappint(remaningPoints, wallsConnected);
            DupKeyMap<float, Vector3> angleMapping = new DupKeyMap<float, Vector3>();
            for (int i = 0; i < remaningPoints.Count; i++)
            {
                Vector3 tem = remaningPoints[i];
                float angle = Geometric.AbsYAngle(point, tem);
                angleMapping.Add(angle, tem);
            }
            angleMapping.SortedByKey((float a, float b) =>
            {
                return a > b;
            });
            remaningPoints = angleMapping.AllValue;
            List<Vector3> res = new List<Vector3>();
            for (int i = 0; i < remaningPoints.Count; i++)
            {
                var pointCur = remaningPoints[i];//当前点
                var pointNext = remaningPoints[(i + 1) % remaningPoints.Count];//下一个点
                // Each thickness comes from the wall owning that far point and is widened by
                // offset on each side.
                float nowThick = pointOriWallThicknessMapping[pointCur].Thickness;//拿到初始点墙厚；
                float nextThick = pointOriWallThicknessMapping[pointNext].Thickness;//拿到终点墙厚；
                float pThick = nowThick + offset * 2f;
                float pThickNext = nextThick + offset * 2f;
                Vector3 aroundPoint = GetPointBetween(point, pointCur, pointNext, pThick, pThickNext);
                res.Add(aroundPoint);
            }
            return res;
        }
        static Vector3 GetFatherPoint(Vector3 thisP, WallSegment wall)
        {

            // Returns the endpoint farther from thisP in 3D distance, and the start on a tie.
            if (Vector3.Distance(thisP, wall.WallStartPoint) < Vector3.Distance(thisP, wall.WallEndPoint))
            {
                return wall.WallEndPoint;
            }
            else
            {
                return wall.WallStartPoint;
            }
        }
        static List<Vector3> GetFaterPoints(Vector3 thisP,List<WallSegment> walls)
        {
            // Repeats are skipped, so two walls ending at the same far point contribute one point.
            List<Vector3> others = new List<Vector3>();
            for (int i = 0; i < walls.Count; i++)
            {
                Vector3 fatherPoint = GetFatherPoint(thisP, walls[i]);
                if (!others.Contains(fatherPoint))
                {
                    others.Add(fatherPoint);
                }
            }
            return others;
        }
        static Dictionary<Vector3, WallSegment> GetPointWallMappint(List<Vector3> keys, List<WallSegment> walls)
        {
            Dictionary<Vector3, WallSegment> mapping = new Dictionary<Vector3, WallSegment>();
            // Each wall maps the first key found among its Points. Dictionary.Add throws if two
            // walls map to the same key.
            for (int i = 0; i < walls.Count; i++)
            {
                for (int j = 0; j < keys.Count; j++)
                {
                    if (walls[i].Points.Contains(keys[j]))
                    {
                        mapping.Add(keys[j], walls[i]);
                        break;
                    }
                }
            }
            return mapping;
        }
        /// <summary>
        /// 使用两直线上的两个点分别拓展两点线段长度，并使点在角内侧，最后使两个长度大的点与点的连线求交会法
        /// </summary>
        /// <param name="p"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="aThick">pa线的长度</param>
        /// <param name="bThick">pb线的长度</param>
        /// <returns></returns>
        public static Vector3 GetPointBetween(Vector3 p, Vector3 a, Vector3 b, float aThick, float bThick)
        {
            // When the lines are nearly parallel, under 1° or over 179°, they have no usable
            // crossing. The corner is then placed half the smaller thickness from p, along
            // TurnLeft applied to pa. Otherwise the line through p and a is shifted by half aThick
            // along TurnLeft. The line through p and b is shifted by half bThick along TurnRight,
            // and the two shifted lines are intersected.
            Vector3 pa = a - p;
            Vector3 pb = b - p;
            float angle = Vector3.Angle(pa, pb);

            Vector3 outPiP;
            if (angle < 1 || angle > 179)
            {
                Vector3 temVecor = GeometricConstant.TurnLeft * (pa);
                Vector3 vacDirection = temVecor.normalized;
                outPiP = p + vacDirection * (Mathf.Min(aThick, bThick) / 2);

            }
            else
            {
                Vector3 pdirectionOutra = (GeometricConstant.TurnLeft * (a - p)).normalized;//P 指向A外各自所需要的收集。
                Vector3 pdirectionOutrb = (GeometricConstant.TurnRight * (b - p)).normalized;//p 指向B外部方向；
                Vector3 pOutra = p + pdirectionOutra * aThick / 2;//从P开始拓展向外线的起点
                Vector3 pOutrb = p + pdirectionOutrb * bThick / 2;//从P开始拓展向外线的起点
                Vector3 apOutra = a + pdirectionOutra * aThick / 2;//从A点开始拓展向外线的起点
                Vector3 bpOutrb = b + pdirectionOutrb * bThick / 2;//从B点开始拓展向外线的起点


                outPiP = Geometric.GetCrossPointOfLine(pOutra, apOutra, pOutrb, bpOutrb);
            }
            // A crossing result exactly equal to the zero vector falls back to the same sideways
            // placement as the near-parallel case.
            if (outPiP.Equals(new Vector3()))
            {
                Vector3 temVecor = GeometricConstant.TurnLeft * (pa);
                Vector3 vacDirection = temVecor.normalized;
                outPiP = p + vacDirection * (Mathf.Min(aThick, bThick) / 2);
            }
            return outPiP;
        }

        static Dictionary<Vector3, List<WallSegment>> GetWallConnection(List<WallSegment> allWalls)
        {
            List<Vector3> allPoint = new List<Vector3>();
            for (int i = 0; i < allWalls.Count; i++)
            {
                // Collects every wall's Points. For each point, it then lists the walls that
                // IsConnectTo reports within 0.01, which takes time quadratic in the wall count.
                allPoint = allPoint.Append(allWalls[i].Points).ToList();
            }
            Dictionary<Vector3, List<WallSegment>> pointWallMap = new Dictionary<Vector3, List<WallSegment>>();
            for (int i = 0; i < allPoint.Count; i++)
            {
                var point = allPoint[i];
                List<WallSegment> connecteds = new List<WallSegment>();
                for (int j = 0; j < allWalls.Count; j++)
                {
                    WallSegment temWall = allWalls[j];
                    if (temWall.IsConnectTo(point, 0.01f))
                    {
                        connecteds.Add(temWall);
                    }
                }
                if (!pointWallMap.ContainsKey(point))
                {
                    pointWallMap.Add(point, connecteds);
                }
                else
                {
                    // Append drops repeats (allowDup is false), so a point lists each wall once.
                    pointWallMap[point] = pointWallMap[point].Append(connecteds).ToList();
                }
            }
            return pointWallMap;
        }
        /// <summary>
        /// 用于排序取点
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pool"></param>
        /// <param name="k"></param>
        /// <returns></returns>
        static List<Vector3> GetKedCloestPoints(Vector3 point, List<Vector3> pool, int k)
        {
            // Orders the pool by distance to point through DupKeyMap with the comparer a > b, then
            // takes the first k entries. A pool with fewer than k points makes the index go out of
            // range.
            DupKeyMap<float, Vector3> distanceMapping = new DupKeyMap<float, Vector3>();
            for (int i = 0; i < pool.Count; i++)
            {
                Vector3 tem = pool[i];
                float distance = Vector3.Distance(tem, point);
                distanceMapping.Add(distance, tem);
            }
            distanceMapping.SortedByKey((float a, float b) =>
            {
                return a > b;
            });
            List<Vector3> remaningPoints = distanceMapping.AllValue;
            List<Vector3> res = new List<Vector3>();
            for (int i = 0; i < k; i++)
            {
                res.Add(remaningPoints[i]);
            }
            return res;
        }
        /// <summary>
        /// 用来改变列表元素序列，调整使得start元素为起点。
        /// </summary>
        /// <param name="ori"> 需要处理的列表 </param>
        /// <param name="start"> 起始的位置 </param>
        /// <returns></returns>
        public static List<T> ChangeSequence<T>(List<T> ori,T start)
        {
            // Rotates the list in place one step at a time until start is first, then returns the
            // same instance. A missing start leaves the list untouched. Example: [a, b, c] with
            // start c becomes [b, c, a], then [c, a, b].
            if (!ori.Contains(start) || ori.Count == 0)
            {
                return ori;
            }
            while (!ori[0].Equals(start))
            {
                T first = ori[0];
                //前移。
                for (int i = 0; i < ori.Count - 1; i++)
                {
                    ori[i] = ori[(i + 1) % ori.Count];
                }
                //最后一个值为first;
                ori[ori.Count - 1] = first;
            }
            return ori;
        }
    }
}
