/*
 * Graph routines over adjacency dictionaries and Edge lists: shortest point-to-point paths, hop
 * counts, connected components and loop detection. For a path, both points must first lie in one
 * connected group. Floyd then runs over a distance matrix built from the dictionary keys. When
 * Floyd records an intermediate point, the pair is split there and each half is solved
 * recursively; otherwise a greedy search follows the fewest-hop neighbours and keeps the branch
 * with the smallest GetLength. The Edge-based methods first turn edges into point lists, endpoint
 * counts or an adjacency dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility.Extension;
using UnityEngine;

namespace WiringAlgo_2_0.Utility {
    public static class DFSHelper {
        #region [Practical Method]
        /// <summary>
        /// 根据输入的点列表，对应的根据长度方法和距离计算方法，求给定两点的最短路径。
        /// </summary>
        /// <typeparam name="T">每个点的类型</typeparam>
        /// <param name="connector">给定的连通图</param>
        /// <param name="fromP">第一个给定点</param>
        /// <param name="toP">第二个点</param>
        /// <param name="cantFindExc">发生错误是否抛出异常</param>
        /// <returns>返回点列表，能够返回给定两点的最短路径组成的点列表</returns>
        public static List<T> GetShortPathFromTo<T>(Dictionary<T, List<T>> connector, T fromP, T toP, Delegates.GetLength<T> GetLength, Delegates.GetDistanceBetween<T, T> GetDistanceBetween, bool cantFindExc = true) {
            // CanFind compares connected groups from the GetConnectGroup extension. Points in
            // different groups stop here, either with a FatalError or an empty list, depending on
            // cantFindExc.
            if (CanFind(connector, fromP, toP) == false) {
                if (cantFindExc) {
                    throw new FatalError("Cant find path from " + fromP.ToString() + " - " + toP.ToString());
                }
                else {
                    // return empty when cant find
                    return new List<T>();
                }
            }
            else {
                List<T> allPoints;
                // Each call, including each recursive call below, rebuilds the matrix and reruns
                // Floyd over every key of connector, not only the group that holds the two points.
                int[,] midPoints = ShortPathPointFinder(connector, GetDistanceBetween, out allPoints);
                int fromIndex = allPoints.IndexOf(fromP);
                int toIndex = allPoints.IndexOf(toP);

                // No intermediate point was recorded for this pair, so the path is found by the
                // greedy search instead.
                if (midPoints[fromIndex, toIndex].Equals(FixedConstant.Illegal)) {
                    return GetShortPathFromToByDFS(connector, fromP, toP, new List<T>(), GetLength, true);
                }
                else {
                    int middle = midPoints[fromIndex, toIndex];

                    // Otherwise the pair is split at the recorded intermediate point, and each
                    // half is solved by a recursive call that throws on failure.
                    List<T> PathA = GetShortPathFromTo(connector, fromP, allPoints[middle], GetLength, GetDistanceBetween, true);
                    List<T> PathB = GetShortPathFromTo(connector, allPoints[middle], toP, GetLength, GetDistanceBetween, true);
                    PathA.Append(PathB, false);
                    return PathA;
                }
            }
        }
        /// <summary>
        /// 根据输入的点列表，对应的根据长度方法求给定两点的最短路径。
        /// </summary>
        /// <typeparam name="T">每个点的类型</typeparam>
        /// <param name="connector">给定的连通图</param>
        /// <param name="fromP">第一个给定点</param>
        /// <param name="toP">第二个点</param>
        /// <param name="GetLength">根据点列表查找长度方法</param>
        /// <param name="cantFindExc">发生错误是否抛出异常</param>
        /// <returns>返回点列表，能够返回给定两点的最短路径组成的点列表</returns>
        private static List<T> GetShortPathFromToByDFS<T>(Dictionary<T, List<T>> connector, T fromP, T toP, List<T> visited, 
            Delegates.GetLength<T> GetLength, bool cantFindExc = true) {
            // Both endpoints must be keys of connector; this check throws whatever cantFindExc
            // says.
            if (!connector.ContainsKey(fromP) || !connector.ContainsKey(toP)) {
                throw new FatalError("PointNotInSameGroup");
            }
            else if (!CanFind(connector, fromP, toP)) {
                if (cantFindExc) {
                    throw new FatalError("Cant find path from " + fromP.ToString() + " - " + toP.ToString());
                }
                else {
                    return new List<T>();
                }
            }
            else {
                // Only the outermost call starts with an empty list, and it seeds the path with
                // fromP. Recursive calls pass a list that already ends at the current point.
                if (visited.IsEmptyOrNull()) {
                    visited = visited.SaveInit();
                    visited.Add(fromP);
                }

                // A direct edge to toP ends the search: toP is added to the list passed in, and
                // that same list is returned.
                if (connector[fromP].Contains(toP)) {
                    visited.Add(toP);
                    return visited;
                }
                else {

                    // 9999 is the starting bound. A branch whose GetLength is not below it is
                    // never chosen.
                    float minPathLength = 9999f;
                    List<T> result = null;
                    List<T> connectedPointsOfFrom = connector[fromP];

                    List<int> layerCount = new List<int>();

                    int minCount = 999;

                    // Hop counts from every neighbour to toP are measured first, so only
                    // neighbours on a fewest-hop route are explored. For example, neighbours A, B
                    // and C at 2, 1 and 1 hops leave only B and C.
                    for (int i = 0; i < connectedPointsOfFrom.Count; i++) {
                        int count = GetLayerCount(connector, connectedPointsOfFrom[i], toP);
                        layerCount.Add(count);
                        if (count < minCount) {
                            minCount = count;
                        }
                    }

                    // Each eligible neighbour gets its own copy of the path, so branches never
                    // share one list; the recursive call uses the default cantFindExc of true.
                    // Among branches, the one with the smallest GetLength wins, and on a tie the
                    // first one is kept.
                    for (int i = 0; i < connectedPointsOfFrom.Count; i++) {
                        if (!visited.Contains(connectedPointsOfFrom[i]) && layerCount[i] == minCount) {
                            List<T> curVisited = new List<T>(visited.ToArray());
                            curVisited.Add(connectedPointsOfFrom[i]);
                            curVisited.Append(GetShortPathFromToByDFS(connector, connectedPointsOfFrom[i], toP, curVisited, GetLength));
                            float length = GetLength(curVisited);
                            if (length < minPathLength) {
                                minPathLength = length;
                                result = curVisited;
                            }
                        }
                    }
                    // This is null when no unvisited neighbour has the minimum hop count, or when
                    // no branch's length falls below 9999.
                    return result;
                }
            }
        }


        #region [Hepler Method]
        /// <summary>
        /// 使用Floyd可以一次性的找到任意两个连通分量上的点的最短路径
        /// </summary>
        /// <typeparam name="T">求每个点的类型</typeparam>
        /// <param name="connector">连通图</param>
        /// <param name="keyList">输出的键值列表</param>
        /// <param name="disCalc">距离计算方法，用来衡量最短路径长度</param>
        /// <returns>返回最短路径</returns>
        private static int[,] ShortPathPointFinder<T>(Dictionary<T, List<T>> connector, Delegates.GetDistanceBetween<T, T> disCalc, out List<T> keyList) {
            // The key order chosen by the matrix builder is handed back through keyList, so
            // callers can map matrix indices back to points.
            return FloydAlgo(ConvertConnectorToMappinMatrix(connector, disCalc, out keyList), keyList.Count);
        }
        /// <summary>
        /// 将连接关系转换为矩阵形式的映射关系，
        /// 配合FLoyd算法可以求出连通分量连接图上，
        /// 任意两点之间的最短路径连接点
        /// </summary>
        /// <typeparam name="T">创建的点类型</typeparam>
        /// <param name="connector">给定的连接图</param>
        /// <param name="keyList">输出的键值列表</param>
        /// <param name="disCalc">距离计算方法</param>
        /// <returns>返回矩阵形式的映射图，维度为n*n，n为映射的点数，
        /// 有直接连接的两点之间为两点的距离，
        /// 无连接的之间表示为9999</returns>
        private static float[,] ConvertConnectorToMappinMatrix<T>(Dictionary<T, List<T>> connector, Delegates.GetDistanceBetween<T, T> disCalc, out List<T> keyList) {
            // Matrix index i stands for keyList[i]. A point that appears only as a neighbour and
            // never as a key has IndexOf -1, which makes the write below throw
            // IndexOutOfRangeException.
            keyList = connector.Keys.ToList();

            float[,] connecMap = new float[keyList.Count, keyList.Count];

            for (int i = 0; i < keyList.Count; i++) {
                for (int y = 0; y < keyList.Count; y++) {
                    // 9999 marks "no direct edge", including on the diagonal; only the entries for
                    // listed neighbours are overwritten with disCalc distances.
                    connecMap[i, y] = 9999f;
                }
            }

            for (int i = 0; i < keyList.Count; i++) {
                List<T> connectTo_i = connector[keyList[i]];

                List<int> connectToIndex = new List<int>();

                for (int y = 0; y < connectTo_i.Count; y++) {
                    connectToIndex.Add(keyList.IndexOf(connectTo_i[y]));
                }

                for (int y = 0; y < connectTo_i.Count; y++) {
                    connecMap[i, connectToIndex[y]] = disCalc(keyList[i], connectTo_i[y]);
                }
            }
            return connecMap;
        }
        /// <summary>
        /// 通过转换为矩阵的表达方式，使用Floyd算法求出连通分量连接图上，
        /// 任意两点之间的最短路径连接点
        /// </summary>
        /// <param name="connectMap">用矩阵表示的连接图</param>
        /// <param name="length">距离图长度</param>
        /// <returns>返回距离矩阵，存储的为初始化为非负则表示需要经过
        /// 某点才能到达该点的，如果=-1表示可以直达</returns>
        private static int[,] FloydAlgo(float[,] connectMap, int length) {
            int[,] midPoint = new int[length, length];

            for (int i = 0; i < length; i++) {
                for (int y = 0; y < length; y++) {
                    midPoint[i, y] = FixedConstant.Illegal;
                }
            }//init dist

            // k advances only after a full pass over every i and j makes no change, so each
            // intermediate point is reapplied until it gives no further improvement.
            for (int k = 0; k < length;) {
                bool changed = false;
                for (int i = 0; i < length; i++) {
                    for (int j = 0; j < length; j++) {
                        // Pairs where i, j and k are not all distinct are skipped, so the diagonal
                        // keeps 9999 and a point is never its own intermediate.
                        if (i != j && i != k && j != k) {
                            float connectDis = connectMap[i, k] + connectMap[k, j];
                            if (connectDis < connectMap[i, j]) {
                                changed = true;

                                // connectMap is overwritten in place, so the caller's matrix ends
                                // up holding the shorter distances.
                                connectMap[i, j] = connectDis;
                                // Only the last improving k is kept for each pair. Example: with
                                // edges 0–1 of length 1 and 1–2 of length 2 and no 0–2 edge, at k
                                // = 1 the sum 1 + 2 = 3 is below 9999, so connectMap[0,2] becomes
                                // 3 and midPoint[0,2] becomes 1.
                                midPoint[i, j] = k;
                            }
                        }
                    }
                }
                if (!changed) {
                    k++;
                }
            }

            return midPoint;
        }
        /// <summary>
        /// 计算两点之间至少需要多少个线段才能连通
        /// </summary>
        /// <typeparam name="T">每个点的类型</typeparam>
        /// <param name="connector">连通图</param>
        /// <param name="fromP">出发点</param>
        /// <param name="toP">终止点</param>
        /// <returns></returns>
        public static int GetLayerCount<T>(Dictionary<T, List<T>> connector, T fromP, T toP) {
            // Each round adds the neighbours of every point reached so far; the number of rounds
            // until toP appears is the hop count. Example: on the chain A–B–C, going from A to C
            // gives {A,B} after round 1 and {A,B,C} after round 2, so the result is 2; fromP equal
            // to toP gives 0. The loop has no other exit, so toP must be reachable, and every
            // point reached must be a key of connector.
            List<T> visitedUsed = new List<T> { fromP };

            int layer = 0;

            while (!visitedUsed.Contains(toP)) {
                layer ++;
                List<T> nextLayer = new List<T>();
                for (int i = 0; i < visitedUsed.Count; i++) {
                    nextLayer.Append(connector[visitedUsed[i]]);
                }
                visitedUsed.Append(nextLayer);
            }

            return layer;
        }

        #endregion

        #region [路径判断专用]
        /// <summary>
        /// 判断当前图是不是有回路，通过边进行判断。
        /// 有回路 -- true
        /// 没有回路 -- false
        /// 回路指的是封闭图形
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        public static bool HasLoop(List<Edge> segments) {
            // Works on a copy, so the caller's list is not changed. Points are counted by exact
            // Vector3 key. Edges at points counted once are stripped repeatedly until every
            // endpoint left is counted at least twice or no edges remain.
            List<Edge> curRect = new List<Edge>(segments.ToArray());
            Dictionary<Vector3, int> pointCount = GetPointCount(curRect);
            List<Vector3> allPointsInSys = GetAllNonDupPointsInSystem(curRect);

            bool canReduce = true;

            while (canReduce) {
                canReduce = false;
                for (int i = 0; i < allPointsInSys.Count; i++) {
                    if (pointCount[allPointsInSys[i]] == 1) {
                        canReduce = true;
                    }
                }

                for (int i = 0; i < allPointsInSys.Count; i++) {
                    if (pointCount[allPointsInSys[i]] == 1) {
                        for (int j = 0; j < curRect.Count; j++) {
                            // Removal uses IsOnEdge with its default offset rather than exact
                            // endpoint equality; j steps back after each removal so the edge that
                            // slides into slot j is still checked.
                            if (curRect[j].IsOnEdge(allPointsInSys[i])) {
                                curRect.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                }
                // Counts are rebuilt from the surviving edges. This list keeps duplicate points,
                // which only repeats checks.
                pointCount = GetPointCount(curRect);
                allPointsInSys = GetAllPointsInSystem(curRect);
                if (allPointsInSys.Count == 0) {
                    canReduce = false;
                }
            }

            // Example: a single edge has both ends counted once, so it is removed, nothing is
            // left, and the result is false. A triangle has every corner counted twice, so nothing
            // is removed and the result is true.
            return allPointsInSys.Count != 0;
        }

        /// <summary>
        /// 计算图中连通分量的数目
        /// </summary>
        /// <param name="edges">给出的图表示</param>
        /// <returns>连通分量数目</returns>
        public static int CountUnicomComponent(List<Edge> edges) {
            // Each round takes the first remaining point, removes its whole component and counts
            // one. An empty edge list gives 0.
            Dictionary<Vector3, List<Vector3>> connector = edges.GetConnector();

            List<Vector3> restOfPoints = GetAllNonDupPointsInSystem(edges);

            int composCount = 0;

            while (restOfPoints.Count > 0) {

                Vector3 random = restOfPoints[0];


                List<Vector3> unicomComponent = GetUnicomComponentWithPoint(connector, random);

                for (int i = 0; i < unicomComponent.Count; i++) {
                    restOfPoints.Remove(unicomComponent[i]);
                }

                composCount++;
            }

            return composCount;
        }
        /// <summary>
        /// 根据给定点，在连通图中寻找该点所对应的连通分量。
        /// 用于当通过一个点来寻找，所有该点可以连通的点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connector">连通图</param>
        /// <param name="pointer">给定的点</param>
        /// <returns>返回一个点的列表，包含所有能连通的点</returns>
        public static List<T> GetUnicomComponentWithPoint<T>(Dictionary<T, List<T>> connector, T pointer) {
            // Collects points round by round. The current frontier is appended to result; the next
            // frontier is every neighbour of the current one minus points already in result; the
            // loop stops when that frontier is empty. pointer must be a key of connector, or the
            // lookup throws KeyNotFoundException.
            List<T> result = new List<T>();

            List<T> visited = new List<T> { pointer };

            while (visited.Count != 0) {
                result.Append(visited);
                List<T> nextFrontier = new List<T>();
                for (int i = 0; i < visited.Count; i++) {
                    nextFrontier.Append(connector[visited[i]]);
                }

                for (int i = 0; i < result.Count; i++) {
                    nextFrontier.Remove(result[i]);
                }//不增跑
                visited = nextFrontier;
            }
            return result;
        }




        /// <summary>
        /// 功能前期查询方法，获取系统中的所有点
        /// </summary>
        /// <param name="pathsInSys"></param>
        /// <returns></returns>
        private static List<Vector3> GetAllPointsInSystem(List<Edge> pathsInSys) {
            // Two entries per edge, duplicates kept; GetPointCount relies on this to count how
            // many edge ends meet at each point.
            List<Vector3> result = new List<Vector3>();
            for (int i = 0; i < pathsInSys.Count; i++) {
                result.Add(pathsInSys[i].StartPoint);
                result.Add(pathsInSys[i].EndPoint);
            }
            return result;
        }
        /// <summary>
        /// 功能前期查询方法，获取系统中不重复的所有点
        /// </summary>
        /// <param name="pathsInSys"></param>
        /// <returns></returns>
        private static List<Vector3> GetAllNonDupPointsInSystem(List<Edge> pathsInSys) {
            List<Vector3> result = new List<Vector3>();
            for (int i = 0; i < pathsInSys.Count; i++) {
                result.AddNoDup(pathsInSys[i].StartPoint);
                result.AddNoDup(pathsInSys[i].EndPoint);
            }
            return result;
        }
        /// <summary>
        /// 获取边列表中，每个点出现的次数
        /// 可以用于判断，某个点是连接的边段的端点，还是中间部分
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        private static Dictionary<Vector3, int> GetPointCount(List<Edge> segments) {
            // A point's count is the number of edge ends there. For example, edges (a,b) and (b,c)
            // give a:1, b:2 and c:1, which HasLoop reads as a and c being dangling ends.
            List<Vector3> pointsInSys = GetAllPointsInSystem(segments);

            Dictionary<Vector3, int> pointCount = new Dictionary<Vector3, int>();

            for (int i = 0; i < pointsInSys.Count; i++) {
                if (pointCount.ContainsKey(pointsInSys[i])) {
                    int curVal = pointCount[pointsInSys[i]] + 1;
                    pointCount.Remove(pointsInSys[i]);
                    pointCount.Add(pointsInSys[i], curVal);
                }
                else {
                    pointCount.Add(pointsInSys[i], 1);
                }
            }

            return pointCount;
        }
        #endregion

 
        #region [路径合法性判断]
        /// <summary>
        /// 判断两者存是否在联通图中能找到
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="curMap"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static bool CanFind<T>(this Dictionary<T, List<T>> curMap, T a, T b) {
            // Groups come from the GetConnectGroup extension and are compared by reference. aList
            // starts as a new empty list and bList as null, so if either point is in no group the
            // two differ and the result is false. If a point sits in several groups, the last
            // match counts.
            List<List<T>> connectGroup = curMap.GetConnectGroup();
            List<T> aList = new List<T>();
            List<T> bList = null;

            for (int i = 0; i < connectGroup.Count; i++) {
                if (connectGroup[i].Contains(a)) {
                    aList = connectGroup[i];
                }
                if (connectGroup[i].Contains(b)) {
                    bList = connectGroup[i];
                }
            }
            return aList == bList;
        }
        #endregion
        #endregion
    }
}
