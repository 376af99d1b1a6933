/*
 * Builds one WallNode per distinct wall endpoint and links nodes that lie one wall apart or share
 * edges, because a wall does not hold the nodes it touches. Endpoints are dictionary keys, so
 * walls meet only where their points are exactly equal under Vector3.Equals. Each wall's
 * NodeAtStart and NodeAtEnd are set to the nodes at its two ends.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;
using UnityEngine;
using System.Linq;
namespace WiringAlgo_2_0.Utility {
    public static class WallGraphGenerater {
        /// <summary>
        /// 因为现在的设计使得一面墙不再存储与之相连的墙体节点
        /// 现在我需要构建出墙体间的连接关系了，于是就构建出了这个
        /// </summary>
        /// <returns></returns>
        public static List<WallNode> GenerateWallNodes(List<WallSegment> allWalls) {
            // The map from Point around a point to their Wall.
            Dictionary<Vector3, List<WallSegment>> whichWall = new Dictionary<Vector3, List<WallSegment>>();
            // Just find all the points
            Dictionary<Vector3, List<Vector3>> allPointAroundMap = new Dictionary<Vector3, List<Vector3>>();
            // For each endpoint, whichWall gathers the wall itself and its listed neighbours at
            // that end that are in allWalls. allPointAroundMap gathers the far points of those
            // walls, so each endpoint maps to the points one wall away.
            foreach (var item in allWalls) {
                whichWall.AddOrNew(item.WallStartPoint, item, false);
                whichWall.AddOrAppend(item.WallStartPoint, item.WallAtStart.GetListIntersection(allWalls), false);
                whichWall.AddOrNew(item.WallEndPoint, item, false);
                whichWall.AddOrAppend(item.WallEndPoint, item.WallAtEnd.GetListIntersection(allWalls), false);
                allPointAroundMap.AddOrNew(item.WallStartPoint, item.WallEndPoint, false);
                allPointAroundMap.AddOrNew(item.WallEndPoint, item.WallStartPoint, false);
                // 计算所有相连点
                foreach (var wallEnd in item.WallAtEnd.GetListIntersection(allWalls)) {
                    allPointAroundMap.AddOrNew(item.WallEndPoint, GetOtherPointOfWall(wallEnd, item.WallEndPoint), false);
                }
                foreach (var wallStart in item.WallAtStart.GetListIntersection(allWalls)) {
                    allPointAroundMap.AddOrNew(item.WallStartPoint, GetOtherPointOfWall(wallStart, item.WallStartPoint), false);
                }
            }
            // 获得所有的节点
            List<WallNode> res = new List<WallNode>();
            Dictionary<Vector3, WallNode> pToWallMap = new Dictionary<Vector3, WallNode>();
            foreach (var item in whichWall) {
                var nowP = item.Key;
                var node = new WallNode(item.Value) { PresentPoints = new List<Vector3>() { nowP } };
                pToWallMap.Add(nowP, node);
                res.Add(node);
            }
            foreach (var item in allWalls) {
                // Every wall endpoint was added as a key of whichWall above, so both lookups find
                // a node.
                item.NodeAtStart = pToWallMap[item.WallStartPoint];
                item.NodeAtEnd = pToWallMap[item.WallEndPoint];
            }
            // 获得墙的连接关系
            foreach (var item in pToWallMap) {
                var nowP = item.Key;
                var mappingP = allPointAroundMap[nowP];
                var thisNode = item.Value;
                // A node links to each node at one of its one-wall-away points, or to any node
                // whose ConnectedEdge overlaps its own. The node can match itself through its own
                // edges, so it is removed from its list below.
                var connectNodes = res.FindBy(a =>
                a.PresentPoints.IsListIntersectionExist(mappingP) ||
                a.ConnectedEdge.IsListIntersectionExist(thisNode.ConnectedEdge));
                thisNode.Connected = connectNodes.ToType<WallNode, IUndirectedGraphNode>();
                thisNode.Connected.Remove(thisNode);
            }
            return res;
        }
        /// <summary>
        /// Get the point of wall in this obj wall that not in.
        /// </summary>
        /// <param name="wallToGet"></param>
        /// <param name="thisP"></param>
        /// <returns></returns>
        static Vector3 GetOtherPointOfWall(WallSegment wallToGet, Vector3 thisP) {
            // Returns the endpoint farther from thisP in the XZ plane, and the start on a tie.
            // When thisP is the start, its distance is 0, so the end comes back.
            Vector3 otherOne = wallToGet.WallStartPoint;
            if (thisP.XZDistance(wallToGet.WallStartPoint) < thisP.XZDistance(wallToGet.WallEndPoint)) {
                otherOne = wallToGet.WallEndPoint;
            }
            return otherOne;
        }
    }
}
