/*
 * Models one straight edge between rect-shaped regions (AreaRect) for wiring, holding its two
 * endpoints, the rects on its sides, and per-ConnectPoint data on where points sit on, or pass
 * along, the edge. Geometry helpers answer sameness, parallelism, orientation and projection
 * questions, all measured against the direction PointA→PointB. Side-rect links can be detached and
 * reattached through RemoveConnectInfo and RestoreConnectInfo, which share a private backup list.
 * Point-sequence state must be filled first, through InitPointSeqRelated, SetExchange and
 * AddPointGoneThrough, before IsEdgeCanSetByRect, GetCanUseRect, GetSeqOfPointsOnEdge or
 * GetEdgePosPointMap read it. PopOutOnEdge turns the points routed along this edge into a rect
 * into per-point offsets, placing force loops before weak ones, spacing them by type-pair
 * distances, and finally squeezing them into half the rect's other dimension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WiringAlgo_2_0;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Utility;
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Utility.Extension;
using taltaria.Utility;

namespace WiringAlgo_2_0.Entity {
    /// <summary>
    /// The edge is directed from PointA to PointB, and every left/right decision in
    /// GetDirTowardRect, GetLeftPointWithForward and PopOutOnEdge takes its sense from that
    /// direction.
    /// </summary>
    public class AreaRectEdge {
        /// <summary>
        /// UNKNOWN is declared first, so it is the value (0) that a field of this enum holds until
        /// it is assigned.
        /// </summary>
        public enum WorldSpaceEdgeSpace {
            UNKNOWN,
            Forward,
            Back,
            Left,
            Right,
            Center,
        }

        public Vector3 PointA, PointB;
        /// <summary>
        /// AddOnEdge keeps this list free of duplicates, and UpdateHoverPoint builds EdgeHoverPoint
        /// from exactly these entries.
        /// </summary>
        public List<ConnectPoint> OnEdgePoints = new List<ConnectPoint>(); //注意通电点的权重,如果是主干入口一侧,pipe长度应该更短.

        /// <summary>
        /// Null until assigned from outside this class; the GetOnSideRect*Step methods,
        /// IsEdgeCanSetByRect and RemoveConnectInfo all read it directly.
        /// </summary>
        public List<AreaRect> OnSideRects; //不同的边可能会公用一个AreaRect
        /// <summary>
        /// GetGoThroughCount indexes this by ConnectPoint, so any point it looks up must have been
        /// in OnEdgePoints when UpdateHoverPoint last ran, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<ConnectPoint, Vector3> EdgeHoverPoint; //目前依赖于PointGoneTrough的计算.
        /// <summary>
        /// Set only by SetIthSet from the shared static counter.
        /// </summary>
        public int TheIthSet { get; private set; } //用于debug,区分每次需要set rect的edge.
        public bool IsSetted;
        /// <summary>
        /// Only RemoveConnectInfo fills this, so RestoreConnectInfo has something to restore only
        /// after at least one RemoveConnectInfo call.
        /// </summary>
        private List<AreaRect> backUpOnSideRect;
        /// <summary>
        /// Keys are always the GetHigher() form of a point; SetPointOnEdge keeps the first position
        /// stored, while ForceSetPointOnEdge goes through TrickyAdd without the ContainsKey guard.
        /// </summary>
        public Dictionary<ConnectPoint, Vector3> PointOnEdge = new Dictionary<ConnectPoint, Vector3>();

        //暂时不用错落式走电规划:!
        public List<ConnectPoint> PointSeqFromAToB;
        /// <summary>
        /// Filled by SetExchange with GetHigher() keys; GetEdgePosPointMap inverts it.
        /// </summary>
        public Dictionary<ConnectPoint, AreaRect.OnEdgePos> PointOnThisEdgePos;
        /// <summary>
        /// Not read or written by any other member of this class.
        /// </summary>
        public List<ConnectPoint> PowerSupplyForwardPoints = new List<ConnectPoint>();
        /// <summary>
        /// Exposed read-only as PointGoneThough; null until the first AddPointGoneThrough, and it
        /// holds GetHigher() forms with no duplicates.
        /// </summary>
        private List<ConnectPoint> _pointGoneThough; //在区域内通过的点.

        //static var
        public static int TheIthSetCounter = 1;

        /// <summary>
        /// Post-increment: the edge takes the current counter value and the counter moves on, so
        /// calls on two different edges give 1 and then 2.
        /// </summary>
        public void SetIthSet() {
            TheIthSet = TheIthSetCounter++;
        }

        public AreaRect SetByRect { get; private set; }

        public void SetRect(AreaRect toSet) {
            SetByRect = toSet;
        }

        public float Length => Vector3Extension.XYZDistance(PointA, PointB);

        /// <summary>
        /// IsEmptyOrNull is true both for null and for an empty list, so an empty list is replaced
        /// by SaveInit's result before the duplicate-free add.
        /// </summary>
        public void AddOnEdge(ConnectPoint p) {
            if (OnEdgePoints.IsEmptyOrNull()) OnEdgePoints = OnEdgePoints.SaveInit();

            OnEdgePoints.AddNoDup(p);
        }

        /// <summary>
        /// The dictionary is cleared instead of replaced once it exists, so any holder of the same
        /// instance sees the rebuilt content; Add would throw on a repeated key, which AddOnEdge's
        /// no-duplicate rule prevents.
        /// </summary>
        public void UpdateHoverPoint() {
            if (EdgeHoverPoint == null)
                EdgeHoverPoint = new Dictionary<ConnectPoint, Vector3>();
            else
                EdgeHoverPoint.Clear();

            for (var i = 0; i < OnEdgePoints.Count; i++) {
                // Each point maps to the hover point that Geometric.GetHoverPointOfLine returns
                // for the line through PointA and PointB.
                EdgeHoverPoint.Add(OnEdgePoints[i], Geometric.GetHoverPointOfLine(PointA, PointB, OnEdgePoints[i].PointPosition, 99f));
            }
        }

        public Vector3 Center => (PointA + PointB) * 0.5f;

        public float Width => Vector3.Distance(PointA, PointB);

        /// <summary>
        /// Builds both perpendicular candidates by turning A→B left and right, then returns
        /// whichever makes the smaller angle with the vector from the edge's center to the rect's
        /// center. With A=(0,0,0), B=(1,0,0) and a rect centered at (0.5,0,2), RectDir is (0,0,2),
        /// so the turned vector pointing toward +z wins. The result is not normalized.
        /// </summary>
        public Vector3 GetDirTowardRect(AreaRect rect) {
            var center = (PointA + PointB) * 0.5f;
            var RectDir = rect.Center - center;
            var forward = PointB - PointA;
            var toLeft = GeometricConstant.TurnLeft * forward;
            var toRight = GeometricConstant.TurnRight * forward;
            return Vector3.Angle(RectDir, toLeft) < Vector3.Angle(RectDir, toRight) ? toLeft : toRight;
        }

        /// <summary>
        /// Returns the endpoint whose direction from the edge's center is closer in angle to
        /// forward turned left; PopOutOnEdge uses it as the origin for its left-to-right ordering.
        /// </summary>
        public Vector3 GetLeftPointWithForward(Vector3 forward) {
            var toBasePoint = GeometricConstant.TurnLeft * forward;
            var center = Center;
            var centerToA = PointA - center;
            var centerToB = PointB - center;

            return Vector3.Angle(toBasePoint, centerToA) < Vector3.Angle(toBasePoint, centerToB) ? PointA : PointB;
        }

        /// <summary>
        /// Order-independent: the edges match whether a pairs with PointA and b with PointB or the
        /// other way round, each within offset.
        /// </summary>
        public bool IsSame(Vector3 a, Vector3 b, float offset = 0.01f) {
            return Geometric.IsClose(a, PointA, offset) && Geometric.IsClose(b, PointB, offset)
                || Geometric.IsClose(b, PointA, offset) && Geometric.IsClose(a, PointB, offset);
        }

        public bool IsSame(AreaRectEdge toCheck, float offset = 0.01f) {
            return IsSame(toCheck.PointA, toCheck.PointB, offset);
        }

        /// <summary>
        /// True when a lies within offset of either endpoint; the edge overload below uses the
        /// default 0.01 for both checks.
        /// </summary>
        public bool IsConnectTo(Vector3 a, float offset = 0.01f) {
            return a.IsClose(PointA, offset) || a.IsClose(PointB, offset);
        }

        public bool IsConnectTo(AreaRectEdge edge) {
            return IsConnectTo(edge.PointA) || IsConnectTo(edge.PointB);
        }

        /// <summary>
        /// Compares XZ distances only, so height is ignored; on an exact tie it returns false, so
        /// the point counts as closer to PointB.
        /// </summary>
        public bool IsPointACloseToP(Vector3 p) {
            return (p.XZDistance(PointA) < p.XZDistance(PointB));
        }

        /// <summary>
        /// default(Vector3) serves as the "no result" value: when the segment projection returns
        /// it, the line projection is tried instead and accepted only within 0.05 of an endpoint;
        /// otherwise the zero vector is returned to the caller.
        /// </summary>
        public Vector3 GetHoverPointOnSegment(Vector3 ori) {
            var hoverPoint = Geometric.GetHoverPoint(PointA, PointB, ori);
            if (hoverPoint.Equals(default(Vector3))) {
                hoverPoint = Geometric.GetHoverPointOfLine(PointA, PointB, ori);
                if (hoverPoint.IsClose(PointA, 0.05f) || hoverPoint.IsClose(PointB, 0.05f))
                    return hoverPoint;
                return default(Vector3);
            }
            return hoverPoint;
        }

        public Vector3 GetHoverPointOnLine(Vector3 ori) {
            return GetSimpleHoverPointOfLine(ori);
        }

        /// <summary>
        /// When Geometric judges x (or z) equal, the projected coordinate is replaced by ori's own
        /// value, so for an axis-aligned edge the result carries ori's exact coordinate instead of
        /// a recomputed one that may differ by floating-point drift.
        /// </summary>
        public Vector3 GetSimpleHoverPointOfLine(Vector3 ori) {
            var res = Geometric.GetHoverPointOfLine(PointA, PointB, ori);

            if (ori.IsXSame(res)) res.x = ori.x;

            if (ori.IsZSame(res)) res.z = ori.z;

            return res;
        }

        /// <summary>
        /// Used as the label text by Show.
        /// </summary>
        public override string ToString() {
            return Center + "-[ " + PointA + "->" + PointB + "]";
        }

        public bool IsParallelWith(Vector3 a, Vector3 b) {
            // The direction of the given pair runs b→a while this edge's runs A→B.
            return Geometric.IsDirParallel(a - b, PointB - PointA);
        }

        public bool IsParallelWith(AreaRectEdge edge) {
            return IsParallelWith(edge.PointA, edge.PointB);
        }

        /// <summary>
        /// Draws each half separately, green from PointA to the center and cyan from PointB to the
        /// center, so the two ends can be told apart.
        /// </summary>
        public void Show(int upOffset = 10) {
            DebugOutput.ShowLineUp(this.ToString(), Color.green, upOffset, PointA, Center);
            DebugOutput.ShowLineUp(this.ToString(), Color.cyan, upOffset, PointB, Center);
        }

        /// <summary>
        /// Only parallel edges qualify. If the other edge spans a range of x, its endpoint x values
        /// must match this edge's, in either pairing; the same test then runs on z. Example: this
        /// (0,0,0)-(4,0,0) and edge (0,0,3)-(4,0,3) are parallel with matching x values, so the
        /// result is true even though z differs.
        /// </summary>
        public bool IsEdgeLike(AreaRectEdge edge, float offset = 0.01f) {
            if (IsParallelWith(edge)) {
                if (!edge.PointA.IsXSame(edge.PointB, offset)) {
                    if (edge.PointA.IsXSame(this.PointA, offset) && edge.PointB.IsXSame(this.PointB, offset)) return true;
                    if (edge.PointB.IsXSame(this.PointA, offset) && edge.PointA.IsXSame(this.PointB, offset)) return true;
                }

                if (!edge.PointA.IsZSame(edge.PointB, offset)) {
                    if (edge.PointA.IsZSame(this.PointA, offset) && edge.PointB.IsZSame(this.PointB, offset)) return true;
                    if (edge.PointB.IsZSame(this.PointA, offset) && edge.PointA.IsZSame(this.PointB, offset)) return true;
                }
            }

            return false;
        }

        public bool IsEdgeInSameRect(AreaRectEdge edge) {
            // True when at least one rect appears in both edges' OnSideRects.
            return OnSideRects.IsListIntersectionExist(edge.OnSideRects);
        }

        /// <summary>
        /// Walks every side of the area's polygon, including the closing side from the last point
        /// back to the first, and counts sides parallel to this edge that touch it, either through
        /// an endpoint lying almost on the side or through a shared vertex. At least two such sides
        /// are required, so touching a single side gives false.
        /// </summary>
        public bool IsOnAreaBoundary(Area areaToCheck, float offset = 0.01f) {
            // Works on a deep clone, so the area's own point list is left unchanged.
            var areaPoints = areaToCheck.Points.DeepClone();
            var touchingParallelSideCount = 0;


            for (var i = 0; i < areaPoints.Count; i++) {
                var edgePointAIndex = i;
                var edgePointBIndex = (i + 1) % areaPoints.Count;

                var a = areaPoints[edgePointAIndex];
                var b = areaPoints[edgePointBIndex];

                //看是不是平行.
                if (IsParallelWith(a, b)) {
                    if (Geometric.IsPointAlmostOnSegment(a, b, offset, PointA) || Geometric.IsPointAlmostOnSegment(a, b, offset, PointB) ||
                        a.IsClose(PointB, offset) || a.IsClose(PointA, offset) ||
                        b.IsClose(PointA, offset) || b.IsClose(PointB, offset)) {
                        touchingParallelSideCount++;
                    }
                }
            }

            return touchingParallelSideCount >= 2;
        }

        /// <summary>
        /// Returns four corners of a box around the edge, in ring order: left past B, left past A,
        /// right past A, right past B. With A=(0,0,0) and B=(10,0,0), forwardDis is 10.55 and
        /// horizontalDis is 1.02, so the box overhangs each end by 0.55 and sits 1.02 times the
        /// turned unit vector out to each side.
        /// </summary>
        public List<Vector3> GetExceptionShowPoints() {
            var edgeDir = (PointB - PointA).normalized;
            var leftDir = GeometricConstant.TurnLeft * edgeDir;
            var rightDir = GeometricConstant.TurnRight * edgeDir;
            var forwardDis = PointA.XZDistance(PointB) * 1.05f + 0.05f;
            var horizontalDis = PointA.XZDistance(PointB) * 0.1f + 0.02f;
            return new List<Vector3>() {
                PointA + edgeDir * forwardDis + leftDir * horizontalDis,
                PointB - edgeDir * forwardDis + leftDir * horizontalDis,
                PointB - edgeDir * forwardDis + rightDir * horizontalDis,
                PointA + edgeDir * forwardDis + rightDir * horizontalDis
            };
        }

        /// <summary>
        /// The two minimums are taken separately and can come from different rects: rects (force 2,
        /// weak 5) and (force 3, weak 1) give 2 + 1 = 3.
        /// </summary>
        public int GetOnSideRectStep() {
            var rectForceMin = Mathf.Min(OnSideRects.GetValueFrom(a => a.ToForceSupplyStep).ToArray());
            var rectWeakMin = Mathf.Min(OnSideRects.GetValueFrom(a => a.ToWeakSupplyStep).ToArray());
            return rectForceMin + rectWeakMin;
        }

        public int GetOnSideRectForceStep() {
            return Mathf.Min(OnSideRects.GetValueFrom(a => a.ToForceSupplyStep).ToArray());
        }

        public int GetOnSideRectWeakStep() {
            return Mathf.Min(OnSideRects.GetValueFrom(a => a.ToWeakSupplyStep).ToArray());
        }

        /// <summary>
        /// Snapshots OnSideRects first, then for each side rect drops every side rect from its
        /// ConnectedRects and drops this edge from its Edges. Removal is by rect, not by edge, so
        /// two side rects lose their link to each other even if they also touch through some other
        /// edge. The list is cleared only after the loop, so iteration is not disturbed.
        /// </summary>
        public void RemoveConnectInfo() {
            backUpOnSideRect = OnSideRects.DeepClone();
            foreach (var rect in OnSideRects) {
                rect.ConnectedRects.RemoveList(OnSideRects);
                rect.Edges.Remove(this);
            }

            OnSideRects.Clear();
        }

        /// <summary>
        /// Re-adds all backed-up rects to each rect's ConnectedRects, then takes the rect itself
        /// back out so no rect ends up listing itself. The backup is cloned again on assignment, so
        /// one backup can serve repeated remove/restore cycles.
        /// </summary>
        public void RestoreConnectInfo() {
            OnSideRects = backUpOnSideRect.DeepClone();
            foreach (var rect in OnSideRects) {
                rect.ConnectedRects.AppendNoDup(OnSideRects);
                rect.ConnectedRects.Remove(rect);
                rect.Edges.AddNoDup(this);
            }
        }

        /// <summary>
        /// These eight tests check the vector between the endpoints against a world axis; the Up
        /// and Down variants use Vector3.forward and Vector3.back, so on the XZ plane "up" means
        /// +z.
        /// </summary>
        public bool IsAOnLeft() {
            return Geometric.IsDirParallel(PointA - PointB, Vector3.left);
        }

        public bool IsAOnRight() {
            return Geometric.IsDirParallel(PointA - PointB, Vector3.right);
        }

        public bool IsBOnLeft() {
            return Geometric.IsDirParallel(PointB - PointA, Vector3.left);
        }

        public bool IsBOnRight() {
            return Geometric.IsDirParallel(PointB - PointA, Vector3.right);
        }

        public bool IsAOnUp() {
            return Geometric.IsDirParallel(PointA - PointB, Vector3.forward);
        }

        public bool IsAOnDown() {
            return Geometric.IsDirParallel(PointA - PointB, Vector3.back);
        }

        public bool IsBOnUp() {
            return Geometric.IsDirParallel(PointB - PointA, Vector3.forward);
        }

        public bool IsBOnDown() {
            return Geometric.IsDirParallel(PointB - PointA, Vector3.back);
        }

        /// <summary>
        /// Same test as IsPointACloseToP: XZ distance only, with ties going to PointB.
        /// </summary>
        public bool IsACloseTo(Vector3 p) {
            return (p.XZDistance(PointA) < p.XZDistance(PointB));
        }

        public List<ConnectPoint> PointGoneThough => _pointGoneThough;

        //当init的时候一定要先InitPointSeqRelated初始化
        public void InitPointSeqRelated() {
            // A collection that exists but is empty is also replaced by a new instance; a
            // populated one is kept as it is.
            if (PointSeqFromAToB.IsEmptyOrNull()) PointSeqFromAToB = new List<ConnectPoint>();

            if (PointOnThisEdgePos.IsEmptyOrNull()) PointOnThisEdgePos = new Dictionary<ConnectPoint, AreaRect.OnEdgePos>();
        }

        /// <summary>
        /// Returns false when rect is not a side rect or nothing passes through this edge.
        /// Otherwise it copies PointGoneThough, removes every point found in the PointSeqFromAToB
        /// of the rect's other edges, and succeeds only if nothing is left. Example: gone-through
        /// {p1,p2}; if other edges' sequences hold both, the result is true, but if p2 lies on no
        /// other edge, it is false.
        /// </summary>
        public bool IsEdgeCanSetByRect(AreaRect rect) {
            if (!OnSideRects.Contains(rect) || PointGoneThough.IsEmptyOrNull()) return false;

            if (PointGoneThough.Count == PointSeqFromAToB.Count) return false; //由于BUG问题,可能会引发系统判断失误,当前面板上所有点都已经入线段了,但是实际上该线段是不用的.

            //注意,一定是该矩形中所有PointGoneThru都connect上,才能证明该边可以被该矩形使用.
            var theOtherEdges = rect.Edges.DeepClone();
            theOtherEdges.Remove(this);
            var pointGoneThroughCopy = PointGoneThough.DeepClone();
            foreach (var edge in theOtherEdges) {
                pointGoneThroughCopy.RemoveList(edge.PointSeqFromAToB);
            }

            if (pointGoneThroughCopy.Count == 0) return true;
            return false;
        }

        /// <summary>
        /// Collects every side rect that IsEdgeCanSetByRect accepts and returns the one with the
        /// smallest ToForceSupplyStep (steps 4 and 2 give the step-2 rect), or null if none
        /// qualifies. List.Sort is not stable, so among equal steps the chosen rect is not fixed by
        /// list order.
        /// </summary>
        public AreaRect GetCanUseRect() {
            var allRect = OnSideRects;
            var res = new List<AreaRect>();
            for (int i = 0; i < allRect.Count; i++) {
                if (IsEdgeCanSetByRect(allRect[i])) {
                    res.AddNoDup(allRect[i]);
                }
            }

            res.Sort((a, b) => {
                return (a.ToForceSupplyStep - b.ToForceSupplyStep);
            });

            if (res.Count > 0) return res[0];
            return null;
        }

        /// <summary>
        /// Starts at PointA and walks the rect's edges that touch the current point, skipping edges
        /// already visited. The walk continues only while exactly one new edge touches the point,
        /// so it stops at a branch or a dead end. Each visited edge's sequence is oriented away
        /// from the current point and appended without duplicates; the result keeps, in walk order,
        /// only points that pass through this edge. This edge's own sequence is never added.
        /// </summary>
        public List<ConnectPoint> GetSeqOfPointsOnEdge(AreaRect rect) {
            var traversedEdge = new List<AreaRectEdge>() { this };
            var traversedPoint = PointA;
            var pointsOnPipeline = new List<ConnectPoint>();
            var findNextEdge = rect.GetEdgeConnectToPoint(traversedPoint);
            findNextEdge.RemoveList(traversedEdge);
            while (findNextEdge.Count == 1) {
                traversedEdge.AppendNoDup(findNextEdge);
                // The entry end of the next edge is whichever endpoint is closer in XZ to the
                // current point; the far endpoint becomes the next current point, and the sequence
                // is reversed when entering at B so it still runs in walk order.
                var isFromA = findNextEdge[0].IsPointACloseToP(traversedPoint);
                traversedPoint = isFromA ? findNextEdge[0].PointB : findNextEdge[0].PointA;
                var pointSequence = findNextEdge[0].PointSeqFromAToB.DeepClone();
                if (!isFromA) pointSequence.Reverse();

                pointsOnPipeline.AppendNoDup(pointSequence);
                findNextEdge = rect.GetEdgeConnectToPoint(traversedPoint);
                findNextEdge.RemoveList(traversedEdge);
            }

            var res = new List<ConnectPoint>();
            for (int i = 0; i < pointsOnPipeline.Count; i++) {
                if (PointGoneThough.Contains(pointsOnPipeline[i]))
                    res.AddNoDup(pointsOnPipeline[i]);
            }

            return res;
        }

        /// <summary>
        /// Stores the GetHigher() form, so two points sharing the same higher point are recorded
        /// once.
        /// </summary>
        public void AddPointGoneThrough(ConnectPoint p) {
            if (_pointGoneThough == null)
                _pointGoneThough = new List<ConnectPoint>();
            _pointGoneThough.AddNoDup(p.GetHigher());
        }

        public void SetExchange(AreaRect.OnEdgePos pos, ConnectPoint p) {
            if (PointOnThisEdgePos == null)
                PointOnThisEdgePos = new Dictionary<ConnectPoint, AreaRect.OnEdgePos>();
            // Keyed by GetHigher(), matching how GetEdgePosPointMap and the other per-point maps
            // here are keyed.
            PointOnThisEdgePos.TrickyAdd(p.GetHigher(), pos);
        }

        /// <summary>
        /// Inverts PointOnThisEdgePos into position → points, then rebuilds each group in
        /// PointSeqFromAToB order, dropping points missing from the sequence. Example: {p3→P, p1→P,
        /// p2→Q} with sequence [p1,p2,p3] gives P:[p1,p3] and Q:[p2].
        /// </summary>
        public Dictionary<AreaRect.OnEdgePos, List<ConnectPoint>> GetEdgePosPointMap() {
            var resTmp = new Dictionary<AreaRect.OnEdgePos, List<ConnectPoint>>();
            foreach (var kv in PointOnThisEdgePos) {
                resTmp.AddOrNew(kv.Value, kv.Key);
            }

            // The keys are copied to a list before the loop writes back into resTmp, so the
            // dictionary is not changed while its own key collection is being enumerated.
            foreach (var key in resTmp.Keys.ToList()) {
                var listTmp = resTmp[key];
                var listResSort = new List<ConnectPoint>();
                for (int i = 0; i < PointSeqFromAToB.Count; i++) {
                    if (listTmp.Contains(PointSeqFromAToB[i]))
                        listResSort.Add(PointSeqFromAToB[i]);
                }

                resTmp[key] = listResSort;
            }


            return resTmp;
        }

        public void SetPointOnEdge(ConnectPoint p, Vector3 pos) {
            if (!PointOnEdge.ContainsKey(p.GetHigher()))
                PointOnEdge.Add(p.GetHigher(), pos);
        }

        public void ForceSetPointOnEdge(ConnectPoint p, Vector3 pos) {
            PointOnEdge.TrickyAdd(p.GetHigher(), pos);
        }

        /// <summary>
        /// The null-conditional calls let this run before any initialization; instances are kept
        /// and only emptied, while OnEdgePoints, EdgeHoverPoint and OnSideRects are left untouched.
        /// </summary>
        public void ClearInfoOfPoints() {
            PointOnEdge?.Clear();
            PointSeqFromAToB?.Clear();
            PointOnThisEdgePos?.Clear();
            PointGoneThough?.Clear();
        }

        /// <summary>
        /// True only when both points are in the A→B sequence and point1 comes strictly earlier; a
        /// missing point gives IndexOf's not-found result, which is checked against
        /// FixedConstant.Illegal, and passing the same point twice gives false.
        /// </summary>
        public bool IsPoint1MorOnASide(ConnectPoint point1, ConnectPoint point2) {
            var point1Index = GetPointIndexInSeq(point1);
            var point2Index = GetPointIndexInSeq(point2);
            if (point1Index == FixedConstant.Illegal || point2Index == FixedConstant.Illegal) return false;
            return point1Index < point2Index;
        }

        public int GetPointIndexInSeq(ConnectPoint point1) {
            return PointSeqFromAToB.IndexOf(point1);
        }

        /// <summary>
        /// The projection must lie on the segment within 0.01, while the distance test uses checkP
        /// itself (not its projection), which must be more than MinWorkingOffset from both
        /// endpoints in XZ.
        /// </summary>
        public bool IsPointOnEdgeAndNotInMinWorkingDis(Vector3 checkP) {
            Vector3 closePoint = GetSimpleHoverPointOfLine(checkP);
            return Geometric.IsPointAlmostOnSegment(PointA, PointB, 0.01f, closePoint) && (checkP.XZDistance(PointA) > EngineeringConstant.MinWorkingOffset && checkP.XZDistance(PointB) > EngineeringConstant.MinWorkingOffset);
        }

        /// <summary>
        /// Unsigned XZ distance from PointA to the projection, so a projection lying beyond A also
        /// gives a positive value.
        /// </summary>
        public float GetPointDisFromA(Vector3 pos) {
            return PointA.XZDistance(GetSimpleHoverPointOfLine(pos));
        }

        /// <summary>
        /// Not a tolerance match: this is true whenever edge.PointA is nearer to this PointA than
        /// to this PointB.
        /// </summary>
        public bool IsASame(AreaRectEdge edge) {
            return IsACloseTo(edge.PointA);
        }

        /// <summary>
        /// Returns each point's offset from the edge for routing into rectToPipe; null or empty
        /// input returns an empty map. Points are ordered from the left endpoint, relative to the
        /// direction toward the rect, and placed in stages: same-edge pairs, then different-edge
        /// force points, then different-edge weak points. Each placement reads the offsets already
        /// in res, so later points stack outside earlier ones; checkGood then caps the results.
        /// </summary>
        public Dictionary<ConnectPoint, float> PopOutOnEdge(List<ConnectPoint> pointsToPop, AreaRect rectToPipe, bool useInnerEdge = true) {
            if (pointsToPop.IsEmptyOrNull()) return new Dictionary<ConnectPoint, float>();
            var selfDir = GetDirTowardRect(rectToPipe);
            // Sorted by the XZ distance between each point's projection on the edge line and the
            // left endpoint, giving the left-to-right list that GetPopOffset splits on.
            var pipeThisEdgePoint = DistanceUtility.SortByDistanceFromCloseToFar(pointsToPop, GetLeftPointWithForward(selfDir), (cp, p) => GetSimpleHoverPointOfLine(cp.PointPosition).XZDistance(p));

            // Records whether each point's connection vector lies to the left of the direction
            // into the rect; this decides both the processing order and which side GetPopOffset
            // inspects.
            var pointToLeft = new Dictionary<ConnectPoint, bool>();
            foreach (var cp in pointsToPop) {
                var con = cp.Connected.PointPosition - cp.PointPosition;
                pointToLeft.Add(cp, Geometric.IsOnLeft(selfDir, con));
            }

            var res = new Dictionary<ConnectPoint, float>();
            var goThroughCountOfPoint = new Dictionary<ConnectPoint, int>();
            var theSameEdgePoint = new List<ConnectPoint>();
            var pointsOnDifferentEdge = new List<ConnectPoint>();
            var tmpVertical = new List<ConnectPoint>();
            // Points whose connection runs parallel to the into-rect direction are moved out, with
            // i-- so the element shifted into slot i is not skipped; they receive MinWorkingOffset
            // at the end and never block others in GetPopOffset.
            for (int i = 0; i < pipeThisEdgePoint.Count; i++) {
                var p = pipeThisEdgePoint[i];
                var dir = p.Connected.PointPosition - p.PointPosition;
                if (dir.IsDirParallel(selfDir)) {
                    tmpVertical.Add(pipeThisEdgePoint[i]);
                    pipeThisEdgePoint.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < pipeThisEdgePoint.Count; i++) {
                // Classified by whether both ends of the connection lie on the same edge, using
                // the inner or outer edge as chosen by useInnerEdge.
                if (pipeThisEdgePoint[i].GetOnEdge(useInnerEdge) == pipeThisEdgePoint[i].Connected.GetOnEdge(useInnerEdge)) {
                    theSameEdgePoint.AddNoDup(pipeThisEdgePoint[i]);
                }
                else {
                    pointsOnDifferentEdge.AddNoDup(pipeThisEdgePoint[i]);
                }
            }

            //得到哪些点有多次穿越该区域才能抵达
            for (int i = 0; i < theSameEdgePoint.Count; i++) {
                // Each same-edge point gets a crossing count, which orders the pair placement
                // below (lowest count first); GetGoThroughCount needs EdgeHoverPoint filled on the
                // involved edges.
                goThroughCountOfPoint.Add(theSameEdgePoint[i], GetGoThroughCount(theSameEdgePoint[i], rectToPipe, useInnerEdge));
            }

            //排序这些穿越的顺序
            var DependentPoints = goThroughCountOfPoint.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value).Keys.ToList();
            // Regroups into force ids then weak ids while keeping the ascending count order within
            // each group.
            DependentPoints = SortForceFirst(DependentPoints);
            // Each iteration removes both the point and its partner, so every pair is placed once,
            // with both ends receiving the same offset.
            while (DependentPoints.Count != 0) {
                var selfPoint = DependentPoints[0];
                var TheOther = selfPoint.Connected;
                DependentPoints.Remove(selfPoint);
                DependentPoints.Remove(TheOther);
                // The pair's own side is passed as thisToLeft, and res holds every offset placed
                // so far.
                var offset = GetPopOffset(this, selfPoint, TheOther, pointToLeft[selfPoint], res, pipeThisEdgePoint, pointToLeft, theSameEdgePoint, useInnerEdge);
                if (selfPoint.GetOnEdge(useInnerEdge) == TheOther.GetOnEdge(useInnerEdge)) {
                    //当且仅当两点在一条边上的时候,才需要确保互相可以交错.
                    res.TrickyAdd(selfPoint, offset, true);
                    res.TrickyAdd(TheOther, offset, true);
                }
                else {
                    res.TrickyAdd(selfPoint, offset, true);
                }
            }

            //先处理力元件所有的点：
            var allDifferentPointDic = pointsOnDifferentEdge.FindBy(a => LoopIdDispatcher.IsForceId(a.EleLoopId)).DivideBy(a => pointToLeft[a]);
            // Left-turning force points are placed in left-to-right order and right-turning ones
            // in reverse (below), so on each side placement starts from the end of the edge the
            // points turn toward, and points farther from that end stack outward.
            var allDifferentPointListToLeft = allDifferentPointDic[true];
            for (int i = 0; i < allDifferentPointListToLeft.Count; i++) {
                var target = allDifferentPointListToLeft[i];
                var con = target.Connected;
                var isToLeft = pointToLeft[target];
                res.TrickyAdd(target, GetPopOffset(this, target, con, isToLeft, res, pipeThisEdgePoint, pointToLeft, theSameEdgePoint, useInnerEdge), true);
            }

            var allDifferentPointListToRight = allDifferentPointDic[false];
            for (int i = allDifferentPointListToRight.Count - 1; i >= 0; i--) {
                var target = allDifferentPointListToRight[i];
                var con = target.Connected;
                var isToLeft = pointToLeft[target];
                res.TrickyAdd(target, GetPopOffset(this, target, con, isToLeft, res, pipeThisEdgePoint, pointToLeft, theSameEdgePoint, useInnerEdge), true);
            }

            //强力元件处理完毕,处理弱力元件
            var allDifferentWeakPointDic = pointsOnDifferentEdge.FindBy(a => LoopIdDispatcher.IsWeakId(a.EleLoopId)).DivideBy(a => pointToLeft[a]);
            // Weak points go after all force points, so their offsets are computed on top of the
            // force offsets already in res.
            var allDifferentWeakPointListToLeft = allDifferentWeakPointDic[true];
            for (int i = 0; i < allDifferentWeakPointListToLeft.Count; i++) {
                var target = allDifferentWeakPointListToLeft[i];
                var con = target.Connected;
                var isToLeft = pointToLeft[target];
                res.TrickyAdd(target, GetPopOffset(this, target, con, isToLeft, res, pipeThisEdgePoint, pointToLeft, theSameEdgePoint, useInnerEdge), true);
            }

            var allDifferentWeakPointListToRight = allDifferentWeakPointDic[false];
            for (int i = allDifferentWeakPointListToRight.Count - 1; i >= 0; i--) {
                var target = allDifferentWeakPointListToRight[i];
                var con = target.Connected;
                var isToLeft = pointToLeft[target];
                res.TrickyAdd(target, GetPopOffset(this, target, con, isToLeft, res, pipeThisEdgePoint, pointToLeft, theSameEdgePoint, useInnerEdge), true);
            }
            //弱力元件处理完毕.

            for (int i = 0; i < tmpVertical.Count; i++) {
                // Plain Add is enough here because these points were removed from the ordered list
                // earlier and never entered res.
                res.Add(tmpVertical[i], EngineeringConstant.MinWorkingOffset);
            }

            // Adjusts res in place before it is returned.
            checkGood(res, this, rectToPipe);
            return res;
        }

        /// <summary>
        /// The limit is half the rect's other dimension. If any offset exceeds it and count ×
        /// ElePipeTrueOffset still fits below it, offsets are reassigned from 0.03 in steps of
        /// ElePipeTrueOffset, keeping their ascending order; otherwise every offset becomes 0.03.
        /// Example: limit 1.0 with a step of 0.1 and offsets 0.2, 1.2, 0.5 gives 0.03, 0.23, 0.13.
        /// </summary>
        private void checkGood(Dictionary<ConnectPoint, float> popMap, AreaRectEdge edge, AreaRect rect) {
            //需要处理的问题,对于偶数的backofffset
            var max = GetOtherEdgeLength(edge, rect) * 0.5f;
            var allCp = popMap.Keys.ToList();
            bool isAnyOverHalf = false;
            foreach (var cp in allCp) {
                if (popMap[cp] > max) isAnyOverHalf = true;
            }

            if (isAnyOverHalf) {
                if (popMap.Count * EngineeringConstant.ElePipeTrueOffset < max) {
                    var start = 0.03f;
                    allCp = allCp.OrderBy(a => popMap[a]).ToList();
                    foreach (var cp in allCp) {
                        popMap[cp] = start;
                        start += EngineeringConstant.ElePipeTrueOffset;
                    }
                }
                else {
                    allCp = allCp.OrderByDescending(a => popMap[a]).ToList();
                    foreach (var cp in allCp) {
                        popMap[cp] = 0.03f;
                    }
                }
            }
        }

        /// <summary>
        /// An edge matching the short side within 0.01 yields the long side's length, anything else
        /// yields the short side's length: in a 2×6 rect, an edge of 2 gives 6 and an edge of 6
        /// gives 2; a square returns its side either way.
        /// </summary>
        private float GetOtherEdgeLength(AreaRectEdge edge, AreaRect rectToPipe) {
            var longEdgeLength = rectToPipe.GetLongEdge().Length;
            var shortEdgeLength = rectToPipe.GetShortEdge().Length;
            if (Math.Abs(edge.Length - shortEdgeLength) < 0.01f) {
                return longEdgeLength;
            }
            else {
                return shortEdgeLength;
            }
        }

        private bool IsTwoPointOnParallelEdge(ConnectPoint a, ConnectPoint b, bool useInnerEdge) {
            // Compares the parallelism of the two points' edges, chosen by useInnerEdge.
            return a.GetOnEdge(useInnerEdge).IsParallelWith(b.GetOnEdge(useInnerEdge));
        }

        /// <summary>
        /// Stable two-pass partition, force ids first and weak ids second; duplicates collapse, and
        /// a point that is neither force nor weak is left out of the result.
        /// </summary>
        private List<ConnectPoint> SortForceFirst(List<ConnectPoint> toSort) {
            var res = new List<ConnectPoint>();
            for (int i = 0; i < toSort.Count; i++) {
                if (LoopIdDispatcher.IsForceId(toSort[i].EleLoopId))
                    res.AddNoDup(toSort[i]);
            }

            for (int i = 0; i < toSort.Count; i++) {
                if (LoopIdDispatcher.IsWeakId(toSort[i].EleLoopId))
                    res.AddNoDup(toSort[i]);
            }

            return res;
        }

        /// <summary>
        /// Returns at least MinWorkingOffset, raised to the largest "placed offset +
        /// DistanceOffset.DefaultMapping[own type][other type]" among placed points that block
        /// thisP. Which points block depends on whether thisP's partner sits on a different edge
        /// (first branch) or the same edge (second branch). Only points already in offsetMap count,
        /// so processing order shapes the result.
        /// </summary>
        private float GetPopOffset(AreaRectEdge onEdge, ConnectPoint thisP, ConnectPoint endP, bool thisToLeft,
            Dictionary<ConnectPoint, float> offsetMap, List<ConnectPoint> pointFromLeftToRight,
            Dictionary<ConnectPoint, bool> toLeftMap, List<ConnectPoint> onSameEdge, bool useInnerEdge) {
            // Both ends are projected onto this edge's line, and the left-to-right list is split
            // at thisP; the code treats the first part as the left side and the second as the
            // right, swapping them when thisP turns right.
            if (thisP.GetOnEdge(useInnerEdge) != endP.GetOnEdge(useInnerEdge)) {
                var thisPHoverPoint = Geometric.GetHoverPointOfLine(onEdge.PointA, onEdge.PointB, thisP.PointPosition);
                var endPHoverPoint = Geometric.GetHoverPointOfLine(onEdge.PointA, onEdge.PointB, endP.PointPosition);
                var breaked = pointFromLeftToRight.BreakInto(thisP, false);

                //把自己删了.
                for (int i = 0; i < breaked.Count; i++) {
                    breaked[i].Remove(thisP);
                }

                var thisSide = breaked[0];
                var endSide = breaked[1];
                if (!thisToLeft) {
                    thisSide = breaked[1];
                    endSide = breaked[0];
                }

                // On the side being turned toward, points whose own partners are on another edge
                // and which turn the same way are treated as blocking.
                var forbidPoints = new List<ConnectPoint>();
                for (int i = 0; i < endSide.Count; i++) {
                    if (!endSide[i].Connected.GetOnEdge(useInnerEdge).Equals(endSide[i].GetOnEdge(useInnerEdge)) && (toLeftMap[endSide[i]] == thisToLeft))
                        forbidPoints.Add(endSide[i]);
                }

                // Own-side points count only if they lie within 0.1 of the span between the two
                // projections.
                thisSide = thisSide.FindBy(a => Geometric.IsPointAlmostOnSegment(thisPHoverPoint, endPHoverPoint, 0.1f, a.PointPosition)); //解除死锁的机会.

                var blockingPoints = new List<ConnectPoint>();
                blockingPoints.AppendNoDup(forbidPoints);
                blockingPoints.AppendNoDup(thisSide);
                // Unplaced points are dropped, since only offsets already in offsetMap can push
                // this one outward.
                blockingPoints = blockingPoints.GetListIntersection(offsetMap.Keys.ToList());
                var maxOffsetOfType = new Dictionary<TheType, float>();
                var oppositeType = new List<TheType>();
                for (int i = 0; i < blockingPoints.Count; i++) {
                    var theType = blockingPoints[i].GetTheType();
                    var pairThisTypeMaxValue = maxOffsetOfType.SaveGet(theType);
                    // The ContainsKey test makes sure the first point of each type is always
                    // recorded, whatever SaveGet returns for a missing key; later points of that
                    // type replace it only with a larger offset.
                    if (offsetMap.SaveGet(blockingPoints[i]) > pairThisTypeMaxValue || !maxOffsetOfType.ContainsKey(theType)) {
                        maxOffsetOfType.TrickyAdd(theType, offsetMap.SaveGet(blockingPoints[i]), true);
                        oppositeType.AddNoDup(theType);
                    }
                }

                var selfTheType = thisP.GetTheType();
                var final = EngineeringConstant.MinWorkingOffset;
                for (int i = 0; i < oppositeType.Count; i++) {
                    // Adds the spacing required between this point's type and the blocking type,
                    // then keeps the largest result. Example: a blocking max of 0.2 with a mapping
                    // of 0.05 gives 0.25, kept if above the current final.
                    maxOffsetOfType[oppositeType[i]] += DistanceOffset.DefaultMapping[selfTheType][oppositeType[i]];
                    if (maxOffsetOfType[oppositeType[i]] > final) final = maxOffsetOfType[oppositeType[i]];
                }

                // Every placed point whose projected span on the edge covers the projection of
                // thisP or of its partner also pushes the offset; since each candidate is compared
                // against the running maximum, the descending order does not change the result.
                var placedPointsByOffset = pointFromLeftToRight.FindBy(a => offsetMap.ContainsKey(a)).OrderByDescending(a => offsetMap.SaveGet(a)).ToList();
                foreach (var pointToCount in placedPointsByOffset) {
                    // GetHoverPointOnSegment can return the zero vector when a position projects
                    // off the segment and not near an endpoint.
                    var hoverPointOfPointToCountStart = onEdge.GetHoverPointOnSegment(pointToCount.PointPosition);
                    var hoverPointOfPointToCountEnd = onEdge.GetHoverPointOnSegment(pointToCount.Connected.PointPosition);
                    if (Geometric.IsPointAlmostOnSegment(hoverPointOfPointToCountStart, hoverPointOfPointToCountEnd, 0.01f, onEdge.GetHoverPointOnSegment(thisP.PointPosition))
                        || Geometric.IsPointAlmostOnSegment(hoverPointOfPointToCountStart, hoverPointOfPointToCountEnd, 0.01f, onEdge.GetHoverPointOnSegment(thisP.Connected.PointPosition))) {
                        var valueOfPointToCount = offsetMap.SaveGet(pointToCount);
                        var typeOftheCountPoint = pointToCount.GetTheType();
                        valueOfPointToCount += DistanceOffset.DefaultMapping[selfTheType][typeOftheCountPoint];

                        if (valueOfPointToCount > final) {
                            final = valueOfPointToCount;
                        }
                    }
                }

                return final;
            }
            else {
                // Same-edge branch: the list is split at each end, and the code keeps, for each
                // end, the first part that does not contain the other end.
                var breaked = pointFromLeftToRight.BreakInto(thisP, false);
                var breaked2 = pointFromLeftToRight.BreakInto(endP, false);

                //寻找应该的开头,应该和自己社么类型无关?(应该有关,因为会插空穿过某些类型,会影响某些特定的类型):
                List<ConnectPoint> selfSide = null;
                for (int i = 0; i < breaked.Count; i++) {
                    if (!breaked[i].Contains(endP)) {
                        selfSide = breaked[i];
                        break;
                    }
                }

                List<ConnectPoint> oppositeSide = null;
                for (int i = 0; i < breaked2.Count; i++) {
                    if (!breaked2[i].Contains(thisP)) {
                        oppositeSide = breaked2[i];
                        break;
                    }
                }

                // Reached when neither split yields a part free of the other end.
                if (selfSide == null || oppositeSide == null) throw new FatalError("[RectInSidePath] Cant find points on edge when poping out");

                selfSide.Remove(thisP);
                oppositeSide.Remove(endP);

                //寻找相同类型
                var pointOnDifferentFace = new List<List<ConnectPoint>>();
                for (int i = 0; i < selfSide.Count; i++) {
                    if (oppositeSide.Contains(selfSide[i].Connected)) {
                        pointOnDifferentFace.Add(new List<ConnectPoint>() { selfSide[i], selfSide[i].Connected });
                    }
                }

                //选取两个点之间相互投影的点
                var indexOfSelfP = pointFromLeftToRight.IndexOf(thisP);
                var indexOfEndP = pointFromLeftToRight.IndexOf(endP);
                if (indexOfSelfP > indexOfEndP) {
                    var swapTmp = indexOfEndP;
                    indexOfEndP = indexOfSelfP;
                    indexOfSelfP = swapTmp;
                }

                var pointBetween = new List<ConnectPoint>();
                for (int i = indexOfSelfP; i < indexOfEndP; i++) {
                    pointBetween.Add(pointFromLeftToRight[i]);
                }

                pointBetween.Remove(thisP);
                pointBetween.Remove(endP);

                //计算最终值
                var selfType = thisP.GetTheType();
                var oppositeEdgeType = TheType.UnKnown;
                Dictionary<TheType, float> existingOppositeMaxValue = new Dictionary<TheType, float>();
                var existingOfType = new List<TheType>();


                for (int i = 0; i < pointOnDifferentFace.Count; i++) {
                    //从另一表面找类型上的突出.
                    oppositeEdgeType = pointOnDifferentFace[i][0].GetTheType();
                    if (offsetMap.ContainsKey(pointOnDifferentFace[i][0])) {
                        var eraseMaxValue = existingOppositeMaxValue.SaveGet(oppositeEdgeType);
                        if (offsetMap.SaveGet(pointOnDifferentFace[i][0]) > eraseMaxValue || !existingOppositeMaxValue.ContainsKey(oppositeEdgeType)) {
                            existingOppositeMaxValue.TrickyAdd(oppositeEdgeType, offsetMap.SaveGet(pointOnDifferentFace[i][0]), true);
                            existingOfType.AddNoDup(oppositeEdgeType);
                        }
                    }
                }

                for (int i = 0; i < pointBetween.Count; i++) {
                    if (offsetMap.ContainsKey(pointBetween[i])) {
                        oppositeEdgeType = pointBetween[i].GetTheType();
                        var eraseMaxValue = existingOppositeMaxValue.SaveGet(oppositeEdgeType);
                        if (offsetMap.SaveGet(pointBetween[i]) > eraseMaxValue || !existingOppositeMaxValue.ContainsKey(oppositeEdgeType)) {
                            existingOppositeMaxValue.TrickyAdd(oppositeEdgeType, offsetMap.SaveGet(pointBetween[i]), true);
                            existingOfType.AddNoDup(oppositeEdgeType);
                        }
                    }
                }

                //存在了若干偏差,最大值是最多值,计算下最终值:
                var finalValue = EngineeringConstant.MinWorkingOffset;
                for (int i = 0; i < existingOfType.Count; i++) {
                    existingOppositeMaxValue[existingOfType[i]] += DistanceOffset.DefaultMapping[selfType][existingOfType[i]];
                    if (existingOppositeMaxValue[existingOfType[i]] > finalValue) finalValue = existingOppositeMaxValue[existingOfType[i]];
                }

                return finalValue;
            }
        }

        /// <summary>
        /// Builds a (point, partner) pair for every related point of the rect, drops pairs that
        /// share a point with an earlier one and pairs that include fromP or toP. For each
        /// remaining pair, ends lying on fromP's edge have their hover points tested against the
        /// span between fromP's and toP's hover points. The value returned is needGoTimes, the
        /// running count of such ends across all pairs, so one pair with both ends inside the span
        /// adds 2.
        /// </summary>
        private int GetGoThroughCount(ConnectPoint fromP, AreaRect rect, bool useInner) {
            var toP = fromP.Connected;
            //首先得到整个矩形平行的点对.
            var allPointPair = new List<List<ConnectPoint>>();
            foreach (var relatedPoint in rect.AllRelatedConPoints) {
                allPointPair.Add(new List<ConnectPoint>() { relatedPoint, relatedPoint.Connected });
            }

            allPointPair.RemoveAllDup((a, b) => { return a.IsListIntersectionExist(b); }); //内外边的点互相连接的点被除去,相连接的意思是如果一个点的连接出现了相同的点就erase.

            //然后判断AB两点之间的面积有几个,只有方向相同的才算.
            allPointPair = allPointPair.RemoveAllDup((a, b) => { return a.IsListValueSame(b); }).RemoveBy(a => {
                return a.ContainsAny(fromP, toP);
            });

            int needGo = 0;
            // Both lookups read EdgeHoverPoint, so UpdateHoverPoint must already have run on both
            // edges with these points in OnEdgePoints.
            var insideRectArea = new List<Vector3>() { fromP.GetOnEdge(useInner).EdgeHoverPoint[fromP], toP.GetOnEdge(useInner).EdgeHoverPoint[toP] }; //第一个点需要穿越边的次数即为外接边数量.
            var allPossiblePointOnLine = new List<Vector3>();
            int needGoTimes = 0;
            for (int i = 0; i < allPointPair.Count; i++) {
                allPossiblePointOnLine.Clear();
                if (allPointPair[i][0].GetOnEdge(useInner) == fromP.GetOnEdge(useInner)) allPossiblePointOnLine.Add(allPointPair[i][0].GetOnEdge(useInner).EdgeHoverPoint[allPointPair[i][0]]);
                if (allPointPair[i][1].GetOnEdge(useInner) == fromP.GetOnEdge(useInner)) allPossiblePointOnLine.Add(allPointPair[i][1].GetOnEdge(useInner).EdgeHoverPoint[allPointPair[i][1]]);
                for (int j = 0; j < allPossiblePointOnLine.Count; j++) {
                    if (Geometric.IsPointAlmostOnSegment(insideRectArea[0], insideRectArea[1], 0.01f, allPossiblePointOnLine[j])) needGoTimes++;
                }

                if (needGoTimes % 2 != 0) {
                    needGo++;
                }
            }

            return needGoTimes;
        }
    }
}
