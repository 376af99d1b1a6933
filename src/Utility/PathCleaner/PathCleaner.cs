/*
 * Cleans and merges polyline paths whose first and last points meet within a distance tolerance.
 * IsConnect decides whether two paths may join, the two Find methods pick a partner from a list,
 * and ConnectWith reorients both point lists and appends the partner's points. The two merge
 * methods repeat this greedily until no partner remains, then drop near-duplicate and in-line
 * points. RemoveOverPaths discards later paths that lie on earlier ones, and CleanForVertPoint
 * rewrites middle points that sit between points at different heights. Joining and cleaning change
 * the given path objects in place, and ElePath inputs add loop-id rules to joining.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;
using UnityEngine;
using taltaria.Utility;
using UnityGeometryHelper;

namespace WiringAlgo_2_0.Utility.PathCleaner
{
    public static class PathCleaner
    {
        /// <summary>
        /// 路径链接部分将path内路径点添加到调用方，offset为调用器属性
        /// </summary>
        /// <param name="thisPath"></param>
        /// <param name="path"></param>
        /// <param name="offset"></param>
        public static void ConnectWith<T>(this T thisPath, T path, float offset = 0.05f) where T : AlgoPath
        {
            // Nothing is joined unless IsConnect agrees, so for ElePath inputs its loop-id and
            // vertical-end rules apply here too.
            if (path == null || !thisPath.IsConnect<T>(path, offset))
            {
                return;
            }
            // A and B are this path's ends and C and D the other path's; the tests below take the
            // first pair closer than offset and reverse lists so that this path's last point meets
            // path's first point before appending.
            Vector3 A = thisPath.Points.FirstOne();
            Vector3 B = thisPath.Points.LastOne();
            Vector3 C = path.Points.FirstOne();
            Vector3 D = path.Points.LastOne();

            float distanceAofC = Vector3.Distance(A, C);
            float distanceAofD = Vector3.Distance(A, D);
            float distanceBofC = Vector3.Distance(B, C);
            float distanceBofD = Vector3.Distance(B, D);

            // Example with offset 0.05: this path (0,0,0)-(1,0,0) and path (1.02,0,0)-(2,0,0) give
            // A-C 1.02, A-D 2 and B-C 0.02, so the empty B-C branch is taken and nothing is
            // reversed.
            if (distanceAofC < offset)
            {
                thisPath.Points.Reverse();
            }
            else if (distanceAofD < offset)
            {
                thisPath.Points.Reverse();
                // Both lists are reversed here, so the path passed in is changed as well as the
                // caller.
                path.Points.Reverse();
            }
            else if (distanceBofC < offset)
            {

            }
            else if (distanceBofD < offset)
            {
                path.Points.Reverse();
            }
            // IsConnect returned true, so at least one pair was under offset and the points are
            // already in end-to-start order when appended.
            thisPath.Points.Append(path.Points, true);

            //子配电箱到分电箱连接后,不加此代码的话分电箱的入环路状态不会传递给子配电箱
            if (thisPath is ElePath&&path is ElePath)
            {
                // Connected entities are merged only when one of the two loop ids passes
                // IsLightId, and loop id and line types are copied only from path, so this path
                // keeps its own id when only its id passes.
                if ((thisPath as ElePath).InLoopId.IsLightId() || (path as ElePath).InLoopId.IsLightId())
                {
                    thisPath.ConnectedEntity.AppendNoDup(path.ConnectedEntity);
                    if ((path as ElePath).InLoopId.IsLightId())
                    {
                        (thisPath as ElePath).InLoopId = (path as ElePath).InLoopId;
                        (thisPath as ElePath).LineTypes = (path as ElePath).LineTypes;
                    }
                }
            }
        }


        /// <summary>
        /// 路径首尾存在连接点返回true
        /// </summary>
        /// <param name="toCheck"></param>
        /// <param name="path"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static bool IsConnect<T>(this T toCheck, T path, float offset = 0.05f) where T : AlgoPath
        {
            // Each path needs at least one point; the vertical checks below also read Points[1]
            // and Points[Count - 2], so they need two or more.
            Vector3 A = toCheck.Points.FirstOne();
            Vector3 B = toCheck.Points.LastOne();
            Vector3 C = path.Points.FirstOne();
            Vector3 D = path.Points.LastOne();

            float distanceAofC = Vector3.Distance(A, C);
            float distanceAofD = Vector3.Distance(A, D);
            float distanceBofC = Vector3.Distance(B, C);
            float distanceBofD = Vector3.Distance(B, D);
            float minDistance = Mathf.Min(distanceAofC, distanceAofD, distanceBofC, distanceBofD);
            // The loop-id rules apply only when both arguments are ElePath; a mix falls through to
            // the plain distance test.
            if (path is ElePath && toCheck is ElePath)
            {
                ElePath pathEle = path as ElePath;
                ElePath toCheckEle = toCheck as ElePath;
                // Pairs too far apart are rejected first. For two paths sharing a loop id that
                // passes IsLightId, the branches below then refuse a join when the end segments
                // touching at the nearest pair both run parallel to NegativeYDir. Pairs are tried
                // in the order A-C, A-D, B-C, B-D, so a tie in distance goes to the earlier
                // branch.
                if (minDistance >= offset)
                {
                    return false;
                }
                else if (toCheckEle.InLoopId == pathEle.InLoopId && toCheckEle.InLoopId.IsLightId())
                {
                    //淋浴和热水，切记热水和淋浴所有线都是由简单两点线，还没有诸如暖气的复杂管线
                    //新建环路就连接出问题。因为新建环路的线不止一条
                    if (minDistance.Equals(distanceAofC) && (toCheckEle.Points[0] - toCheckEle.Points[1]).IsDirParallel(GeometricConstant.NegativeYDir) && (pathEle.Points[0] - pathEle.Points[1]).IsDirParallel(GeometricConstant.NegativeYDir))
                    {
                        return false;//热水到热水
                    }
                    else if (minDistance.Equals(distanceAofD) && (toCheckEle.Points[0] - toCheckEle.Points[1]).IsDirParallel(GeometricConstant.NegativeYDir) && (pathEle.Points.LastOne() - pathEle.Points[pathEle.Points.Count - 2]).IsDirParallel(GeometricConstant.NegativeYDir))
                    {
                        return false;//热水到淋浴
                    }
                    else if (minDistance.Equals(distanceBofC) && (toCheckEle.Points.LastOne() - toCheckEle.Points[toCheckEle.Points.Count - 2]).IsDirParallel(GeometricConstant.NegativeYDir) && (pathEle.Points[0] - pathEle.Points[1]).IsDirParallel(GeometricConstant.NegativeYDir))
                    {
                        return false;//淋浴到热水
                    }
                    else if (minDistance.Equals(distanceBofD) && (toCheckEle.Points.LastOne() - toCheckEle.Points[toCheckEle.Points.Count - 2]).IsDirParallel(GeometricConstant.NegativeYDir) && (pathEle.Points.LastOne() - pathEle.Points[pathEle.Points.Count - 2]).IsDirParallel(GeometricConstant.NegativeYDir))
                    {
                        return false;//淋浴到淋浴
                    }
                }
               
                    // Otherwise the paths join when their loop ids match or either is 0; example:
                    // ids 3 and 0 join, but ids 3 and 4 do not, even at distance 0.
                    return minDistance < offset && (pathEle.InLoopId == toCheckEle.InLoopId ||
                                                                           (pathEle.InLoopId == 0 ||
                                                                            toCheckEle.InLoopId == 0));//易导致水管跨回路生成

                
            }
            
            // Paths that are not both ElePath join on distance alone.
            return minDistance < offset;

        }

        /// <summary>
        /// 找寻与调用方首尾存在连接点的路径，用于前期清洗路径,offset为调用方的
        /// </summary>
        /// <param name="path"></param>
        /// <param name="paths"></param>
        /// <returns></returns>
        public static T FindConnectPath<T>(this T path, List<T> paths, float offset = 0.05f) where T : AlgoPath
        {
            // Returns the first match in list order, so the caller's ordering decides which of
            // several touching paths is joined; returns null when none touch.
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i].IsConnect(path, offset))
                {
                    return paths[i];
                }
            }
            return null;
        }

        /// <summary>
        ///与PathCleaner.FindConnectPath<T>类似，但仅在恰好找到一条连接路径时返回该路径，否则返回null，用于水管
        /// </summary>
        /// <param name="path"></param>
        /// <param name="paths"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static T FindConnectPathForWaterPath<T>(this T path, List<T> paths, float offset = 0.05f) where T : AlgoPath
        {
            // Every touching candidate is collected, so a junction where two or more paths meet an
            // end yields null and merging stops there instead of choosing one branch.
            List<T> listConnectPath = new List<T>();
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i].IsConnect(path, offset))
                {
                    listConnectPath.AddNoDup(paths[i]);
                }
            }

            if (listConnectPath.Count == 1)
            {
                return listConnectPath[0];
            }
            return null;
        }

        /// <summary>
        /// 将树枝状管线合并为搞复杂度的线组，并去除重复的路径点
        /// </summary>
        /// <param name="pathToMerge"></param>
        /// <returns></returns>
        public static List<T> MergeConnectedPaths<T>(this List<T> pathToMerge, float offset) where T : ElePath
        {
            // Only the list is copied; the paths in it are the caller's objects, and ConnectWith
            // lengthens them in place.
            List<T> pathToTravesr = new List<T>(pathToMerge.ToArray());
            List<T> path2Res = new List<T>();
            for (int i = 0; i < pathToTravesr.Count; i++)
            {
                T eachPath = pathToTravesr[i];
                // eachPath is removed before the search because its own ends lie at distance 0
                // from themselves, so it could otherwise find itself. With the i-- the loop always
                // reads index 0 and runs until the working list is empty.
                pathToTravesr.Remove(eachPath);
                i--;
                T toConnect = eachPath.FindConnectPath(pathToTravesr, offset);
                // Joining repeats until no remaining path touches eachPath's current ends, turning
                // a chain into one path; each joined path leaves the working list and never
                // appears in the result on its own.
                while (toConnect != null)
                {
                    eachPath.ConnectWith(toConnect, offset);
                    pathToTravesr.Remove(toConnect);
                    toConnect = eachPath.FindConnectPath(pathToTravesr, offset);
                }
                path2Res.Add(eachPath);
            }
            //精简点
            for (int i = 0; i < path2Res.Count; i++)
            {
                for (int j = 0; j < path2Res[i].Points.Count - 1; j++)
                {
                    // Of two consecutive points closer than 0.01 the earlier is removed, and j
                    // steps back to test the kept point against its new neighbour; example:
                    // (0,0,0),(0,0,0.005),(1,0,0) becomes (0,0,0.005),(1,0,0), so a first point
                    // can shift slightly.
                    if (Vector3.Distance(path2Res[i].Points[j], path2Res[i].Points[j + 1]) < 0.01f)
                    {
                        path2Res[i].Points.RemoveAt(j);
                        j--;
                    }
                }
            }
            // In-line and short-segment middle points are removed only after all joins, so points
            // at former joints are cleaned too.
            path2Res.RemoveStrightPoints();
            return path2Res;
        }

        /// <summary>
        /// 水路信息合并，合并后将路径打断为最小线段
        /// </summary>
        /// <param name="pathToMerge"></param>
        /// <param name="offset"></param>
        /// <param name="isHot"></param>
        /// <returns></returns>
        public static List<WaterPath> MeergeConnectedPaths(this List<WaterPath> pathToMerge, float offset, bool isHot)
        {
            // Same greedy pass as MergeConnectedPaths, but a partner is taken only when it is the
            // single touching path, so merged runs end at branch points.
            List<WaterPath> pathToTravesr = new List<WaterPath>(pathToMerge.ToArray());
            List<WaterPath> path2Res = new List<WaterPath>();
            //计算端点间距离
            for (int i = 0; i < pathToTravesr.Count; i++)
            {
                WaterPath eachPath = pathToTravesr[i];
                pathToTravesr.Remove(eachPath);//将当前扫描管线移除至res
                i--;
                //寻找目标管线
                WaterPath toConnect = eachPath.FindConnectPathForWaterPath(pathToTravesr, offset);
                //将目标管线合并到当前管线，将目标管线移除出元数据列表
                while (toConnect != null)
                {
                    eachPath.ConnectWith(toConnect, offset);
                    pathToTravesr.Remove(toConnect);
                    toConnect = eachPath.FindConnectPathForWaterPath(pathToTravesr, offset);
                }
                path2Res.Add(eachPath);
            }
            //精简点
            for (int i = 0; i < path2Res.Count; i++)
            {
                for (int j = 0; j < path2Res[i].Points.Count - 1; j++)
                {
                    if (Vector3.Distance(path2Res[i].Points[j], path2Res[i].Points[j + 1]) < 0.01f)
                    {
                        path2Res[i].Points.RemoveAt(j);
                        j--;
                    }
                }
            }
            //新增功能，一根水管分析簇出现，一个端点连接三个路径点，致命一根水管一个对应一个配件记录，会有iindex冲突错误
            path2Res.RemoveStrightPoints();
            // The result is the list BreakToMinSegs builds from the merged and cleaned paths, not
            // path2Res itself.
            return path2Res.BreakToMinSegs();
        }

        /// <summary>
        /// 去除冗余路径点
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static void RemoveStrightPoints<T>(this List<T> res) where T : AlgoPath
        {
            for (int i = 0; i < res.Count; i++)
            {
                for (int j = 1; j < res[i].Points.Count - 1; j++)
                {
                    // A middle point is dropped when its two segments run the same way or either is
                    // shorter than 0.03; end points are never removed.
                    if ((res[i].Points[j - 1] - res[i].Points[j]).IsDirSame(res[i].Points[j] - res[i].Points[j + 1])
                        || (res[i].Points[j - 1] - res[i].Points[j]).magnitude < 0.03f
                        || (res[i].Points[j] - res[i].Points[j + 1]).magnitude < 0.03f)
                    {
                        res[i].Points.RemoveAt(j);
                        // j steps back after a removal so the point that moved into position j is
                        // tested with its new predecessor; example: (0,0,0),(1,0,0),(2,0,0) loses
                        // (1,0,0) when IsDirSame holds for (-1,0,0) and (-1,0,0).
                        j--;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same removal rule as the list overload to a single path, stepping i back
        /// after each removal.
        /// </summary>
        public static void RemoveStrightPoints<T>(this T toClean) where T : AlgoPath
        {
            for (int i = 1; i < toClean.Points.Count - 1; i++)
            {
                if ((toClean.Points[i - 1] - toClean.Points[i]).IsDirSame(toClean.Points[i] - toClean.Points[i + 1])
                    || (toClean.Points[i - 1] - toClean.Points[i]).magnitude < 0.03f
                    || (toClean.Points[i] - toClean.Points[i + 1]).magnitude < 0.03f)
                {
                    toClean.Points.RemoveAt(i);
                    i--;
                }
            }
        }

        public static List<T> RemoveOverPaths<T>(this List<T> toClean, float offset = 0.01f) where T : AlgoPath
        {
            // Each path is compared only with later ones, and only the later one can be removed,
            // so when an earlier path lies on a later one both are kept. Example: i
            // (0,0,0)-(2,0,0) and j (0.5,0,0)-(1,0,0) drops j, but in the reverse order neither is
            // removed.
            for (int i = 0; i < toClean.Count; i++)
            {
                for (int j = i + 1; j < toClean.Count; j++)//判断里是否有i与toclean重叠的
                {
                    AlgoPath A = toClean[j];
                    AlgoPath B = toClean[i];

                    //两点线对两点线
                    if (IsaOverb(A, B, offset) && A.Points.GetCenter().IsYSame(B.Points.GetCenter(), offset))
                    {
                        // Stepping j back keeps the next path from being skipped; the list passed
                        // in is changed and then returned.
                        toClean.RemoveAt(j);
                        j--;
                    }
                }
            }
            return toClean;
        }

        private static bool IsaOverb<T>(T a, T b, float offset = 0.01f) where T : AlgoPath
        {
            // Returns true when every point of a lies on b within offset; a path with no points
            // counts as lying on any b.
            foreach (Vector3 eachPointOnA in a.Points)
            {
                if (!b.IsPointOn(eachPointOnA, offset))
                {
                    return false;
                }
            }
            return true;
        }

        public static List<T> CleanForVertPoint<T>(this List<T> toClean) where T : AlgoPath
        {
            // Each path is changed in place, and the same list is returned.
            foreach (T eachPath in toClean)
            {
                eachPath.CleanForVertPoint();
            }
            return toClean;
        }

        public static T CleanForVertPoint<T>(this T toClean) where T : AlgoPath
        {
            // Null or empty point lists come back untouched.
            if (toClean.Points.IsEmptyOrNull())
            {
                return toClean;
            }
            // Straight and short-segment points are removed first, so the triples below see the
            // path without them.
            toClean.RemoveStrightPoints();
            // The loop needs three points, so a path left with two or fewer is returned as is.
            // Each rewritten middle point becomes p1 of the next triple, so the rewrites depend on
            // their order.
            for (int i = 0; i < toClean.Points.Count - 2; i++)
            {
                Vector3 p1 = toClean.Points[i];
                Vector3 p2 = toClean.Points[i + 1];
                Vector3 p3 = toClean.Points[i + 2];

                // Runs of three points at one height, and a point up or down between two at one
                // height (a drop to a box and back), are left unchanged.
                if (p1.IsYSame(p3))
                {
                    continue;//每次都会做这种判断太影响性能，由数据库提交本身就有的垂直边不予继续处理
                }
                Vector3 helper1 = p1;
                Vector3 helper2 = p3;
                // helper1 ends up as the end whose height differs from p2's, and helper2 as the
                // other end; example: p1 (0,0,0), p2 (1,0,1), p3 (2,3,2) share p1 and p2's height,
                // so p2 becomes p3.CloneXZ(0).
                if (helper1.IsYSame(p2))
                {
                    helper1 = p3;
                    helper2 = p1;
                }
                p2 = helper1.CloneXZ(helper2.y);
                toClean.Points[i + 1] = p2;
            }
            return toClean;
        }

    }
}
