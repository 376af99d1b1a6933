using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Utility.UndirectedVHPGraph;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J8: rectangles of an area and a path through them. BreakAreaIntoRects reads only the area's
    /// points, so a hand-made room is an Area with its points.
    /// </summary>
    public class AreaRectTests
    {
        /// <summary>
        /// The living room of the example (x0..4, z0..4) with its north-east quarter walled off.
        /// </summary>
        private const string LRoom = "0,0,0;4,0,0;4,0,2;2,0,2;2,0,4;0,0,4";

        [Fact]
        public void PreparedRoomsStayWholeAndAnLShapedRoomIsCrossedThroughItsCorner()
        {
            var house = TestSetup.PreparedHouse();
            Assert.Equal(new[] { "0..4,0..4" }, Spans(house.GetAreaById("A1").BreakAreaIntoRects()));
            var bathroom = Assert.Single(house.GetAreaById("A2").BreakAreaIntoRects());
            Assert.Equal("4..7,0..4", Span(bathroom));
            Assert.Equal(4, bathroom.Edges.Count);
            Assert.Empty(bathroom.ConnectedRects);

            var rects = Break(LRoom);
            Assert.Equal(new[] { "0..2,0..2", "0..2,2..4", "2..4,0..2" }, Spans(rects));
            Assert.Equal(new[] { "2..4,0..2", "0..2,0..2", "0..2,2..4" }, PathOf(rects, "2..4,0..2", "0..2,2..4"));
        }

        [Fact]
        public void AnLIsCutAtItsInnerCornerWhicheverCornerIsMissing()
        {
            // The south-west, south-east and north-west quarters missing; the north-east one is
            // the job's room above. Each inner corner is cut toward other sides.
            Assert.Equal(new[] { "0..2,2..4", "2..4,0..2", "2..4,2..4" }, Spans(Break("0,0,2;2,0,2;2,0,0;4,0,0;4,0,4;0,0,4")));
            Assert.Equal(new[] { "0..2,0..2", "2..4,0..2", "2..4,2..4" }, Spans(Break("0,0,0;4,0,0;4,0,4;2,0,4;2,0,2;0,0,2")));
            Assert.Equal(new[] { "0..2,0..2", "0..2,2..4", "2..4,2..4" }, Spans(Break("0,0,0;2,0,0;2,0,2;4,0,2;4,0,4;0,0,4")));
        }

        [Fact]
        public void RectsThatDoNotLConnectAreJoinedThroughCutPoints()
        {
            // A U-shaped room: both arms reach the cut points on the east side.
            var u = Break("0,0,0;8,0,0;8,0,8;0,0,8;0,0,6;6,0,6;6,0,2;0,0,2");
            Assert.Equal(new[] { "0..6,0..2", "6..8,0..2", "6..8,2..6", "6..8,6..8", "0..6,6..8" }, PathOf(u, "0..6,0..2", "0..6,6..8"));

            // A long staircase: no cut point reaches both ends, so the middle is found between
            // the cut points nearest to each end. Its rects form one chain, so the path takes all.
            var stairs = Break("0,0,0;3,0,0;3,0,2;6,0,2;6,0,4;9,0,4;9,0,6;7.5,0,6;7.5,0,5;4.5,0,5;4.5,0,3;1.5,0,3;1.5,0,1;0,0,1");
            Assert.Equal(11, PathOf(stairs, "0..1.5,0..1", "7.5..9,5..6").Distinct().Count());
        }

        [Fact]
        public void MergingTwoRectsKeepsTheOuterCornersAndTheOtherNeighbours()
        {
            var rects = Break(LRoom);
            var corner = rects.Single(r => Span(r) == "0..2,0..2");
            var north = rects.Single(r => Span(r) == "0..2,2..4");
            var east = rects.Single(r => Span(r) == "2..4,0..2");

            var merged = corner.MergeWith(east);

            Assert.Equal("0..4,0..2", Span(merged));
            Assert.Equal(4, merged.Points.Count);
            Assert.Equal(4, merged.Edges.Count);
            Assert.Equal(new[] { north }, merged.ConnectedRects);
            Assert.Contains(merged, north.ConnectedRects);
        }

        [Fact]
        public void ADirectedPathKeepsTheStraightRunPastCandidatesThatDoNotTurnToTheTarget()
        {
            // A 5x4 area cut by hand into a ring: bottom row H, A, B; top row Qh, L1, L2, Qb. A
            // touches L1 and L2 only at corners. From H heading +x, A is the nearest node of the
            // run to L2 but cannot reach it with one turn; B can, up through Qb.
            var rects = new[] { "0,0,0;2,0,0;2,0,2;0,0,2", "2,0,0;4,0,0;4,0,2;2,0,2", "4,0,0;5,0,0;5,0,2;4,0,2",
                "0,0,2;2,0,2;2,0,4;0,0,4", "2,0,2;3,0,2;3,0,4;2,0,4", "3,0,2;4,0,2;4,0,4;3,0,4", "4,0,2;5,0,2;5,0,4;4,0,4" }
                .Select(r => Break(r).Single()).ToList();
            foreach (var r in rects) r.ConnectedRects = rects.Where(o => o != r && r.IsConnectTo(o)).ToList();
            foreach (var r in rects) foreach (var o in r.ConnectedRects) r.GetConnectRecEdge(o);

            var path = new UndirectedVHPGraph(rects.ToType<AreaRect, IUndirectedVHPGraphNode>())
                .GetPathFromTo(rects.Single(r => Span(r) == "0..2,0..2"), Vector3.right, rects.Single(r => Span(r) == "3..4,2..4"))
                .Cast<AreaRect>().ToList();

            Assert.Equal(new[] { "0..2,0..2", "2..4,0..2", "4..5,0..2", "4..5,2..4", "3..4,2..4" }, path.Select(Span));
        }

        [Fact]
        public void EdgesKnowTheirSideAndAPointFarFromTheEdgesUsesTheEdgeItIsOn()
        {
            var room = new Area("L", AreaType.LivingArea, LRoom.StringToVector3List(), 2.8f, 0f);
            room.ThisAreaRects = room.BreakAreaIntoRects();
            var corner = room.ThisAreaRects.Single(r => Span(r) == "0..2,0..2");
            var south = corner.Edges.Single(e => e.Center.z == 0f);
            var north = corner.Edges.Single(e => e.Center.z == 2f);
            Assert.True(corner.IsEdgeOnDown(south));
            Assert.False(corner.IsEdgeOnUp(south));

            // Registered on the south edge from the middle of the rect, 1 from every edge.
            var point = new ConnectPoint(new Vector3(1f, 0f, 1f), null, null, ConnectPointType.FORCEELE, room, 0) { InRect = corner };
            south.OnEdgePoints.Add(point);
            corner.InRectConPoints.Add(point);
            Assert.Same(south, point.GetOnEdge(false));
            point.MoveConnectPointTo(new Vector3(1f, 0f, 1.9f), corner);
            Assert.DoesNotContain(point, south.OnEdgePoints);
            Assert.Contains(point, north.OnEdgePoints);
        }

        private static List<AreaRect> Break(string points)
        {
            return new Area("L", AreaType.LivingArea, points.StringToVector3List(), 2.8f, 0f).BreakAreaIntoRects();
        }

        private static string Span(AreaRect rect)
        {
            return $"{rect.Points.Min(p => p.x)}..{rect.Points.Max(p => p.x)},{rect.Points.Min(p => p.z)}..{rect.Points.Max(p => p.z)}";
        }

        private static List<string> Spans(List<AreaRect> rects)
        {
            return rects.Select(Span).OrderBy(s => s).ToList();
        }

        /// <summary>
        /// The path between the rects with the given spans, checked to share an edge at every step.
        /// </summary>
        private static List<string> PathOf(List<AreaRect> rects, string from, string to)
        {
            var nodes = rects.ToType<AreaRect, IUndirectedVHPGraphNode>();
            var path = new UndirectedVHPGraph(nodes)
                .GetPathFromTo(rects.Single(r => Span(r) == from), rects.Single(r => Span(r) == to))
                .Cast<AreaRect>().ToList();
            for (int i = 0; i + 1 < path.Count; i++)
            {
                Assert.Contains(path[i].Edges, e => e.OnSideRects.Contains(path[i + 1]));
            }
            Assert.Equal(from, Span(path[0]));
            Assert.Equal(to, Span(path.Last()));
            return path.Select(Span).ToList();
        }
    }
}
