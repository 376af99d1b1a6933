/*
 * Prunes water-pipe segments by turning them into a point adjacency map, where each point lists
 * the points it links to, and trimming that map. Burn merges points closer than 0.01 and then
 * strips leaf points until every remaining leaf is a key point. CleanPath breaks paths into
 * minimal segments and links points on each horizontal level and along each vertical column. It
 * then drops self-links, merges close points, prunes leaves far from key points and collapses
 * straight-through points. Both finish with ToWaterPath, turning each remaining link into one
 * two-point WaterPath. The maps are changed in place throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using WiringAlgo_2_0.Entity;



using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;


using WiringAlgo_2_0.Constant;
using UnityGeometryHelper;



namespace WiringAlgo_2_0.AlgoMain.WaterAlgo
{
    /// <summary>
    /// Holds no fields, so all state lives in the lists and maps passed to its methods.
    /// </summary>
    public static class WaterPathAfterBurner
    {
        /**
         * 删除线段部分
         **/

        #region   删线段
        /// <summary>
        /// 在确定了关键走线点（主要是出水口）之后删除不合理的走线线段
        /// </summary>
        /// <param name="paths">所有的路径</param>
        /// <param name="keyPoints">关键坐标点</param>
        /// <returns></returns>
        public static List<WaterPath> Burn(List<WaterPath> paths,List<Vector3> keyPoints,TheType type)
        {
            Dictionary<Vector3, List<Vector3>> pointMap = paths.GetPointMap().MergeClosePoints(0.01f);

            //得到不在关键点位置的边缘节点；
            List<Vector3> leafNodes = pointMap.GetLeafNodes();
            // Key points are taken out of the leaf list so outlets at the ends of runs survive.
            // List.Remove matches exactly, so only a key point equal to a map key is spared.
            for (int i = 0; i < keyPoints.Count; i++)
            {
                leafNodes.Remove(keyPoints[i]);
            }


            List<Vector3> removedNodes = new List<Vector3>();//被抛弃的节点会保存到这

            //先删除掉不需要的线段
            while (leafNodes.Count!=0)
            {
                removedNodes.AppendNoDup(leafNodes);


                // Each leaf is removed from every neighbour list before its own entry goes, which
                // lowers its neighbour's link count. For a chain A-B-C with key point A, round one
                // removes C, B becomes a leaf, and round two removes B. That leaves A with an
                // empty list. A point with no links is not a leaf, so it stays.
                foreach (var item in pointMap)
                {
                    for (int i = 0; i < leafNodes.Count; i++)
                    {
                        item.Value.Remove(leafNodes[i]);
                    }
                }
                for (int i = 0; i < leafNodes.Count; i++)
                {
                    pointMap.Remove(leafNodes[i]);
                }
                //删完一次之后需要重新找
                leafNodes = pointMap.GetLeafNodes();

                for (int i = 0; i < keyPoints.Count; i++)
                {
                    leafNodes.Remove(keyPoints[i]);
                }
            }

            // Each undirected link left in the map becomes one WaterPath.
            return pointMap.ToWaterPath( type);
        }


        #region 通过节点Map得到路径路径
        /// <summary>
        /// Every neighbour must also be a key, or dic[next[j]] throws. Each link is emitted once,
        /// because the reverse entry is deleted from the neighbour's list as it is read. With A:[B]
        /// and B:[A], A emits A-B and clears A from B's list, so B then emits nothing. The map is
        /// left with those reverse entries removed.
        /// </summary>
        static List<WaterPath> ToWaterPath(this Dictionary<Vector3, List<Vector3>> dic, TheType type)
        {
            List<WaterPath> res = new List<WaterPath>();
            List<Vector3> keys = dic.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                List<Vector3> next = dic[keys[i]];
     
                for (int j = 0; j < next.Count; j++)
                {
                    dic[next[j]].Remove(keys[i]);

                    if (keys.Count>i && next.Count>j)
                    {
                        res.Add(new WaterPath(new List<Vector3> { keys[i] ,next[j]}, type));
                    }

                }

            }
            return res;
        }
        #endregion


        #region 节点Map相关

        /// <summary>
        /// 获取Map中的叶节点
        /// </summary>
        /// <param name="pointMap"></param>
        /// <returns></returns>
        static List<Vector3> GetLeafNodes(this Dictionary<Vector3, List<Vector3>> pointMap)
        {
            List<Vector3> res = new List<Vector3>();
            foreach (var item in pointMap)
            {
                // Exactly one link makes a leaf. Points with zero links are not returned, so
                // pruning never removes them.
                if (item.Value.Count == 1)
                {
                    res.AddNoDup(item.Key);
                }
            }
            return res;
        }
        #endregion



        #endregion



        /**
         * 这部分是清洗线段：
         */ 

        #region 清洗线段

        /// <summary>
        /// 清洗线路部分
        /// </summary>
        /// <param name="paths"></param>
        /// <returns></returns>
        public static List<WaterPath> CleanPath(List<WaterPath> paths, List<EndEntity> thisPathEntity,TheType type,float offset=0.05f)
        {
            // The key points are each entity's SimplePosition, passed on with the same type and
            // offset.
            List<Vector3> keyPoint = thisPathEntity.GetValueFrom((a) => {
                return a.SimplePosition;
            });
            return CleanPath(paths, keyPoint, type, offset);
        }

        /// <summary>
        /// 这里只是用点先获取到所有的点的路径
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="keyPoint"></param>
        /// <returns></returns>
        public static List<WaterPath> CleanPath(List<WaterPath> paths,List<Vector3> keyPoint,TheType type,float offset=0.05f)
        {
            //首先截断所有的路径；
            List<WaterPath> minPaths = paths.BreakToMinSegs();

            // Each point maps to every minimal segment that touches it, which the level and column
            // passes later read.
            Dictionary<Vector3, List<WaterPath>> pointMinPathMap = new Dictionary<Vector3, List<WaterPath>>();

            //首先得到每一个对应的路径关系
            foreach (var path in minPaths)
            {
                foreach (var p in path.Points)
                {
                    pointMinPathMap.AddOrNew(p, path);
                }
            }

            //得到y坐标的不同组
            Dictionary<float, List<Vector3>> levelRes = pointMinPathMap.Keys.ToList().DivideByValue((a) => {
                // Grouping uses the exact y value, so two heights differing by any amount form
                // separate levels.
                return a.y;
            });

            //整理到的最终结果
            Dictionary<Vector3, List<Vector3>> res = new Dictionary<Vector3, List<Vector3>>();


            //安装线路在该层的连接性重构
            foreach (var levelGroup in levelRes)
            {
                // Each level's horizontal links are merged into one map before the vertical links
                // are added.
                res.MergeWith(GetPointMapForXZ(levelGroup.Value, pointMinPathMap,offset));
            }
            //其次是需要针对y坐标进行重构；
            res.MergeWith(GetPointMapForY(minPaths,offset));

            //清理res内部的自关联
            foreach (var item in res.Keys.ToList())
            {
                // List.Remove drops only the first match, so the loop repeats until every
                // self-link is gone.
                while (res[item].Contains(item))
                {
                    res[item].Remove(item);
                }
            }


            // Merging uses half the offset, so with the default 0.05 only points within 0.025 are
            // fused. Pruning then uses the full offset.
            res = MergeClosePointForRes(res, offset*0.5f);


            res = CleanPointMap(res, keyPoint, offset);

            // ToWaterPath empties the reverse links of res while building the result.
            return ToWaterPath(res,type);
        }



        /// <summary>
        /// Works in three phases on the same map. First it repeatedly strips leaves that are not
        /// near a key point. Next it clears removed points and self-links from every list. Last it
        /// collapses points with two collinear links into one direct link.
        /// </summary>
        static Dictionary<Vector3,List<Vector3>> CleanPointMap(Dictionary<Vector3,List<Vector3>> pointMap,List<Vector3> keyPoints,float offset)
        {
            //获取到所有的不和关键点相连的叶节点；
            List<Vector3> notKeyLeafPoint = GetNotConnectLeafPoints(pointMap, keyPoints, offset);
            List<Vector3> removedPoints = new List<Vector3>();

            //删除叶节点和排除关键点相关的点都会保存到removedPoints中
            while (!notKeyLeafPoint.IsEmptyOrNull())
            {

                // Removed leaves lose their own entry and are then taken out of every remaining
                // list. Their neighbours' counts fall, and the next round can find new leaves.
                foreach (var item in notKeyLeafPoint)
                {
                    pointMap.Remove(item);
                }

                removedPoints.AppendNoDup(notKeyLeafPoint);
                foreach (var item in pointMap.Values)
                {
                    item.RemoveList(notKeyLeafPoint);
                }

                notKeyLeafPoint = GetNotConnectLeafPoints(pointMap, keyPoints, offset);
            }

            foreach (var item in pointMap.Keys.ToList())
            {
                pointMap[item].RemoveList(removedPoints);
                pointMap[item].Remove(item);//main wall的问题；
            }

            //删除中间多余的点
            List<Vector3> medNodes = pointMap.Keys.FindBy((a)=> {
                // For point (1,0,0) with neighbours (0,0,0) and (2,0,0), both vectors are
                // (-1,0,0), so the point is collapsed. The test looks only at link count and
                // direction, so a key point in the middle of a straight run is collapsed too.
                return (pointMap[a].Count == 2 &&Geometric.IsDirParallel(pointMap[a][0] - a,a - pointMap[a][1]));
            });

            while (!medNodes.IsEmptyOrNull())
            {
                //删除节点，将原来的两边相连接
                Vector3 removeThis = medNodes[0];
                // The neighbour pair is copied before the point's entry is removed from the map.
                List<Vector3> from = pointMap[removeThis].DeepClone();

                pointMap.Remove(removeThis);
                


                // The two neighbours are linked to each other in both directions, then each drops
                // its link to the removed point.
                pointMap.AddOrNew(from[0], from[1]);
                
                pointMap.AddOrNew(from[1], from[0]);

                pointMap[from[0]].Remove(removeThis);
                pointMap[from[1]].Remove(removeThis);


                // The search is repeated after each collapse because neighbour lists have changed.
                // Each pass removes one key, so the loop ends.
                medNodes = pointMap.Keys.FindBy((a) => {
                    return (pointMap[a].Count == 2 && Geometric.IsDirParallel(pointMap[a][0] - a, a - pointMap[a][1]));
                });

            }

            // Clears every remaining self-link, since the earlier pass removed only one per list.
            foreach (var item in pointMap.Keys.ToList())
            {
                while (pointMap[item].Contains(item))
                {
                    pointMap[item].Remove(item);
                }
            }

            
            return pointMap;
        }



        /// <summary>
        /// 合并非常近的节点
        /// </summary>
        static Dictionary<Vector3,List<Vector3>> MergeClosePointForRes(Dictionary<Vector3,List<Vector3>> res, float offset)
        {
            // Keys within offset of each other form groups, and every key in a group is mapped to
            // the group's centre.
            Dictionary<List<Vector3>, List<Vector3>> closeManager = res.MergeCloseKey((a, b) => a.IsClose(b, offset));
            Dictionary<Vector3, Vector3> old_new_Map = new Dictionary<Vector3, Vector3>();
            foreach (var item in closeManager.Keys.ToList())
            {
                Vector3 center = item.GetCenter();//这个是new value;
                foreach (var to in item)
                {
                    old_new_Map.TrickyAdd(to, center);
                }
            }
            Dictionary<Vector3, List<Vector3>> newRes = new Dictionary<Vector3, List<Vector3>>();
            foreach (var item in res)
            {
                // Every key and every neighbour must have an entry in old_new_Map. Neighbours are
                // renamed to their centres, and AddNoDup keeps two merged neighbours from being
                // listed twice.
                Vector3 value = old_new_Map[item.Key];
                var newNexts = new List<Vector3>();
                foreach (var next in item.Value)
                {
                    newNexts.AddNoDup(old_new_Map[next]);
                }
                // Keys that share a centre have their neighbour lists appended under that one
                // centre.
                newRes.AddOrAppend(value, newNexts);
            }

            //清理newRes内部的自关联
            foreach (var item in newRes.Keys.ToList())
            {
                // A link between two points merged into one centre becomes a self-link here. For
                // example, A(0,0,0) and B(0.01,0,0) with offset 0.025 both become (0.005,0,0).
                newRes[item].Remove(item);
            }
            return newRes;
        }


        /// <summary>
        /// 在一个水平面上连接同一层节点的线段
        /// </summary>
        /// <param name="thisGroup">这一水平面上节点的集合</param>
        /// <param name="pointMinPathMap">坐标到其对应的最短线路</param>
        /// <param name="offset">误差值</param>
        static Dictionary<Vector3, List<Vector3>> GetPointMapForXZ(List<Vector3> thisGroup, Dictionary<Vector3, List<WaterPath>> pointMinPathMap,float offset=0.05f)
        {
            List<WaterPath> thisComponent = new List<WaterPath>();
            foreach (var one in thisGroup)
            {

                // Collects every non-vertical segment touching a point of this level, each segment
                // once.
                thisComponent.AppendNoDup(pointMinPathMap[one].FindBy((a) => {
                    return !a.IsVerticalSeg();
                }));
               //注意新生成的路径会打破路径的从属关系，和路径本身带的方向性
            }
            thisComponent.GetPointMap();

            foreach (var p in thisComponent)
            {
                foreach (var one in thisGroup)
                {
              
                  // Splits segments at every level point lying on them, within a fixed 0.03. A
                  // point in the middle of another segment then becomes a shared node.
                  p.BreakAt(one,0.03f);
                  
                }
            }
            thisComponent = thisComponent.BreakToMinSegs();
            return thisComponent.GetPointMap();
        }




        /// <summary>
        /// 连接在竖直方向上交叉的线段，同时进行必要的线段的截断
        /// </summary>
        /// <param name="minPaths"></param>
        /// <returns></returns>
        static Dictionary<Vector3, List<Vector3>> GetPointMapForY(List<WaterPath> minPaths,float offset=0.05f)
        {
            // Only vertical segments take part here. Horizontal links come from GetPointMapForXZ.
            List<WaterPath> allVert = minPaths.FindBy((a) => { return a.IsVerticalSeg(); });
            Dictionary<Vector3, List<WaterPath>> center_line_Map = new Dictionary<Vector3, List<WaterPath>>();
            foreach (var item in allVert)
            {
                // Segments are keyed by their centre passed through CloneXZ(0), so segments in the
                // same column share a key.
                center_line_Map.AddOrNew(item.Points.GetCenter().CloneXZ(0), item);
            }

            //处理好所有竖直直线的连接问题；
            Dictionary<Vector3, List<Vector3>> allVertPointMap = new Dictionary<Vector3, List<Vector3>>();
            // Column keys within a fixed 0.05 are treated as one column, whatever offset was
            // passed.
            foreach (var item in center_line_Map.MergeCloseKey((a,b)=> a.IsClose(b,0.05f)))
            {

                // Within a column, segments that overlap or touch in height form one group, using
                // IsAOverB_Vert.
                foreach (var group in item.Value.ToList().DividedToGroup(IsAOverB_Vert))
                {

                    List<Vector3> points = new List<Vector3>();
                    foreach (var line in group)
                    {
                        points.AppendNoDup(line.Points);
                    }
                    // The signed height above the origin, so the points are sorted bottom to top.
                    points = points.SortByDistanceFromCloseToFar(Vector3.zero, (a, b) => {
                        return a.y - b.y;
                    });
                    // Sorted points are linked to their next neighbour both ways, forming a chain.
                    // Segments spanning y 0–2 and 1–3 give points at 0, 1, 2 and 3, linked 0-1,
                    // 1-2 and 2-3.
                    for (int i = 0; i < points.Count-1; i++)
                    {
                        allVertPointMap.AddOrNew(points[i], points[i + 1]);
                        allVertPointMap.AddOrNew(points[i+1], points[i]);
                    }
                }
            }


            return allVertPointMap;
        }


        #region 重叠问题

        /// <summary>
        /// 使用Y值判断垂直直线之间的关系（这里最好用先去一个值，然后比较两个端点的大小）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool IsAOverB_Vert<T>(T a, T b) where T:WaterPath
        {
            // Reads only the first two points, so each segment is expected to be a two-point
            // piece. The endpoints are then sorted into a high and a low y.
            Vector3 a_a = a.Points[0], a_b = a.Points[1];
            Vector3 b_a = b.Points[0], b_b = b.Points[1];
            float a_H = a_a.y, a_L = a_b.y;
            if (a_a.y < a_b.y)
            {
                a_H = a_b.y;
                a_L = a_a.y;
            }

            float b_H = b_a.y, b_L = b_b.y;
            if(b_a.y < b_b.y)
            {
                b_H = b_b.y;
                b_L = b_a.y;
            }

            // True if b's top lies within a. Equal ends count, so a at 0–2 and b at 2–5 give true.
            if ((a_H >= b_H && a_L <= b_H))
            {
                return true;
            }

            // True if b's bottom lies within a.
            if ((a_H >= b_L && a_L <= b_L))
            {
                return true;
            }

            // True if a's bottom lies within b, which also covers a lying wholly inside b.
            if ((b_H >= a_L && b_L <= a_L))
            {
                return true;
            }

            if ((b_H >= a_L && b_L <= a_L))
            {
                return true;
            }

            return false;
        }
        #endregion


        #region 获取不和关键点相连的叶节点

        public static List<Vector3> GetNotConnectLeafPoints(Dictionary<Vector3,List<Vector3>> pointMap,List<Vector3> keyPoints,float offset=0.1f)
        {
            // notSelectKeys holds the keys lying within offset of their nearest key point, and
            // those leaves are kept. With offset 0.05, a leaf at (1,0,0) near a key point at
            // (1.03,0,0) is 0.03 away, so it stays.
            List<Vector3> notSelectKeys=pointMap.Keys.ToList().FindBy((a) => {
                return a.XYZDistance(keyPoints.FindClosestPoint(a, (entity, point) => {
                    return entity.XYZDistance(point);
                })) < offset;
            });
            List<Vector3> leafNodes = pointMap.GetLeafNodes();
            leafNodes.RemoveList(notSelectKeys);
            return leafNodes;
        }
        #endregion

        #endregion
    }
}
