/*
 * Models one axis-aligned rectangular cell of an area as four corner points, the edges it shares
 * with neighbouring cells, the connect points inside it, and per-type counters used while routing.
 * Neighbours are linked both through ConnectedRects and through edges whose OnSideRects list the
 * rects on either side. GetConnectRecEdge finds or creates the shared edge and makes both rects
 * hold the same edge object. MergeWith builds one rect from two that share a full edge and rewires
 * every neighbour to it. As an undirected graph node it walks straight runs of neighbours along
 * the four XZ axes, limited to a caller's allowed set, and UpdateRectStep spreads supply step
 * counts from neighbour to neighbour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Utility.UndirectedVHPGraph;
using UnityGeometryHelper;
namespace WiringAlgo_2_0.Entity {
    /// <summary>
    /// A graph node whose neighbours come from ConnectedRects and whose geometry comes from Points;
    /// most methods expect Points to hold four corners ordered around the perimeter.
    /// </summary>
    public class AreaRect : IUndirectedVHPGraphNode {
        public enum OnEdgePos {
            UnKnown,
            OnASide,
            OnBSide,
            OnForward
        }

        public enum OnRectPos {
            UnKnow,
            LeftEdgeUp, LeftEdgeDown, LeftEdgeForward,
            RightEdgeUp, RightEdgeDown, RightEdgeForward,
            UpEdgeLeft, UpEdgeRight, UpEdgeForward,
            DownEdgeLeft, DownEdgeRight, DownEdgeForward
        }
        
        /// <summary>
        /// Steps to the nearest force supply rect; 999 marks a value not yet set, and
        /// UpdateRectStep only writes it while it still holds 999.
        /// </summary>
        public int ToForceSupplyStep = 999;
        
        /// <summary>
        /// Same as ToForceSupplyStep for the weak supply, with the same 999 marker.
        /// </summary>
        public int ToWeakSupplyStep = 999;
        
        /// <summary>
        /// Corners in perimeter order; InitEdges pairs them 0-1, 2-1, 2-3 and 0-3, so the order
        /// decides which pairs become edges.
        /// </summary>
        public List<Vector3> Points;
        
        public List<AreaRectEdge> Edges;
        
        /// <summary>
        /// Adjacent rects; MergeWith replaces both merged rects with the new one in each
        /// neighbour's list.
        /// </summary>
        public List<AreaRect> ConnectedRects;   
        
        public List<ConnectPoint> InRectConPoints;
        
        public Area InArea;
        
        public float CurrentPower = 0;
        
        public Dictionary<ConnectPoint, ConnectPoint> PointConnectMap = new Dictionary<ConnectPoint, ConnectPoint>();
        
        public Dictionary<TheType, Dictionary<AreaRect,AreaRectEdge>> ExchangeEdge = new Dictionary<TheType, Dictionary<AreaRect, AreaRectEdge>>();
        
        /// <summary>
        /// Exchange edges of this rect; IsSolvableForPath reads only the keys.
        /// </summary>
        public Dictionary<AreaRectEdge, List<OnEdgePos>> ExchangeEdgePos = new Dictionary<AreaRectEdge, List<OnEdgePos>>();

        /// <summary>
        /// Filled per type by RaiseShortPathPassCountFor.
        /// </summary>
        public Dictionary<TheType,int> ShortPathPassCount;
        
        /// <summary>
        /// Builds a new list on every read, joining interior points with the points on each edge;
        /// AppendNoDup keeps a point that sits on two edges from appearing twice.
        /// </summary>
        public List<ConnectPoint> AllRelatedConPoints {
            get {
                var result = new List<ConnectPoint>();
                result.AppendNoDup(InRectConPoints);
                for (int i = 0; i < Edges.Count; i++) {
                    result.AppendNoDup(Edges[i].OnEdgePoints);
                }
                return result;
            }
        }

        /// <summary>
        /// Only these two collections are created; Points, Edges and ConnectedRects stay null until
        /// the creator assigns them or InitEdges runs.
        /// </summary>
        public AreaRect() {
            InRectConPoints = new List<ConnectPoint>();
            ShortPathPassCount = new Dictionary<TheType, int>();
        }
        
        /// <summary>
        /// Recomputed from Points on every access, so moving a corner changes the centre at once.
        /// </summary>
        public Vector3 Center => Vector3Extension.GetCenter(Points);

        public void RaiseShortPathPassCountFor(TheType type) {
            // Reads the current count for the type, adds one and writes it back, replacing the old
            // entry.
            int count = ShortPathPassCount.SaveGet(type);
            count++;
            ShortPathPassCount.TrickyAdd(type, count, true);
        }

        public Vector3 GetCenter() {
            return Center;
        }

        /// <summary>
        /// Returns the axis (forward, back, left or right) that lies within the tolerance of 10
        /// given to IsDirSame of the line from this centre to the other centre; a neighbour whose
        /// centre is diagonal matches none.
        /// </summary>
        public Vector3 OnWhichDir(AreaRect toCheck) {
            var dirToCheck = toCheck.Center - Center;
            var axisDirs = new List<Vector3>() {Vector3.forward, Vector3.back, Vector3.left, Vector3.right};

            for (int i = 0; i < axisDirs.Count; i++) {
                if (Geometric.IsDirSame(dirToCheck, axisDirs[i], 10f)) {
                    return axisDirs[i];
                }
            }
            
            // default(Vector3) is Vector3.zero, which callers get when no axis matches.
            return default;
        }

        /// <summary>
        /// Returns null when Edges is null or empty; the strict less-than keeps the first of
        /// several equally short edges.
        /// </summary>
        public AreaRectEdge GetShortEdge() {
            if (Edges.IsEmptyOrNull()) {
                return null;
            }
            var shortEdge = Edges[0];
            var shortLength = shortEdge.Width;
            for (int i = 1; i < Edges.Count; i++) {
                if (Edges[i].Width < shortLength) {
                    shortLength = Edges[i].Width;
                    shortEdge = Edges[i];
                }
            }
            return shortEdge;
        }

        /// <summary>
        /// Mirror of GetShortEdge: the first of several equally long edges is kept.
        /// </summary>
        public AreaRectEdge GetLongEdge() {
            if (Edges.IsEmptyOrNull()) {
                return null;
            }
            var longEdge = Edges[0];
            var longLength = longEdge.Width;
            for (int i = 1; i < Edges.Count; i++) {
                if (Edges[i].Width > longLength) {
                    longLength = Edges[i].Width;
                    longEdge = Edges[i];
                }
            }
            return longEdge;
        }

        /// <summary>
        /// Two passes: the first finds the greatest width, the second keeps every edge within 0.01
        /// of it, so a square yields all four edges and a 2 by 1 rect yields two.
        /// </summary>
        public List<AreaRectEdge> GetAllLongEdge() {
            if (Edges.IsEmptyOrNull()) {
                return null;
            }
            var longLength = Edges[0].Width;
            for (int i = 1; i < Edges.Count; i++) {
                if (Edges[i].Width > longLength) {
                    longLength = Edges[i].Width;
                }
            }

            var result = new List<AreaRectEdge>();
            foreach (var edge in Edges) {
                if (Mathf.Abs(edge.Width - longLength) < 0.01f) {
                    result.Add(edge);
                }
            }

            return result;
        }

        /// <summary>
        /// True only when the edge belongs to this rect and its centre lies forward of the rect
        /// centre; on an axis-aligned rect that offset points straight along one axis, so the wide
        /// tolerance of 45 still picks one side.
        /// </summary>
        public bool IsEdgeOnUp(AreaRectEdge edge) {
            if (Edges.Contains(edge) && Geometric.IsDirSame(edge.Center - Center, Vector3.forward, 45f)) {
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// As IsEdgeOnUp, with back standing for the lower side.
        /// </summary>
        public bool IsEdgeOnDown(AreaRectEdge edge) {
            if (Edges.Contains(edge) && Geometric.IsDirSame(edge.Center - Center, Vector3.back, 45f)) {
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// As IsEdgeOnUp, testing the left side.
        /// </summary>
        public bool IsEdgeOnLeft(AreaRectEdge edge) {
            if (Edges.Contains(edge) && Geometric.IsDirSame(edge.Center - Center, Vector3.left, 45f)) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// As IsEdgeOnUp, testing the right side.
        /// </summary>
        public bool IsEdgeOnRight(AreaRectEdge edge) {
            if (Edges.Contains(edge) && Geometric.IsDirSame(edge.Center - Center, Vector3.right, 45f)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 如果是某一种Type的loop，检查这个rect会不会导致loop无法被解决，具体表现为，他会导致loop的改交换路线的边变得不可交换，
        /// 这些引出的问题比如远方没有边需要交换，近方会因为AreaRect不是从边进的而需要交换，导致loop无法解决
        /// </summary>
        /// <returns></returns>
        public bool IsSolvableForPath(TheType type, List<AreaRect> path) {
            // Works on a copy of the keys so removing entries here leaves ExchangeEdgePos intact.
            var allAreaRectEdge = ExchangeEdgePos.Keys.ToList();
            for (int i = 0; i < allAreaRectEdge.Count; i++) {
                
                // 此处包括：AreaRect进入需要交换的边，在那条边的两侧都有地方可以重新设置，
                // 两侧地方的合集和上面计算交换边数目的集合的交集是空的
                // 即为：这条交换的边的两侧交换策略的合集为空
                if (allAreaRectEdge[i].OnSideRects.IsListIntersectionExist(path)) {
                    // Stepping i back after RemoveAt keeps the element that shifted into slot i
                    // from being skipped.
                    allAreaRectEdge.RemoveAt(i);
                    i--;
                }
            }
            // 此处包括：交换的边，全都不可交换。或者没有边需要交换
            // 即为：找出来的可交换的边的数目为0   
            return allAreaRectEdge.FindBy(a => a.OnEdgePoints.Count != 0).Count == 0;
        }
        
        /// <summary>
        /// Two rects are equal when exactly four corner pairs lie within 0.03 of each other, so
        /// equality is positional and ignores edges, points and area.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || !(obj is AreaRect)) {
                return false;
            }
            var rect = (AreaRect) obj;
            
            int sameCount = 0;
            for (int i = 0; i < Points.Count; i++) {
                for (int j = 0; j < rect.Points.Count; j++) {
                    if (Geometric.IsClose(Points[i], rect.Points[j], 0.03f)) {
                        sameCount++;
                    }
                }
            }
            
            return sameCount == 4;
        }

        public override string ToString() {
            return Center.ToString() + InArea;
        }

        /// <summary>
        /// A recorded shared edge decides first; otherwise corners are compared, and more than one
        /// close pair is needed, so rects touching at a single corner are not connected.
        /// </summary>
        public bool IsConnectTo(AreaRect toCheck) {
            if (Edges.IsEmptyOrNull() == false) {
                for (int i = 0; i < Edges.Count; i++) {
                    if (Edges[i].OnSideRects.IsEmptyOrNull() == false && Edges[i].OnSideRects.Contains(toCheck)) {
                        return true;
                    }
                }
            }

            int count = 0;
            for (int i = 0; i < Points.Count; i++) {
                for (int j = 0; j < toCheck.Points.Count; j++) {
                    if (Geometric.IsClose(Points[i], toCheck.Points[j], 0.03f)) {
                        count++;
                    }
                }
            }
            
            return count > 1;
        }

        /// <summary>
        /// Polygon test over the corners with a tolerance of 0.1.
        /// </summary>
        public bool IsPointInside(Vector3 toCheck) {
            return Geometric.IsPointAlmostInArea(Points.ToArray(), toCheck, 0.1f);
        }

        /// <summary>
        /// Picks the edge with the smallest perpendicular distance, projects the point onto it and
        /// accepts when the projection is within offset in XZ, so this detects points lying on the
        /// rect outline rather than in its interior; a zero projection counts as a miss.
        /// </summary>
        public bool IsPointInRect(Vector3 toCheck, float offset = 0.05f) {
            var closestEdge = DistanceUtility.FindClosestPoint(Edges, toCheck, (edge, v3) => Geometric.GetHoverDis(edge.PointA, edge.PointB, v3));
            var hoverPoint = Geometric.GetHoverPoint(closestEdge.PointA, closestEdge.PointB, toCheck, 99f);
            return !hoverPoint.Equals(Vector3.zero) && hoverPoint.XZDistance(toCheck) < offset;
        }
        
        /// <summary>
        /// Each side resolves its own shared edge; a merge is allowed only when both resolve to the
        /// same segment within 0.01, so rects that touch along only part of an edge are refused.
        /// </summary>
        public bool CanTwoRectMerge(AreaRect rectB) {
            if (IsConnectTo(rectB) == false) {
                return false;
            }
            var edgeOfA = GetConnectRecEdge(rectB);
            var edgeOfB = rectB.GetConnectRecEdge(this);
            if (edgeOfA.IsSame(edgeOfB, 0.01f)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new rect and rewires neighbours; the connect points inside still reference
        /// their old rects until UpdateInRectPointRef is called on the result.
        /// </summary>
        public AreaRect MergeWith(AreaRect rect) {
            if (CanTwoRectMerge(rect) == false) {
                throw new FatalError("ARMEW");
            }
            var connectEdge = GetConnectRecEdge(rect);
            var newPoints = new List<Vector3>();
            newPoints.AppendNoDup(Points);
            newPoints.AppendNoDup(rect.Points);
            // Example: corners (0,0),(1,0),(1,1),(0,1) and (1,0),(2,0),(2,1),(1,1) give six
            // distinct points, and dropping the two ends of the shared edge leaves the four outer
            // corners.
            newPoints.RemoveClose(0.03f, connectEdge.PointA, connectEdge.PointB);
            // InitEdges pairs corners by index, so they must be put in perimeter order first.
            newPoints = SortXZSequence(newPoints);
            var newConPoints = new List<ConnectPoint>();
            newConPoints.AppendNoDup(InRectConPoints);
            newConPoints.AppendNoDup(rect.InRectConPoints);
            var newConnectedRects = new List<AreaRect>();
            newConnectedRects.AppendNoDup(ConnectedRects);
            newConnectedRects.AppendNoDup(rect.ConnectedRects);
            // The two rects were neighbours of each other, so each would otherwise appear in the
            // merged neighbour list.
            newConnectedRects.Remove(this);
            newConnectedRects.Remove(rect);
            var newRect = new AreaRect(){
                Points = newPoints,
                ConnectedRects = newConnectedRects
            };
            // Edges is still null here, so InitEdges builds four new edges instead of reusing the
            // edges of the old rects.
            newRect.InitEdges();
            newRect.InRectConPoints = newConPoints;
            newRect.InArea = InArea;

            //更改相连的AreaRect
            for (int i = 0; i < ConnectedRects.Count; i++) {
                ConnectedRects[i].ConnectedRects.Remove(this);
                ConnectedRects[i].ConnectedRects.AddNoDup(newRect);
            }

            for (int i = 0; i < rect.ConnectedRects.Count; i++) {
                rect.ConnectedRects[i].ConnectedRects.Remove(rect);
                rect.ConnectedRects[i].ConnectedRects.AddNoDup(newRect);
            }
            // rect is a neighbour of this rect, so the first loop already put newRect into rect's
            // list, and the second loop then lists newRect as its own neighbour.
            newRect.ConnectedRects.Remove(newRect);
            return newRect;
        }

        /// <summary>
        /// Starts from the first point and repeatedly appends any remaining point that shares X or
        /// Z (within offset) with the last appended one. Example: (0,0),(2,1),(2,0),(0,1) becomes
        /// (0,0),(2,0),(2,1),(0,1). The input list is emptied as points are moved.
        /// </summary>
        private List<Vector3> SortXZSequence(List<Vector3> toSort, float offset = 0.03f) {
            var result = new List<Vector3>() {toSort[0]};
            toSort.RemoveAt(0);
            while (toSort.Count != 0) {
                for (int i = 0; i < toSort.Count; i++) {
                    if (toSort[i].IsXSame(result.LastOne(), offset) || toSort[i].IsZSame(result.LastOne(), offset)) {
                        result.Add(toSort[i]);
                        toSort.RemoveAt(i);
                        i--;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Points each interior connect point back at this rect, as needed after a merge builds a
        /// new rect.
        /// </summary>
        public void UpdateInRectPointRef() {
            for (int i = 0; i < InRectConPoints.Count; i++) {
                InRectConPoints[i].InRect = this;
            }
        }

        public void ShowRect() {
            for (int i = 0; i < Edges.Count; i++) {
                DebugOutput.ShowLine("Rect", Color.yellow, Edges[i].PointA, Edges[i].PointB);
            }
        }

        /// <summary>
        /// Draws the outline raised by upOffset along Y so it sits above other debug lines.
        /// </summary>
        public void ShowRectUp(float upOffset, Color color, string name = "Rect") {
            for (int i = 0; i < Edges.Count; i++) {
                DebugOutput.ShowLine(name, color,
                    Edges[i].PointA + Vector3.up * upOffset, 
                    Edges[i].PointB + Vector3.up * upOffset);
            }
        }

        public void ShowPointsInRect() {
            if (InRectConPoints.IsEmptyOrNull() == false) {
                for (int i = 0; i < InRectConPoints.Count; i++) {
                    InRectConPoints[i].Show();
                }
            }
        }

        public void ShowRectPower() {
            DebugOutput.ShowString(CurrentPower.ToString(), Center);
        }

        /// <summary>
        /// 获得所有：电器，与AreaRect在同一水平面的电器的，集合
        /// </summary>
        /// <returns></returns>
        public List<EntityBase> GetEntityOfInSidePoint() {
            // Distinct owning entities of the interior connect points.
            var result = new List<EntityBase>();
            for (int i = 0; i < InRectConPoints.Count; i++) {
                result.AddNoDup(InRectConPoints[i].EntityBelongsTo);
            }

            return result;
        }
        
        /// <summary>
        /// 获得包含在这个AreaRect中的点所属的回路Id
        /// </summary>
        /// <returns></returns>
        public List<int> GetInLoopId() {
            // Distinct loop ids of the interior connect points.
            var result = new List<int>();
            for (int i = 0; i < InRectConPoints.Count; i++) {
                result.AddNoDup(InRectConPoints[i].EleLoopId);
            }

            return result;
        }
        
        
        /// <summary>
        /// Looks up a recorded shared edge first, then matches corners, then reuses an own edge
        /// with the same ends, and only then creates a new edge; in every later case both rects end
        /// up holding the same edge object.
        /// </summary>
        public AreaRectEdge GetConnectRecEdge(AreaRect toCheck) {
            if (IsConnectTo(toCheck) == false) {
                return null;
            }

            if (Edges.IsEmptyOrNull() == false) {
                for (int i = 0; i < Edges.Count; i++) {
                    if (Edges[i].OnSideRects.Contains(toCheck)) {
                        return Edges[i];
                    }
                }
            } else {
                // A null Edges list is created here so the later stages can add to it.
                Edges = Edges.SaveInit();
            }

            var samePoints = new List<Vector3>();
            for (int i = 0; i < Points.Count; i++) {
                for (int j = 0; j < toCheck.Points.Count; j++) {
                    if (Geometric.IsClose(Points[i], toCheck.Points[j], 0.03f)) {
                        samePoints.Add(Points[i]);
                        // Break makes each corner of this rect count at most once, even if two
                        // corners of the other rect lie near it.
                        break;
                    }
                }
            }

            // Only a shared segment with two shared corners can become an edge; other counts
            // throw.
            if (samePoints.Count != 2) {
                throw new Exception($"Two connected AreaRect have {samePoints.Count} same points");
            }

            if (Edges.IsEmptyOrNull() == false) {
                for (int i = 0; i < Edges.Count; i++) {
                    if (Edges[i].IsSame(samePoints[0], samePoints[1], 0.01f)) {
                        Edges[i].OnSideRects = Edges[i].OnSideRects.SaveInit();
                        Edges[i].OnSideRects.AddNoDup(this);
                        Edges[i].OnSideRects.AddNoDup(toCheck);
                        for (int j = 0; j < toCheck.Edges.Count; j++) {
                            if (toCheck.Edges[j].IsSame(Edges[i], 0.01f)) {
                                // The neighbour's geometrically equal edge is replaced by this
                                // instance, so OnSideRects changes made through either rect are
                                // seen by both.
                                toCheck.Edges[j] = Edges[i];
                            }
                        }
                        return Edges[i];
                    }
                }
            }
            
            // No matching edge exists on this rect, so a new edge is built from the two shared
            // corners and added to both rects.
            var result = new AreaRectEdge();
            result.PointA = samePoints[0];
            result.PointB = samePoints[1];
            result.OnSideRects = result.OnSideRects.SaveInit();
            result.OnSideRects.Add(this);
            result.OnSideRects.Add(toCheck);
            if (toCheck.Edges.IsEmptyOrNull()) {
                toCheck.Edges = toCheck.Edges.SaveInit();
            }
            toCheck.Edges.Add(result);
            Edges.Add(result);
            return result;
        }

        /// <summary>
        /// Needs at least four points; edges already present, such as shared edges from
        /// GetConnectRecEdge, are kept, and only the missing sides are added.
        /// </summary>
        public void InitEdges() {
            if (Edges.IsEmptyOrNull()) {
                Edges = Edges.SaveInit();
            }

            var allEdge = new List<AreaRectEdge>();
            allEdge.Add(new AreaRectEdge() {PointA = Points[0], PointB = Points[1]});
            allEdge.Add(new AreaRectEdge() {PointA = Points[2], PointB = Points[1]});
            allEdge.Add(new AreaRectEdge() {PointA = Points[2], PointB = Points[3]});
            allEdge.Add(new AreaRectEdge() {PointA = Points[0], PointB = Points[3]});
            // Removes every candidate that matches an existing edge within 0.01, so a shared edge
            // is not added a second time.
            for (int i = 0; i < Edges.Count; i++) {
                for (int j = 0; j < allEdge.Count; j++) {
                    if (allEdge[j].IsSame(Edges[i], 0.01f)) {
                        allEdge.RemoveAt(j);
                        j--;
                    }
                }
            }
            
            Edges.Append(allEdge, false);
            // Each edge, old or new, is tagged with this rect as one of its sides.
            for (int i = 0; i < Edges.Count; i++) {
                if (Edges[i].OnSideRects.IsEmptyOrNull()) {
                    Edges[i].OnSideRects = new List<AreaRect>();
                }
                Edges[i].OnSideRects.AddNoDup(this);
            }
        }

        /// <summary>
        /// Starts the walk at PointA or PointB of startEdge, then appends each remaining edge that
        /// touches the current point and moves the current point to that edge's far end, so a
        /// closed four-edge outline comes back in perimeter order.
        /// </summary>
        public List<AreaRectEdge> GetEdgeSequence(AreaRectEdge startEdge, bool fromA) {
            var remainEdges = new List<AreaRectEdge>(Edges.ToArray());
            remainEdges.Remove(startEdge);
            var result = new List<AreaRectEdge>() {startEdge};
            var currentPoint = fromA ? startEdge.PointA : startEdge.PointB;
            while (remainEdges.Count != 0) {
                for (int i = 0; i < remainEdges.Count; i++) {
                    if (remainEdges[i].IsConnectTo(currentPoint, 0.01f)) {
                        result.Add(remainEdges[i]);
                        currentPoint = remainEdges[i].IsACloseTo(currentPoint) ? remainEdges[i].PointB : remainEdges[i].PointA;
                        remainEdges.RemoveAt(i);
                        i--;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sum of both step counts; with neither set it is 1998.
        /// </summary>
        public int GetAllStep() {
            return ToForceSupplyStep + ToWeakSupplyStep;
        }

        /// <summary>
        /// Gathers this node plus, by recursion, every allowed neighbour whose centre lies along
        /// onDir within a tolerance of 3, continuing from each. The result always starts with this
        /// node; with no such neighbour it is only this node.
        /// </summary>
        public List<IUndirectedVHPGraphNode> GetGraphNodesOnDir(Vector3 onDir, List<IUndirectedVHPGraphNode> canUse) {
            var currentResult = new List<IUndirectedVHPGraphNode>() {this};
            var haveDone = false;
            List<AreaRect> nextDo = new List<AreaRect>();
            // Neighbours outside canUse are dropped before the direction test.
            var canUseRect = ConnectedRects.GetListIntersection(canUse.ToType<IUndirectedVHPGraphNode, AreaRect>());
            for (int i = 0; i < canUseRect.Count; i++) {
                if (Geometric.IsDirSame(canUseRect[i].Center - Center, onDir, 3f)) {
                    haveDone = true;
                    nextDo.Add(canUseRect[i]);
                }
            }

            if (haveDone == false) {
                return currentResult;
            }
            
            for (int i = 0; i < nextDo.Count; i++) {
                currentResult.AppendNoDup(nextDo[i].GetGraphNodesOnDir(onDir, canUse));
            }

            return currentResult;
        }

        /// <summary>
        /// Four runs in the order forward, back, left, right; each run starts with this node.
        /// </summary>
        public List<List<IUndirectedVHPGraphNode>> GetGraphNodesOnDirBySequence(List<IUndirectedVHPGraphNode> canUse) {
            var forward = GetGraphNodesOnDir(Vector3.forward, canUse);
            var back = GetGraphNodesOnDir(Vector3.back, canUse);
            var left = GetGraphNodesOnDir(Vector3.left, canUse);
            var right = GetGraphNodesOnDir(Vector3.right, canUse);

            return new List<List<IUndirectedVHPGraphNode>>(){forward, back, left, right};
        }
        
        public List<IUndirectedVHPGraphNode> GetConnectedNodes(List<IUndirectedVHPGraphNode> canUse) {
            return ConnectedRects.ToType<AreaRect, IUndirectedVHPGraphNode>().GetListIntersection(canUse);
        }
        
        /// <summary>
        /// True when the straight runs from this node and from checkNode share a node, which means
        /// a path with at most one turn; since each run holds its own start node, a node lying on
        /// the other's run also counts.
        /// </summary>
        public bool IsLConnectTo(IUndirectedVHPGraphNode checkNode, List<IUndirectedVHPGraphNode> canUse) {
            var thisLineNodes = this.GetGraphNodesOnDirBySequence(canUse).ChangeIntoSingleList();
            var checkLineNodes = checkNode.GetGraphNodesOnDirBySequence(canUse).ChangeIntoSingleList();
            return thisLineNodes.IsListIntersectionExist(checkLineNodes);
        }
        
        /// <summary>
        /// Places each point in PointSeqFromAToB along its edge at even steps of Length / (count +
        /// 2) from PointA; points on that edge keep their real position. Example: length 6 with two
        /// points gives a step of 1.5, so positions 1.5 and 3.0 from PointA.
        /// </summary>
        public void ShowPointSeqOnEdge() {
            Dictionary<ConnectPoint, List<Vector3>> point2Point = new Dictionary<ConnectPoint, List<Vector3>>();
            foreach (var areaRectEdge in Edges) {

                Vector3 endPoint = areaRectEdge.PointA;
                
                float everyInterVal = areaRectEdge.Length / (areaRectEdge.PointSeqFromAToB.Count + 2);
                float currentInterVal = everyInterVal;
                foreach (var conPoint in areaRectEdge.PointSeqFromAToB) {
                    if (conPoint.OnEdge != areaRectEdge && conPoint.Connected.OnEdge != areaRectEdge) {
                        point2Point.AddOrNew(conPoint, endPoint + currentInterVal * (areaRectEdge.PointB - areaRectEdge.PointA).normalized, false);
                    }
                    else {
                        point2Point.AddOrNew(conPoint, conPoint.OnEdge == areaRectEdge ? conPoint.PointPosition : conPoint.Connected.PointPosition, false);
                    }

                    currentInterVal += everyInterVal;
                }
            }

            foreach (var pointPositions in point2Point) {
                // A point seen on only one edge gets its own position added (from this rect's side
                // of the pair), so a line can still be drawn to it, and its edge is highlighted.
                if (pointPositions.Value.Count == 1) {
                    if (pointPositions.Key.InRect == this) {
                        pointPositions.Value.Add(pointPositions.Key.PointPosition);
                        pointPositions.Key.OnEdge.Show(20);
                    }
                    else if (pointPositions.Key.Connected.InRect == this) {
                        pointPositions.Value.Add(pointPositions.Key.Connected.PointPosition);
                        pointPositions.Key.Connected.OnEdge.Show(20);
                    }
                }
            }
            
            // Each point's positions are drawn as one raised polyline coloured by its group type;
            // other types are white.
            foreach (var pointPositions in point2Point) {
                Color color;
                switch (pointPositions.Key.GroupType) {
                    case ConnectPointGroupType.ForceSupplyGroup:
                        color = Color.magenta;
                        break;
                    case ConnectPointGroupType.ForceUseGroup:
                        color = Color.yellow;
                        break;
                    case ConnectPointGroupType.WeakGroup:
                        color = Color.blue;
                        break;
                    default:
                        color = Color.white;
                        break;
                }
                DebugOutput.ShowLineUp("ShowInsideConDebug", color, 20, pointPositions.Value.ToArray());
            }
            
        }

        /// <summary>
        /// Same drawing as ShowPointSeqOnEdge, but the positions come from each edge's PointOnEdge
        /// map.
        /// </summary>
        public void ShowPointOnEdge() {
            Dictionary<ConnectPoint, List<Vector3>> point2Point = new Dictionary<ConnectPoint, List<Vector3>>();
            foreach (var areaRectEdge in Edges) {
                foreach (var pointOnEdge in areaRectEdge.PointOnEdge) {
                    point2Point.AddOrNew(pointOnEdge.Key, pointOnEdge.Value, false);
                }
            }

            foreach (var pointPositions in point2Point) {
                if (pointPositions.Value.Count == 1) {
                    if (pointPositions.Key.InRect == this) {
                        pointPositions.Value.Add(pointPositions.Key.PointPosition);
                    }
                    else if (pointPositions.Key.Connected.InRect == this) {
                        pointPositions.Value.Add(pointPositions.Key.Connected.PointPosition);
                    }
                }
            }

            foreach (var pointPositions in point2Point) {
                Color color;
                switch (pointPositions.Key.GroupType) {
                    case ConnectPointGroupType.ForceSupplyGroup:
                        color = Color.magenta;
                        break;
                    case ConnectPointGroupType.ForceUseGroup:
                        color = Color.yellow;
                        break;
                    case ConnectPointGroupType.WeakGroup:
                        color = Color.blue;
                        break;
                    default:
                        color = Color.white;
                        break;
                }
                DebugOutput.ShowLineUp("ShowInsideConDebug", color, 20, pointPositions.Value.ToArray());
            }
            
        }

        /// <summary>
        /// True as soon as one edge lies on the boundary of InArea.
        /// </summary>
        public bool IsOnBoundary(float offset = 0.01f) {
            foreach (var edge in Edges) {
                if (edge.IsOnAreaBoundary(InArea, offset)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Edges with an end within offset of the point; usually two at a corner.
        /// </summary>
        public List<AreaRectEdge> GetEdgeConnectToPoint(Vector3 point, float offset = 0.01f) {
            return Edges.FindBy(a => a.IsConnectTo(point, offset));
        }

        /// <summary>
        /// Takes the smallest step among neighbours and sets its own step to that plus one, only
        /// while its own is still 999 and the neighbour value is set. Example: neighbours holding 2
        /// and 999 give 3. One call looks only at direct neighbours, so steps reach farther rects
        /// only through further calls.
        /// </summary>
        public void UpdateRectStep() {
            var allConnectedRect = ConnectedRects;
            var nearestSupplyStep = Mathf.Min(allConnectedRect.GetValueFrom(a => a.ToForceSupplyStep, true, false).ToArray());
            var nearestWeakSupplyStep = Mathf.Min(allConnectedRect.GetValueFrom(a => a.ToWeakSupplyStep, true, false).ToArray());
            if (nearestSupplyStep != 999 && ToForceSupplyStep == 999) {
                ToForceSupplyStep = nearestSupplyStep + 1;
            }
            if (nearestWeakSupplyStep != 999 && ToWeakSupplyStep == 999) {
                ToWeakSupplyStep = nearestWeakSupplyStep + 1;
            }
        }
    }
}
