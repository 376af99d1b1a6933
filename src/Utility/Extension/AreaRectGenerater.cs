/*
 * Splits a rectilinear Area, whose edges run along x or z in the xz plane, into axis-aligned
 * AreaRect pieces. GetCanCutPoints chooses the polygon vertices that pass a nudged
 * point-in-polygon test. Break builds a graph of which points link to which, then extends chords
 * from those vertices to the nearest facing edge, using UpdatePointConnect to splice each chord
 * and its crossings into the graph. It then peels off corners that have exactly two links to emit
 * rectangles. The rectangle-to-rectangle connections and edges are rebuilt last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;

namespace WiringAlgo_2_0.Utility.Extension
{
    public static class AreaRectGenerater
    {
        /// <summary>
        /// The rectangles come back with their connections and edges already filled in, so callers
        /// need no further setup.
        /// </summary>
        public static List<AreaRect> BreakAreaIntoRects(this Area toBreak)
        {
            //先找可以切的点。返回的列表长度不应该超出构成多边形的点数
            List<Vector3> cutPoints = GetCanCutPoints(toBreak);
            //把area从可以切的点切开
            var allRects = toBreak.Break(cutPoints);
            UpdateVertalAndHorizontalReachable(allRects);
            return allRects;
        }

        /// <summary>
        /// Works on a point adjacency graph (pointConnectMap) and a list of two-point boundary
        /// segments (outEdges), which UpdatePointConnect mutates in place; the rectangles are read
        /// off the graph once every cut point has been processed.
        /// </summary>
        static List<AreaRect> Break(this Area toBreak, List<Vector3> cutPoints)
        {
            //字典，每一个点能直接连接到的点
            Dictionary<Vector3, List<Vector3>> pointConnectMap = new Dictionary<Vector3, List<Vector3>>();
            //一个多边形中的所有有效的边缘，比如本的多边形如果是方形的，这个就是有四个有效的边缘
            List<List<Vector3>> outEdges = new List<List<Vector3>>();
            // Cloning keeps the dedup and later work from touching the Area's own point list.
            List<Vector3> toBreakPoints = toBreak.Points.DeepClone();
            //如果不移除重复的，这些特殊的点会合并
            toBreakPoints = toBreakPoints.RemoveAllDup();
            for (int i = 0; i < toBreakPoints.Count; i++)
            {
                //对多边形的每相邻的两点
                Vector3 thisP = toBreakPoints[i];
                // Each point is linked to the next one both ways, so every boundary segment is an
                // undirected link in the map.
                Vector3 nextP = toBreakPoints.NextOf(i);
                //向字典中添加映射
                pointConnectMap.AddOrNew(thisP, nextP, false);
                pointConnectMap.AddOrNew(nextP, thisP, false);
                //记录边缘,边缘必然和x轴平行或和z轴平行
                outEdges.Add(new List<Vector3>() { toBreakPoints[i], toBreakPoints.NextOf(i) });
            }

            // xParallelEdge holds segments running along z, and zParallelEdge holds those running
            // along x; a chord shot along x lands on the former, and one shot along z lands on the
            // latter. The 3f is the tolerance passed to IsDirParallel.
            List<List<Vector3>> xParallelEdge = outEdges.FindBy(o => (o[0] - o[1]).IsDirParallel(GeometricConstant.PositiveZDir, 3f));
            List<List<Vector3>> zParallelEdge = outEdges.FindBy(o => (o[0] - o[1]).IsDirParallel(GeometricConstant.PositiveXDir, 3f));

            foreach (var thisP in cutPoints)
            {
                //记录这个点归属于x轴平行或者z周平行的方向
                bool thisIsInXparallel = false;
                bool thisIsInZparallel = false;
                bool thisIsInXBetter = false;
                bool thisIsInZBetter = false;
                // These candidate target edges are computed once per cut point, before that
                // point's own splits, from the lists refreshed at the end of the previous point.
                List<List<Vector3>> goodxEdge = xParallelEdge.FindBy(o => IsGoodEdgeForPoint(o[0], o[1], thisP));
                List<List<Vector3>> goodzEdge = zParallelEdge.FindBy(o => IsGoodEdgeForPoint(o[0], o[1], thisP));
                // For each boundary segment touching the point, farest is its other endpoint, and
                // the flags record which way that segment leaves the point. Later segments
                // overwrite earlier ones. Example: at (2,0,2) with segments to (2,0,4) and
                // (4,0,2), the z segment goes +z and sets ZBetter, and the x segment goes +x and
                // sets Zparallel, so chords go toward -x and -z, extending both segments past the
                // vertex.
                foreach (var e in outEdges.FindBy(o => o.Contains(thisP)))
                {
                    var farest = e.FindFarestPoint(thisP, (a, b) => a.XZDistance(b));
                    if (Geometric.IsDirParallel(e[0] - e[1], GeometricConstant.PositiveZDir, 3f))
                    {
                        if (Geometric.IsDirSame(farest - thisP, GeometricConstant.PositiveZDir, 3f))
                        {
                            thisIsInZBetter = true;
                            thisIsInXBetter = false;
                        }
                        else
                        {
                            thisIsInZBetter = false;
                            thisIsInXBetter = true;
                        }
                    }
                    else
                    {
                        if (Geometric.IsDirSame(farest - thisP, GeometricConstant.PositiveXDir, 3f))
                        {
                            thisIsInXparallel = false;
                            thisIsInZparallel = true;
                        }
                        else
                        {
                            thisIsInXparallel = true;
                            thisIsInZparallel = false;
                        }
                    }
                }

                //这一步代表有一个垂直线会和本的多边形的边缘重合，应该从这个边缘开始割
                if (thisIsInXparallel)
                {
                    //注意，下面的edge本身可能会变化，所以直接操作判断是不安全的
                    //最好的做法就是以这个变化前的为迭代对象，并且分别拷贝出来针对这个对象的处理
                    //否则就需要操作完一个点，然后去更新xParallelEdge，和zParallelEdge，否则在处理下一个点的时候就有可能
                    //出现和这个点无关的边，从而产生不是什么多边形的多边形
                    GetJustBiggerEdge(goodxEdge, thisP, out List<Vector3> justBiggerEdge, v => v.x);
                    // A null edge means no candidate lies in that direction, and no chord is made.
                    if (justBiggerEdge != null)
                    {
                        UpdatePointConnect(ref pointConnectMap, ref outEdges, justBiggerEdge, thisP);
                    }

                }
                if (thisIsInZparallel)
                {
                    // Zparallel means the point's x segment leaves toward +x, so the chord goes
                    // toward smaller x, to the nearest z-running edge below the point's x.
                    GetJustSmallerEdge(goodxEdge, thisP, out var justSmallerEdge, v => v.x);
                    if (justSmallerEdge != null)
                    {
                        UpdatePointConnect(ref pointConnectMap, ref outEdges, justSmallerEdge, thisP);
                    }
                }

                if (thisIsInXBetter)
                {
                    // XBetter means the z segment leaves toward -z, so the chord goes toward
                    // larger z, to the nearest x-running edge.
                    GetJustBiggerEdge(goodzEdge, thisP, out var justBiggerEdge, v => v.z);
                    if (justBiggerEdge != null)
                    {
                        UpdatePointConnect(ref pointConnectMap, ref outEdges, justBiggerEdge, thisP);
                    }
                }
                if (thisIsInZBetter)
                {
                    // ZBetter is the mirror case: the chord goes toward smaller z.
                    GetJustSmallerEdge(goodzEdge, thisP, out var justSmallerEdge, v => v.z);
                    if (justSmallerEdge != null)
                    {
                        UpdatePointConnect(ref pointConnectMap, ref outEdges, justSmallerEdge, thisP);
                    }
                }
                //更新边集合
                xParallelEdge = outEdges.FindBy(o => (o[0] - o[1]).IsDirParallel(GeometricConstant.PositiveZDir, 3f));
                // Refreshing here lets the next cut point see the split halves and the new chords
                // as candidate targets.
                zParallelEdge = outEdges.FindBy(o => (o[0] - o[1]).IsDirParallel(GeometricConstant.PositiveXDir, 3f));


            }

            Console.WriteLine();

            List<AreaRect> outRects = new List<AreaRect>();

            //找到一个可以构成矩形的点
            var goodPoint = GetGoodPoint(pointConnectMap);
            //找不到时为default,但default也是原点这个真实的角点，所以按它在字典里是否还有两个连接来判断
            while (pointConnectMap.ContainsKey(goodPoint) && pointConnectMap[goodPoint].Count == 2)
            {
                // Collects the corner, its two neighbours, and whatever else the neighbours share,
                // without duplicates.
                List<Vector3> pointsInAreaRect = new List<Vector3>();

                pointsInAreaRect.Add(goodPoint);
                var twoSurroundPoints = pointConnectMap[goodPoint];
                pointsInAreaRect.AppendNoDup(twoSurroundPoints);

                var surroundOne = pointConnectMap[twoSurroundPoints[0]];
                var surroundTwo = pointConnectMap[twoSurroundPoints[1]];
                // The two neighbours' shared links contain goodPoint itself and, when a rectangle
                // closes here, the opposite corner. So a count of 4 means one full rectangle.
                var deepIntersection = surroundOne.GetListIntersection(surroundTwo);

                pointsInAreaRect.AppendNoDup(deepIntersection);

                //这一步的概念是，把矩形的点加到一个队列里，然后才能加回去。队列的点是两两相邻的
                if (pointsInAreaRect.Count == 4)
                {
                    // Orders the corners around the rectangle by alternating same-x and same-z
                    // steps. Example: goodPoint (0,0,0) with (0,0,2), (3,0,0) and (3,0,2) gives
                    // (0,0,0), (0,0,2), (3,0,2), (3,0,0).
                    List<Vector3> InSeqPoints = new List<Vector3>(3) { goodPoint };

                    pointsInAreaRect.Remove(InSeqPoints.LastOne());
                    Vector3 tmp = pointsInAreaRect.FindBy(a => a.IsXSame(InSeqPoints.LastOne(), 0.01f))[0];
                    InSeqPoints.Add(tmp);
                    pointsInAreaRect.Remove(tmp);
                    tmp = pointsInAreaRect.FindBy(a => a.IsZSame(InSeqPoints.LastOne(), 0.01f))[0];
                    InSeqPoints.Add(tmp);
                    pointsInAreaRect.Remove(tmp);
                    tmp = pointsInAreaRect.FindBy(a => a.IsXSame(InSeqPoints.LastOne(), 0.01f))[0];
                    InSeqPoints.Add(tmp);
                    pointsInAreaRect.Remove(tmp);
                    AreaRect areaRect = new AreaRect();
                    areaRect.InArea = toBreak;
                    areaRect.Points = InSeqPoints;
                    outRects.Add(areaRect);
                }

                // The corner is dropped even when no rectangle was formed. Its neighbours lose one
                // link each, which can leave them with exactly two and make them the next corners.
                pointConnectMap.Remove(goodPoint);

                foreach (var pThis in twoSurroundPoints)
                {
                    pointConnectMap[pThis].Remove(goodPoint);
                }

                goodPoint = GetGoodPoint(pointConnectMap);
            }

            return outRects;
        }

        /// <summary>
        /// Draws the chord from thisP to its foot on toBreakOutEdge. It splits that boundary
        /// segment, splits every existing link the chord crosses, and then chains thisP, the
        /// crossings and the foot together in order along the chord.
        /// </summary>
        static void UpdatePointConnect(ref Dictionary<Vector3, List<Vector3>> pointConnectMap, ref List<List<Vector3>> outEdges, List<Vector3> toBreakOutEdge, Vector3 thisP)
        {
            // cross is the foot of the perpendicular from thisP on the target edge's line, so the
            // chord is axis-aligned.
            var cross = Geometric.GetHoverPointOfLine(toBreakOutEdge[0], toBreakOutEdge[1], thisP, 999f);

            for (int i = 0; i < outEdges.Count; i++)
            {
                var p = outEdges[i];
                // The match is by reference or by equal values, and only the first matching
                // segment is replaced by its two halves.
                if (p == toBreakOutEdge || p.IsListValueSame(toBreakOutEdge))
                {
                    outEdges.Remove(p);
                    outEdges.Add(new List<Vector3>() { p[0], cross });
                    outEdges.Add(new List<Vector3>() { cross, p[1] });
                    break;
                }
            }


            //加入点，并把原来连接的断开
            pointConnectMap.InsertBetween(toBreakOutEdge, cross);

            // Keys are list instances, so the same link seen from each of its ends is stored
            // twice, under two different lists, with the same crossing point.
            Dictionary<List<Vector3>, Vector3> needCut = new Dictionary<List<Vector3>, Vector3>();
            List<List<Vector3>> cutList = new List<List<Vector3>>();
            foreach (var pair in pointConnectMap)
            {
                foreach (var neighbour in pair.Value)
                {
                    var corssPoint = Geometric.GetCorssPointOfSegment(neighbour, pair.Key, thisP, cross);
                    List<Vector3> needCutSegment = new List<Vector3>() { neighbour, pair.Key };
                    if (Geometric.Meet(neighbour, pair.Key, thisP, cross))
                    {
                        cutList.Add(needCutSegment);
                        needCut.Add(needCutSegment, corssPoint);
                    }
                }
            }
            foreach (var segment in cutList)
            {
                pointConnectMap.InsertBetween(segment, needCut[segment]);
            }

            var cutPairList = needCut.ToList();
            // Sorts crossings by distance from thisP. The int cast of the difference times 1000
            // makes distances closer than 0.001 compare as equal.
            cutPairList.Sort((a, b) => (int)((a.Value.XZDistance(thisP) - b.Value.XZDistance(thisP)) * 1000f));
            List<Vector3> needConnectPoints = cutPairList.GetValueFrom(a => a.Value, true, false);

            // Example: thisP (2,0,2), cross (5,0,2) and one earlier vertical chord at x=3 give the
            // chain (2,0,2)-(3,0,2)-(5,0,2), linked both ways.
            needConnectPoints.Add(cross);
            needConnectPoints.Insert(0, thisP);
            for (var i = 0; i < needConnectPoints.Count - 1; i++)
            {
                Vector3 thisPAgain = needConnectPoints[i];
                Vector3 nextP = needConnectPoints.NextOf(i);
                pointConnectMap.DoubleAddOrNew(thisPAgain, nextP, false);
            }

            // A crossing that falls on an end of the chord would link a point to itself, so links
            // within 0.1 of their own key are dropped.
            foreach (var thisPair in pointConnectMap)
            {
                thisPair.Value.RemoveBy(a => a.IsClose(thisPair.Key, 0.1f));
            }
        }
        /// <summary>
        /// 得到可以用来分割矩形的好的点,好用的的点就是，这个点会连接两个点，分割后构成一个完整的矩形
        /// </summary>
        /// <param name="pointConnectMap"></param>
        /// <returns></returns>
        static Vector3 GetGoodPoint(Dictionary<Vector3, List<Vector3>> pointConnectMap)
        {
            // Takes the first key, in dictionary order, that has exactly two links. When none
            // exists, the caller's loop ends because the default origin then fails its two-link
            // check.
            List<Vector3> goodPoints = pointConnectMap.Keys.FindBy(a => pointConnectMap[a].Count == 2);
            if (goodPoints.IsEmptyOrNull())
            {
                return default(Vector3);
            }
            return goodPoints[0];
        }
        /// <summary>
        /// 根据给定世界中的点p，把edge中最近的两个其xz坐标围绕p的边缘找出来
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="p"></param>
        /// <param name="edgeA"></param>
        /// <param name="getAnxi">此委托用于区分我们应该按世界坐标的xz分量选择边缘，由于边缘一定和x轴平行，或者和z轴平行。如果边缘和X轴平行，那么按照x坐标的大小就一定能定义前后关系了，如果边缘和z轴平行，那么按z坐标的大小一定能定义边缘的前后关系了</param>
        static void GetJustBiggerEdge(List<List<Vector3>> edges, Vector3 p, out List<Vector3> edgeA, Delegates.GetValueFromType<Vector3, float> getAnxi)
        {
            // Keys each edge by the chosen axis value of its first point, sorts ascending, and
            // returns the nearest edge whose key is above p. Example: keys 1, 4 and 7 with p=5
            // pick 7; with p=0 they pick 1; with p=8 the result is null.
            edgeA = null;
            Dictionary<float, List<Vector3>> edgeSideMiddleAxyz = new Dictionary<float, List<Vector3>>();
            foreach (var e in edges)
            {
                // Dictionary.Add throws if two edges share the same key value.
                edgeSideMiddleAxyz.Add(getAnxi(e[0]), e);
            }
            float pAxyz = getAnxi(p);
            //排序
            List<KeyValuePair<float, List<Vector3>>> sortedEdge = edgeSideMiddleAxyz.ToList();
            sortedEdge.Sort((a, b) => (int)((a.Key - b.Key) * 1000));

            if (sortedEdge.Count > 1)
            {
                float firstE = sortedEdge.FirstOne().Key;
                float lastE = sortedEdge.LastOne().Key;
                //如果这个点的x坐标夹在两个边的中间的话
                if ((pAxyz < firstE && pAxyz > lastE) || (pAxyz > firstE && pAxyz < lastE))
                {
                    for (int i = 0; i < sortedEdge.Count - 1; i++)
                    {
                        var nearOne = sortedEdge[i];
                        var nearTwo = sortedEdge.NextOf(i);
                        //判断这个xz坐标位置p夹在了两个边的中间
                        if ((nearOne.Key > pAxyz && pAxyz > nearTwo.Key) || (nearOne.Key < pAxyz && pAxyz < nearTwo.Key))
                        {
                            if (nearOne.Key > pAxyz)
                            {
                                edgeA = nearOne.Value;
                            }
                            else
                            {
                                edgeA = nearTwo.Value;
                            }
                            break;
                        }
                    }
                }
                //说明点在所有边的分量的较小一侧
                else if (firstE > lastE && lastE > pAxyz)
                {
                    //此时需要设置的边就是离绝对较小值最近的边
                    edgeA = edgeSideMiddleAxyz[lastE];
                }
                else if (firstE < lastE && firstE > pAxyz)
                {
                    edgeA = edgeSideMiddleAxyz[firstE];
                }
            }
            else if (sortedEdge.Count == 1)
            {
                // With one edge, it is chosen only when its key is strictly greater than p. An
                // equal key gives null.
                if (sortedEdge[0].Key > pAxyz)
                {
                    edgeA = sortedEdge[0].Value;
                }
            }
        }

        /// <summary>
        /// Mirror of GetJustBiggerEdge: returns the nearest edge whose key is below p. Example:
        /// keys 1, 4 and 7 with p=5 pick 4; with p=8 they pick 7; with p=0 the result is null.
        /// </summary>
        static void GetJustSmallerEdge(List<List<Vector3>> edges, Vector3 p, out List<Vector3> edgeA, Delegates.GetValueFromType<Vector3, float> getAnxi)
        {
            edgeA = null;
            Dictionary<float, List<Vector3>> edgeSideMiddleAxyz = new Dictionary<float, List<Vector3>>();
            foreach (var e in edges)
            {
                edgeSideMiddleAxyz.Add(getAnxi(e[0]), e);
            }
            float pAxyz = getAnxi(p);
            //排序
            List<KeyValuePair<float, List<Vector3>>> sortedEdge = edgeSideMiddleAxyz.ToList();
            sortedEdge.Sort((a, b) => (int)((a.Key - b.Key) * 1000));


            if (sortedEdge.Count > 1)
            {
                float firstE = sortedEdge.FirstOne().Key;
                float lastE = sortedEdge.LastOne().Key;
                //如果这个点的x坐标夹在两个边的中间的话
                if ((pAxyz < firstE && pAxyz > lastE) || (pAxyz > firstE && pAxyz < lastE))
                {
                    for (int i = 0; i < sortedEdge.Count - 1; i++)
                    {
                        //相邻范围的两个边缘，
                        var nearOne = sortedEdge[i];
                        var nearTwo = sortedEdge.NextOf(i);
                        //判断这个坐标位置p夹在了两个边的中间
                        if ((nearOne.Key > pAxyz && pAxyz > nearTwo.Key) || (nearOne.Key < pAxyz && pAxyz < nearTwo.Key))
                        {
                            if (nearOne.Key < pAxyz)
                            {
                                edgeA = nearOne.Value;
                            }
                            else
                            {
                                edgeA = nearTwo.Value;
                            }
                            break;
                        }
                    }
                }
                else if (firstE < lastE && lastE < pAxyz)
                {
                    edgeA = edgeSideMiddleAxyz[lastE];
                }
                else if (firstE > lastE && firstE < pAxyz)
                {
                    edgeA = edgeSideMiddleAxyz[firstE];
                }
            }
            else if (sortedEdge.Count == 1)
            {
                if (sortedEdge[0].Key < pAxyz)
                {
                    edgeA = sortedEdge[0].Value;
                }
            }
        }

        /// <summary>
        /// An edge qualifies only when the perpendicular from checkP lands strictly inside it. The
        /// point must not be an endpoint, the foot must be found, and the foot must not be an
        /// endpoint, so every chord ends by splitting a segment.
        /// </summary>
        static bool IsGoodEdgeForPoint(Vector3 a, Vector3 b, Vector3 checkP)
        {
            //是边缘的两个点
            if (checkP.IsClose(a, 0.005f) || checkP.IsClose(b, 0.005f))
            {
                return false;
            }

            //检查这个垂直线是否会和这条边重合,如果和一条点重合，那么就要断开成两个边
            Vector3 hover = Geometric.GetHoverPoint(a, b, checkP, 999f);

            //假如求不出来垂直线，那么说明不是一个好的边 (a foot at the origin is a real foot)
            if (hover.Equals(default(Vector3)) && !Geometric.IsHover(a, b, checkP))
            {
                return false;
            }

            //垂直线与边的交点是边的两个点
            if (hover.IsClose(a, 0.005f) || hover.IsClose(b, 0.005f))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps each vertex that, once removed from the polygon, still has a point nudged by +0.01
        /// in x and z inside the remaining shape. Example: for the L shape
        /// (0,0),(4,0),(4,2),(2,2),(2,4),(0,4) in xz, dropping (2,2) leaves (2.01,2.01) under the
        /// diagonal x+z=6, so it is kept; dropping (4,0) leaves (4.01,0.01) outside, so it is not.
        /// </summary>
        static List<Vector3> GetCanCutPoints(Area area)
        {
            List<Vector3> canCutPoints = new List<Vector3>();
            List<Vector3> areaPoints = area.Points.DeepClone();
            foreach (var thisP in areaPoints)
            {
                //去掉这个点后，如果它稍微偏移后仍在剩下的多边形内，这个点就可以用来切
                List<Vector3> otherPoints = areaPoints.DeepClone();
                // List.Remove drops only the first equal vertex.
                otherPoints.Remove(thisP);
                if (Geometric.IsPointInArea(otherPoints.ToArray(), thisP + new Vector3(0.01f, 0f, 0.01f)))
                {
                    canCutPoints.Add(thisP);
                }
            }
            return canCutPoints;
        }

        /// <summary>
        /// Three passes over the rectangles: rebuild each one's ConnectedRects from IsConnectTo,
        /// then gather edges against each connected rectangle, then run InitEdges on all of them.
        /// The same list is returned.
        /// </summary>
        static List<AreaRect> UpdateAreaRectConnectAndEdge(this List<AreaRect> allRects)
        {
            for (int i = 0; i < allRects.Count; i++)
            {
                allRects[i].ConnectedRects = new List<AreaRect>();
                for (int j = 0; j < allRects.Count; j++)
                {
                    if (j != i)
                    {
                        //注意两个矩形可以有相同的边
                        bool isConnect = allRects[i].IsConnectTo(allRects[j]);
                        // The reference check also skips the same rectangle object appearing at a
                        // second index.
                        if (isConnect && allRects[j] != allRects[i])
                        {
                            allRects[i].ConnectedRects.AddNoDup(allRects[j]);
                        }
                    }
                }
            }

            for (int i = 0; i < allRects.Count; i++)
            {
                AreaRect thisRect = allRects[i];
                // Edges is initialised through SaveInit only when it is null or empty.
                if (thisRect.Edges.IsEmptyOrNull())
                {
                    thisRect.Edges.SaveInit();
                }
                for (int j = 0; j < thisRect.ConnectedRects.Count; j++)
                {
                    thisRect.GetConnectRecEdge(thisRect.ConnectedRects[j]);
                }
            }

            for (int i = 0; i < allRects.Count; i++)
            {
                // InitEdges runs only after every rectangle has gathered its shared edges in the
                // pass above.
                allRects[i].InitEdges();
            }


            return allRects;
        }

        /// <summary>
        /// Runs the connect-and-edge update allRects.Count + 1 times. ConnectedRects is rebuilt
        /// from scratch on every pass.
        /// </summary>
        static void UpdateVertalAndHorizontalReachable(List<AreaRect> allRects)
        {
            UpdateAreaRectConnectAndEdge(allRects);
            for (int i = 0; i < allRects.Count; i++)
            {
                UpdateAreaRectConnectAndEdge(allRects);
            }
        }
    }
}
