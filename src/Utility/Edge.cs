/*
 * Edge is a segment between two Vector3 points whose length is computed in the constructor. Point
 * queries are delegated to the Geometric helper, and equality treats a segment and its reverse as
 * equal, using IsClose. The extension class turns a list of edges into an adjacency dictionary
 * keyed by exact points, which the graph routines consume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Utility {
    /// <summary>
    /// 自定义类：1、提升原有的线类代表性
    /// 2、简化Floyd等方法获得数据的性能（双向）
    /// --[Extension]
    /// --include methods: like extension
    /// </summary>
    public class Edge {
        /// <summary>
        /// 构造函数，线段的起点和终点
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        public Edge(Vector3 startPoint, Vector3 endPoint) {
            StartPoint = startPoint;
            EndPoint = endPoint;
            // Length is set only here. StartPoint and EndPoint are public fields, so assigning
            // them later leaves Length unchanged.
            Length = Vector3.Distance(startPoint, endPoint);
        }
        /// <summary>
        /// 线段的起点
        /// </summary>
        public Vector3 StartPoint;
        /// <summary>
        /// 线段的终点
        /// </summary>
        public Vector3 EndPoint;
        /// <summary>
        /// 线段的长度
        /// </summary>
        public readonly float Length;

        /// <summary>
        /// 判断一条线段是否是横平竖直的水平线段或垂直线段。
        /// </summary>
        public bool IsNormal => Mathf.Abs(StartPoint.x - EndPoint.x) < 0.01f || Mathf.Abs(StartPoint.z - EndPoint.z) < 0.01f;

        /// <summary>
        /// 找到某一个点在本线段上垂足点
        /// </summary>
        /// <param name="p">给定点</param>
        /// <returns>垂足点</returns>
        public Vector3 GetHoverPoint(Vector3 p) {
            return Geometric.GetHoverPoint(StartPoint, EndPoint, p, 9999f);
        }
        /// <summary>
        /// 计算p到本线段中的距离
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public float GetHoverDistance(Vector3 p) {
            return Vector3.Distance(GetHoverPoint(p), p);
        }
        /// <summary>
        /// 给定点是否再本线段
        /// </summary>
        /// <param name="p">给定点</param>
        /// <param name="offset">误差允许范围，使得本方法支持近似</param>
        /// <returns></returns>
        public bool IsOnEdge(Vector3 p, float offset = 0.02f) {
            // offset is passed as the tolerance of the near-segment test; HasLoop calls this with
            // the 0.02 default.
            return Geometric.IsPointAlmostOnSegment(StartPoint, EndPoint, offset, p);
        }
        /// <summary>
        /// 将一个边段拆分成两个，使得给定点为这两个边段的连接点
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public List<Edge> BreakAt(Vector3 p) {
            // Returns null for a point off the segment. Otherwise the two halves keep the original
            // direction: start to p, then p to end.
            if (IsOnEdge(p) == false) {
                return null;
            }
            else {
                return new List<Edge> { new Edge(StartPoint, p), new Edge(p, EndPoint) };
            }
        }
        /// <summary>
        /// 两个边段是否存在公共点，使其存在连接关系
        /// </summary>
        /// <param name="e">另一个边段</param>
        /// <returns>返回判断结果bool</returns>
        public bool IsConnectTo(Edge e) {
            // Uses exact Vector3 equality on shared endpoints, unlike Equals below, which uses
            // IsClose.
            return e.StartPoint.Equals(this.StartPoint) || e.EndPoint.Equals(this.StartPoint) ||
                e.EndPoint.Equals(this.EndPoint) || e.StartPoint.Equals(this.EndPoint);
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(StartPoint);
            sb.Append(", ");
            sb.Append(EndPoint);
            return sb.ToString();
        }
        public override bool Equals(object obj) {
            var item = obj as Edge;
            if (item == null) {
                return false;
            }

            // Matches either orientation, so (a,b) equals (b,a) as well as (a,b).
            return (Geometric.IsClose(item.StartPoint, this.EndPoint) && Geometric.IsClose(item.EndPoint, this.StartPoint)) ||
                (Geometric.IsClose(item.StartPoint, this.StartPoint) && Geometric.IsClose(item.EndPoint, this.EndPoint));
        }
    }

    /// <summary>
    /// 一个边段的连接列表
    /// </summary>
    public static class EdgeListExtension {
        /// <summary>
        /// 将边段连接组转化为一个双向连通图，使用点与点的列表表达点与点之间的关系
        /// </summary>
        /// <param name="toGet"></param>
        /// <returns></returns>
        public static Dictionary<Vector3, List<Vector3>> GetConnector(this List<Edge> toGet) {
            Dictionary<Vector3, List<Vector3>> result = new Dictionary<Vector3, List<Vector3>>();

            for (int i = 0; i < toGet.Count; i++) {
                // Both directions are added, so each endpoint lists the other as a neighbour.
                // Points are dictionary keys, so endpoints merge only when they are exactly equal.
                result.AddOrNew(toGet[i].StartPoint, toGet[i].EndPoint);
                result.AddOrNew(toGet[i].EndPoint, toGet[i].StartPoint);
            }
            return result;
        }
    }
}
