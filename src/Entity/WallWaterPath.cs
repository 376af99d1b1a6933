/*
 * Represents a water path that runs along walls and records which side of each wall it takes. The
 * side map, filled by SetWallSide or replaced by SetWallDirMap, is the shared state.
 * GetAllWallsRelated keeps only the map's walls that lie beside some segment of the path.
 * GetWallForEdge narrows those to walls parallel to a given edge and tries four proximity tests in
 * order; from the first test that matches, it returns the wall nearest the edge's start.
 * GetWallLine and IsWallRelated work the other way, finding the path segment that runs along a
 * given wall.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using UnityGeometryHelper;

namespace WiringAlgo_2_0.Entity
{
    public class WallWaterPath:WaterPath
    {        
        /// <summary>
        /// The map's keys can include walls that are not near any segment; GetAllWallsRelated
        /// filters those out.
        /// </summary>
        private Dictionary<WallSegment, bool> UsedWalls; //这是一个线段经过的墙，true表示这个墙这里走的是左侧的路，false则是右侧
        public WallWaterPath():base()
        {
            UsedWalls = new Dictionary<WallSegment, bool>();
        }
        public WallWaterPath(List<Vector3> points, TheType type) : base(points, type)
        {
            UsedWalls = new Dictionary<WallSegment, bool>();
        }

        public void SetWallSide(WallSegment wall, bool useLeft)
        {
            UsedWalls.TrickyAdd(wall, useLeft);
        }

        public bool IsWallOnLeft(WallSegment wall)
        {
            return UsedWalls.SaveGet(wall);
        }

        public bool ContainsWall(WallSegment wall)
        {
            return UsedWalls.ContainsKey(wall);
        }

        public List<WallSegment> GetAllWallsRelated()
        {
            // The keys are copied into a list before filtering, and the result keeps the
            // dictionary's order.
            return UsedWalls.Keys.ToList().FindBy(IsWallOnThisPath);
        }

        private bool IsWallOnThisPath(WallSegment wall)
        {
            // Each pair of consecutive points is one segment; a path with fewer than two points
            // has no segments and gives false.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                Vector3 CurStart = Points[i];
                Vector3 CurEnd = Points[i + 1];
                // Test 1: the wall's center projects onto the segment within half the thickness
                // plus the pipe offset, widened by 1%. For example, thickness 0.2 and offset 0.05
                // give a limit of (0.1+0.05)*1.01 = 0.1515.
                if (Geometric.IsHover(CurStart, CurEnd, wall.WallCenterPoint) && Geometric.GetHoverDis(CurStart, CurEnd, wall.WallCenterPoint) < (wall.Thickness * 0.5f + DistanceOffset.GetWaterPop(PathType)) * 1.01f)
                {
                    return true;
                }

                // Test 2: the segment's midpoint projects onto the wall's center line within the
                // same limit, without the 1% margin.
                if (Geometric.IsHover(wall.WallStartPoint, wall.WallEndPoint, (CurStart + CurEnd) * 0.5f) && Geometric.GetHoverDis(wall.WallStartPoint, wall.WallEndPoint, (CurStart + CurEnd) * 0.5f) < wall.Thickness * 0.5f + DistanceOffset.GetWaterPop(PathType))
                {
                    return true;
                }

                // Tests 3 and 4 need only one wall end to project onto the segment, or one segment
                // end onto the wall. Both still measure the distance from the segment's midpoint
                // to the wall line.
                if (Geometric.IsHover(CurStart, CurEnd, wall.WallStartPoint) || Geometric.IsHover(CurStart, CurEnd, wall.WallEndPoint))
                {
                    if (Geometric.GetHoverDis(wall.WallStartPoint, wall.WallEndPoint, (CurStart + CurEnd) * 0.5f) < wall.Thickness * 0.5f + DistanceOffset.GetWaterPop(PathType))
                    {
                        return true;
                    }
                }


                if (Geometric.IsHover(wall.WallStartPoint, wall.WallEndPoint, CurStart) || Geometric.IsHover(wall.WallStartPoint, wall.WallEndPoint, CurEnd))
                {
                    if (Geometric.GetHoverDis(wall.WallStartPoint, wall.WallEndPoint, (CurStart + CurEnd) * 0.5f) < wall.Thickness * 0.5f + DistanceOffset.GetWaterPop(PathType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for a null edge, an edge without exactly two points, or when no test
        /// matches. The offset comes from the waterType argument, not from this path's PathType.
        /// Only related walls parallel to the edge are considered.
        /// </summary>
        public WallSegment GetWallForEdge(List<Vector3> edge, TheType waterType)
        {
            if(edge==null || edge.Count != 2)
            {
                return null;
            }

            Vector3 startP = edge[0];
            Vector3 endP = edge[1];
            List<WallSegment> AllWallsRelated = GetAllWallsRelated();
            AllWallsRelated = AllWallsRelated.FindBy(a => a.IsParallelWith(startP, endP));
            List<WallSegment> result;
            //1. A模式：边的C点在一个Wall身上，通过CheckWaterPoint寻路出来的边都是留有距离的，作为强制模式来保证寻路条件下必定有边点不在路上
            result = AllWallsRelated.FindBy(a => Geometric.IsHover(startP, endP, a.WallCenterPoint) && Geometric.GetHoverDis(startP, endP, a.WallCenterPoint) < (a.Thickness * 0.5f + DistanceOffset.GetWaterPop(waterType)) * 1.01f);
            if(!result.IsEmptyOrNull())
            {
                // Several walls can pass the same test; the one nearest the edge's start wins, and
                // later tests are not tried.
                return GetCloseWall(result,startP);
            }

            //2. A2模式：边的C点falg在一个Wall身上，通过CheckWaterPoint寻路出来的“靠角落边”会遇到找不到Wall的情况，特殊模式
            result = AllWallsRelated.FindBy(a => Geometric.IsHover(a.WallStartPoint, a.WallEndPoint, (startP + endP) * 0.5f) && Geometric.GetHoverDis(a.WallStartPoint, a.WallEndPoint, (startP + endP) * 0.5f) < a.Thickness * 0.5f + DistanceOffset.GetWaterPop(waterType));
            if (!result.IsEmptyOrNull())
            {
                return GetCloseWall(result, startP);
            }

            //3. B模式： 边在一个Wall旁边，且Wall的“线段方向的边缘位置”没有超出边的两端。特别注意：这种不能保证为强制！因为垂直方向墙与水管不在同一平面，所以+ WallThickness*0.5f
            result = AllWallsRelated.FindBy(a =>( Geometric.IsHover(startP, endP, a.WallStartPoint) || Geometric.IsHover(startP, endP, a.WallEndPoint) ) && Geometric.GetHoverDis(a.WallStartPoint, a.WallEndPoint, (startP + endP) * 0.5f) < a.Thickness * 0.5f + DistanceOffset.GetWaterPop(waterType));
            if (!result.IsEmptyOrNull())
            {
                return GetCloseWall(result, startP);
            }

            //4. C模式： 边在一个Wall旁边，且Wall的“线段方向的边缘位置”超出了电线边。这个同上。
            result = AllWallsRelated.FindBy(a => (Geometric.IsHover(a.WallStartPoint, a.WallEndPoint, startP) || Geometric.IsHover(a.WallStartPoint, a.WallEndPoint, endP)) && Geometric.GetHoverDis(a.WallStartPoint, a.WallEndPoint, (startP + endP) * 0.5f) < a.Thickness * 0.5f + DistanceOffset.GetWaterPop(waterType));
            if (!result.IsEmptyOrNull())
            {
                return GetCloseWall(result, startP);
            }
            return null;
        }

        /// <summary>
        /// FindClosestPoint ranks the walls by the distance from checkP to each wall's center line.
        /// </summary>
        private WallSegment GetCloseWall(List<WallSegment> walls, Vector3 checkP)
        {
            return DistanceUtility.FindClosestPoint(walls, checkP, (WallSegment segment, Vector3 p) =>
            {
                return Geometric.GetHoverDis(segment.WallStartPoint, segment.WallEndPoint, checkP);
            });
        }

        public void SetWallDirMap(Dictionary<WallSegment,bool> wallDirMap)
        {
            // The caller's dictionary is kept, not copied, so later changes made through either
            // reference are shared.
            UsedWalls = wallDirMap;
        }

        public void DebugShow()
        {
            // The point list's string form serves as the debug label.
            DebugOutput.ShowLine(Points.Vector3ListToString(), Color.green, Points.ToArray());
        }

        /// <summary>
        /// 获取一个水管墙边的水管线
        /// </summary>
        /// <param name="wallSeg"></param>
        /// <returns></returns>
        public List<Vector3> GetWallLine(WallSegment wallSeg)
        {
            // A null wall gives an empty list rather than null, so IsWallRelated only has to test
            // for emptiness.
            if(wallSeg==null)
            {
                return new List<Vector3>();
            }
            // Half the wall thickness and the pipe's distance from the wall, as in IsWallOnThisPath.
            float dis = wallSeg.Thickness * 0.5f + DistanceOffset.GetWaterPop(PathType);
            /*
             * 0. B点中线在水管线上
             */
            Vector3 bMiddle = wallSeg.WallCenterPoint;
            // Each pass scans the whole path before the next pass is tried, so an earlier kind of
            // match beats any later kind. Within a pass the first matching segment wins. No pass
            // here adds the 1% margin used in IsWallOnThisPath.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                if (Geometric.IsHover(Points[i], Points[i + 1], bMiddle) && Geometric.GetHoverDis(Points[i], Points[i + 1], bMiddle) < dis)
                {
                    return new List<Vector3>() { Points[i], Points[i + 1] };
                }
            }
            // This pass projects the segment midpoint onto the wall line, as in test 2.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                Vector3 p = (Points[i] + Points[i + 1]) * 0.5f;
                if (Geometric.IsHover(wallSeg.WallStartPoint, wallSeg.WallEndPoint, p) && Geometric.GetHoverDis(wallSeg.WallStartPoint, wallSeg.WallEndPoint, p) < dis)
                {
                    return new List<Vector3>() { Points[i], Points[i + 1] };
                }
            }

            /*
             * 1. 线段的两端和墙中线的较近一个有投影，但是到线段的距离小于 wallSeg.Thickness*0.5f+1
             */

            for (int i = 0; i < Points.Count - 1; i++)
            {
                // This pass checks whether either wall end projects onto the segment within dis of
                // it.
                if ((Geometric.IsHover(Points[i], Points[i + 1], wallSeg.WallStartPoint) && Geometric.GetHoverDis(Points[i], Points[i + 1], wallSeg.WallStartPoint) < dis)
                    || Geometric.IsHover(Points[i], Points[i + 1], wallSeg.WallEndPoint) && Geometric.GetHoverDis(Points[i], Points[i + 1], wallSeg.WallEndPoint) < dis)
                {
                    return new List<Vector3>() { Points[i], Points[i + 1] };
                }
            }
            /*
             * 2. 墙的两端在线段上有投影，且水管线到墙中线的距离小于 wallSeg.Thickness*0.5f+1
             */

            for (int i = 0; i < Points.Count - 1; i++)
            {
                // Here the distance is measured from the segment's start point to the wall line,
                // not from its midpoint.
                if (Geometric.IsHover(wallSeg.WallStartPoint, wallSeg.WallEndPoint, Points[i]) || Geometric.IsHover(wallSeg.WallStartPoint, wallSeg.WallEndPoint, Points[i + 1]))
                {
                    if (Geometric.GetHoverDis(wallSeg.WallStartPoint, wallSeg.WallEndPoint, Points[i]) < dis)
                    {
                        return new List<Vector3>() { Points[i], Points[i + 1] };
                    }
                }
            }
            return new List<Vector3>();
        }

        /// <summary>
        /// True when GetWallLine finds a segment; the side map is not consulted.
        /// </summary>
        public bool IsWallRelated(WallSegment wall)
        {
            if(wall==null)
            {
                return false;
            }
            return !GetWallLine(wall).IsEmptyOrNull();
        }
    }
}
