/*
 * Cleans hand-made segments, most of them placed at end-entity positions of the prepared house.
 * Water tests run WaterPathAfterBurner.CleanPath or Burn, or merge and cross checks on WaterPath.
 * They compare results through AssertSegments, which wants two-point segments in either direction
 * within 0.001. Electric tests run RemoveOverPaths, MergeConnectedPaths and CleanForVertPoint on
 * ElePath lists and compare exact point lists. A few list helpers are checked with strings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.AlgoMain.WaterAlgo;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Utility.PathCleaner;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J12 and J13: cleaning hand-made water pipes in the bathroom A2 and cables in the living
    /// room A1 of the prepared example house.
    /// </summary>
    public class PathCleanerTests
    {
        #region J12 water paths

        [Fact]
        public void CleanPathPrunesTheDeadEndMergesClosePointsAndDropsStraightPoints()
        {
            var house = TestSetup.PreparedHouse();

            // The output is broken into segments at each joint. The supply run splits at
            // Floor(supply), where the washer run branches, and the straight point (6.2, 0, 1) on
            // its way to joined disappears.
            var res = WaterPathAfterBurner.CleanPath(ColdNetwork(house), ColdPoints(house), TheType.ColdWaterPipe);

            AssertSegments(res, ExpectedCleanNetwork(house));
            Assert.All(res, p => Assert.Equal(TheType.ColdWaterPipe, p.PathType));
        }

        [Fact]
        public void CleanPathKeepsADeadEndThatEndsNearAKeyPoint()
        {
            var house = TestSetup.PreparedHouse();
            var keys = ColdPoints(house).Select(e => e.SimplePosition).ToList();
            Vector3 branch = V(5.6f, 0, 2), bend = V(5, 0, 2), stubEnd = V(5, 0, 1.5f);

            // The extra key at (5.03, 0, 1.5) lies 0.03 from the dead end's tip (5, 0, 1.5), and
            // that is enough to keep the stub.
            var kept = WaterPathAfterBurner.CleanPath(ColdNetwork(house), keys.Concat(new[] { V(5.03f, 0, 1.5f) }).ToList(), TheType.ColdWaterPipe);

            // With the stub kept, branch becomes a joint, so the outlet run from joined to the
            // outlet floor point comes out split there.
            Vector3 joined = V(5.605f, 0, 1.0025f), outletFloor = Floor(Outlet(house));
            AssertSegments(kept, SupplyToWasher(house).Concat(new[] { Floor(Supply(house)), joined, joined, branch, branch, outletFloor, outletFloor, Outlet(house), branch, bend, bend, stubEnd }).ToArray());
        }

        [Fact]
        public void CleanPathLinksAVerticalRunFromBelowTheFloorUpward()
        {
            // From the supply down the wall past a tee at 0.1 to a pipe 0.2 under the floor.
            Vector3 supply = V(6.88f, 0.3f, 1), tee = V(6.88f, 0.1f, 1), wallEnd = V(6.88f, 0.1f, 2.5f);
            Vector3 under = V(6.88f, -0.2f, 1), underEnd = V(5.5f, -0.2f, 1);
            // The second path starts at tee, part way along the first, so tee joins three runs: up
            // to the supply, along to wallEnd, and down under the floor.
            var paths = new List<WaterPath> { Cold(supply, tee, wallEnd), Cold(tee, under, underEnd) };

            var res = WaterPathAfterBurner.CleanPath(paths, new List<Vector3> { supply, wallEnd, underEnd }, TheType.ColdWaterPipe);

            // Nothing is pruned or merged away. Tee stays as a three-way joint and under stays as
            // the bend below the floor.
            AssertSegments(res, supply, tee, tee, wallEnd, tee, under, under, underEnd);
        }

        [Fact]
        public void BurnPrunesDeadEndsThatReachNoKeyPointAndKeepsThoseThatDo()
        {
            var house = TestSetup.PreparedHouse();
            Vector3 supply = Supply(house), outlet = Outlet(house), washer = Washer(house);
            Vector3 junction = Floor(supply), corner = V(supply.x, 0, washer.z), tee = V(5.6f, 0, 1);
            // Segments as the routing emits them: joints meet exactly, except one end 0.005 off.
            var segs = new List<WaterPath>
            {
                Cold(supply, junction), Cold(junction, corner), Cold(corner, Floor(washer)), Cold(Floor(washer), washer),
                Cold(junction, tee), Cold(V(5.605f, 0, 1), Floor(outlet)), Cold(Floor(outlet), outlet),
                Cold(tee, V(5.6f, 0, 0.5f)), Cold(V(5.6f, 0, 0.5f), V(5.2f, 0, 0.5f)),
            };

            // Burn takes key positions rather than entities. The stub from tee through (5.6, 0,
            // 0.5) to (5.2, 0, 0.5) reaches none of them, so both its segments go. The outlet
            // segment that starts 0.005 off tee comes out starting at tee itself, as the 0.001
            // match demands.
            var res = WaterPathAfterBurner.Burn(segs, new List<Vector3> { supply, washer, outlet }, TheType.ColdWaterPipe);

            AssertSegments(res, SupplyToWasher(house).Concat(new[] { junction, tee, tee, Floor(outlet), Floor(outlet), outlet }).ToArray());
        }

        [Fact]
        public void MeergeConnectedPathsJoinsTouchingWaterPathsButNotThroughATee()
        {
            var house = TestSetup.PreparedHouse();
            Vector3 supply = Supply(house), outlet = Outlet(house);
            Vector3 junction = Floor(supply), mid = V(6.2f, 0, 1), tee = V(5.6f, 0, 1);

            // The straight point mid drops out, and the result comes back as two-point segments
            // split at each remaining bend.
            var chain = new List<WaterPath> { Cold(supply, junction, mid), Cold(mid, tee, Floor(outlet), outlet) }.MeergeConnectedPaths(0.05f, false);
            // Three segments meet at mid, so it is a tee: it stays and all three segments are left
            // as they are.
            var atTee = new List<WaterPath> { Cold(junction, mid), Cold(mid, tee), Cold(mid, V(6.2f, 0, 2)) }.MeergeConnectedPaths(0.05f, false);
            // The gap from mid at x 6.2 to x 6.12 is 0.08, inside the 0.1 offset, so the two
            // segments become one from junction to tee.
            var wide = new List<WaterPath> { Cold(junction, mid), Cold(V(6.12f, 0, 1), tee) }.MeergeConnectedPaths(0.1f, false);

            AssertSegments(chain, supply, junction, junction, tee, tee, Floor(outlet), Floor(outlet), outlet);
            AssertSegments(atTee, junction, mid, mid, tee, mid, V(6.2f, 0, 2));
            AssertSegments(wide, junction, tee);
        }

        [Fact]
        public void IsCrossOnXZPlaneIsTrueOnlyForHorizontalSegmentsThatCross()
        {
            var pipe = Cold(V(5, 0, 1), V(6, 0, 1));

            // A segment across the middle of the pipe counts. A parallel one does not, nor one
            // that only meets the pipe's end at (6, 0, 1), nor a vertical rise at (5.5, 1) that
            // touches it.
            Assert.True(pipe.IsCrossOnXZPlane(Cold(V(5.5f, 0, 0.5f), V(5.5f, 0, 1.5f))));
            Assert.False(pipe.IsCrossOnXZPlane(Cold(V(5, 0, 2), V(6, 0, 2))));
            Assert.False(pipe.IsCrossOnXZPlane(Cold(V(6, 0, 1), V(6, 0, 2))));
            Assert.False(pipe.IsCrossOnXZPlane(Cold(V(5.5f, 0, 1), V(5.5f, 0.5f, 1))));
        }

        [Fact]
        public void GroupingFollowsChainsAndSortingKeepsRepeatedItems()
        {
            // Digits are compared by char subtraction. a1 and c3 differ by 2 but fall into one
            // group through b2, while x9 links to nothing. Members are sorted before comparing
            // because their order within a group is not checked.
            var groups = new List<string> { "a1", "c3", "b2", "x9" }.DividedToGroup((a, b) => System.Math.Abs(a[1] - b[1]) == 1);
            var first = new List<string> { "a", "b" };
            // Each item's distance is its length, so "a" at 1 comes before "bb" at 2.
            var sorted = new List<string> { "bb", "a", "bb" }.SortByDistanceFromCloseToFar("", (a, b) => b.Length);

            Assert.Equal(new[] { new[] { "a1", "b2", "c3" }, new[] { "x9" } }, groups.Select(g => g.OrderBy(s => s).ToArray()));
            // Lists of equal length compared pairwise, in order, with a case-blind test give true.
            Assert.True(first.IsListSeqSame(new List<string> { "A", "B" }, (a, b) => a.ToUpper() == b.ToUpper()));
            Assert.Equal(new[] { "a", "bb" }, sorted);
        }

        #endregion

        #region J13 electric paths

        [Fact]
        public void TouchingCablesMergeIntoOneAndACoveredCableIsRemoved()
        {
            var house = TestSetup.PreparedHouse();
            Vector3 box = house.GetEndEntityById("FB").Position, socket = house.GetEndEntityById("S1").Position;
            // Segments as the routing emits them, one of them lying on another.
            var paths = new List<ElePath>
            {
                Ele(1, box, V(0.12f, 0, 3)), Ele(1, V(0.12f, 0, 3), V(1, 0, 3)), Ele(1, V(0.5f, 0, 3), V(1, 0, 3)),
                Ele(1, V(1, 0, 3), V(2, 0, 3)), Ele(1, V(2, 0, 3), Floor(socket)), Ele(1, Floor(socket), socket),
            };

            // The segment from (0.5, 0, 3) to (1, 0, 3) lies on the one from (0.12, 0, 3) and is
            // removed first. The rest then chain end to end into one cable, and the straight point
            // (1, 0, 3) is dropped.
            var res = paths.RemoveOverPaths().MergeConnectedPaths(0.01f);

            Assert.Equal(new[] { box, V(0.12f, 0, 3), V(2, 0, 3), Floor(socket), socket }, Assert.Single(res).Points);
        }

        [Fact]
        public void MergeConnectedPathsJoinsOnlyCablesOfOneLoopWithinTheOffset()
        {
            Vector3 start = V(1, 0, 2), joint = V(3, 0, 2);

            // Loops 1 and 2 stay apart, while loop 0 joins loop 1 and keeps its corner at joint.
            var otherLoop = new List<ElePath> { Ele(1, start, joint), Ele(2, joint, V(3, 0, 1)) }.MergeConnectedPaths(0.01f);
            var noLoop = new List<ElePath> { Ele(1, start, joint), Ele(0, joint, V(3, 0, 1)) }.MergeConnectedPaths(0.01f);
            // With offset 0.1 the 0.08 gap closes, and the second cable's start (3.08, 0, 2) takes
            // the place of joint.
            var wide = new List<ElePath> { Ele(1, start, joint), Ele(1, V(3.08f, 0, 2), V(3.08f, 0, 1)) }.MergeConnectedPaths(0.1f);

            Assert.Equal(2, otherLoop.Count);
            Assert.Equal(new[] { start, joint, V(3, 0, 1) }, Assert.Single(noLoop).Points);
            Assert.Equal(new[] { start, V(3.08f, 0, 2), V(3.08f, 0, 1) }, Assert.Single(wide).Points);
        }

        [Fact]
        public void RemoveOverPathsDropsOnlyCablesWhollyOnAnotherAtTheSameHeight()
        {
            var trunk = Ele(1, V(0.12f, 0, 3), V(2, 0, 3), V(2, 0, 0.12f));
            var partly = Ele(1, V(1.5f, 0, 3), V(2.5f, 0, 3));
            var higher = Ele(1, V(0.5f, 0.3f, 3), V(1.5f, 0.3f, 3));
            var paths = new List<ElePath> { trunk, Ele(1, V(0.5f, 0, 3), V(1.5f, 0, 3)), partly, higher };

            // The segment from x 0.5 to 1.5 at z 3 lies wholly on trunk and is removed. partly
            // reaches x 2.5, past trunk's corner at x 2, and higher runs at y 0.3, so both stay,
            // in input order.
            Assert.Equal(new[] { trunk, partly, higher }, paths.RemoveOverPaths());
        }

        [Fact]
        public void CleanForVertPointSquaresTheDropsAndDropsStraightPoints()
        {
            // A socket-to-socket cable: down the wall from S1, along the floor, up to S2.
            Vector3 s1 = V(2, 0.3f, 0.12f), s2 = V(3.94f, 0.3f, 1);
            var cable = Ele(1, s1, V(2.02f, 0, 0.12f), V(3, 0, 0.12f), V(3.94f, 0, 0.12f), V(3.95f, 0, 1), s2);

            // The returned list is ignored. The asserts read cable.Points, so the call changes the
            // paths it is given.
            new List<ElePath> { cable }.CleanForVertPoint();

            // (2.02, 0, 0.12) moves under s1 to x 2 and (3.95, 0, 1) moves under s2 to x 3.94,
            // squaring both drops. (3, 0, 0.12) is dropped as a straight point between them.
            Assert.Equal(new[] { s1, V(2, 0, 0.12f), V(3.94f, 0, 0.12f), V(3.94f, 0, 1), s2 }, cable.Points);
        }

        [Fact]
        public void ACableUpToASocketAndBackDownTheSameRiserKeepsTheSocket()
        {
            Vector3 socket = V(2, 0.3f, 0.12f), riserFoot = V(2, 0, 0.12f);
            var paths = new List<ElePath> { Ele(1, V(1, 0, 0.12f), riserFoot, socket), Ele(1, socket, riserFoot, V(3.94f, 0, 0.12f)) };

            // The two paths meet at the socket. After merging, the socket stays between the two
            // riserFoot points even though the cable doubles back there.
            var res = paths.MergeConnectedPaths(0.01f).CleanForVertPoint();

            Assert.Equal(new[] { V(1, 0, 0.12f), riserFoot, socket, riserFoot, V(3.94f, 0, 0.12f) }, Assert.Single(res).Points);
        }

        [Fact]
        public void CablesOnTheWallOrDroppingFromItAreToldFromFloorCables()
        {
            // The first cable runs at 0.3 and 1.3 and the second drops from 0.3 to 0. Only the
            // third stays at y 0 throughout.
            Assert.True(Ele(1, V(2, 0.3f, 0.12f), V(2, 1.3f, 0.12f), V(3, 1.3f, 0.12f)).IsOnWallOrIsVert());
            Assert.True(Ele(1, V(2, 0.3f, 0.12f), V(2, 0, 0.12f)).IsOnWallOrIsVert());
            Assert.False(Ele(1, V(1, 0, 3), V(2, 0, 3), V(2, 0, 0.12f)).IsOnWallOrIsVert());
        }

        #endregion

        #region helpers

        private static Vector3 V(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        private static Vector3 Floor(Vector3 p)
        {
            return p.CloneXZ();
        }

        private static Vector3 Supply(DataContainer house)
        {
            return house.GetEndEntityById("CS").SimplePosition;
        }

        private static Vector3 Washer(DataContainer house)
        {
            return house.GetEndEntityById("HS_HotSupplyer's ColdConsumer").SimplePosition;
        }

        private static Vector3 Outlet(DataContainer house)
        {
            return house.GetEndEntityById("DC_Double's ColdConsumer").SimplePosition;
        }

        private static List<EndEntity> ColdPoints(DataContainer house)
        {
            // The three key entities of the cold network, in the order supply, washer, outlet.
            return new List<EndEntity> { house.GetEndEntityById("CS"), house.GetEndEntityById("HS_HotSupplyer's ColdConsumer"), house.GetEndEntityById("DC_Double's ColdConsumer") };
        }

        /// <summary>
        /// Cold pipes on the bathroom floor from the supply to the two cold outlets: a straight
        /// point at x 6.2, two ends 0.011 apart at (5.6, 1), and a two-segment dead end that
        /// leaves the outlet run at z 2.
        /// </summary>
        private static List<WaterPath> ColdNetwork(DataContainer house)
        {
            Vector3 supply = Supply(house), washer = Washer(house), outlet = Outlet(house);
            return new List<WaterPath>
            {
                Cold(supply, Floor(supply), V(6.2f, 0, 1), V(5.6f, 0, 1)),
                Cold(V(5.61f, 0, 1.005f), Floor(outlet), outlet),
                Cold(Floor(supply), V(supply.x, 0, washer.z), Floor(washer), washer),
                Cold(V(5.6f, 0, 2), V(5, 0, 2), V(5, 0, 1.5f)),
            };
        }

        /// <summary>
        /// The segment ends, two by two, of the pipe from the supply down to the floor and over to
        /// the washer outlet.
        /// </summary>
        private static Vector3[] SupplyToWasher(DataContainer house)
        {
            // corner takes the supply's x and the washer's z, so the floor run is an L: from under
            // the supply to corner, then on to under the washer.
            Vector3 supply = Supply(house), washer = Washer(house), corner = V(supply.x, 0, washer.z);
            return new[] { supply, Floor(supply), Floor(supply), corner, corner, Floor(washer), Floor(washer), washer };
        }

        /// <summary>
        /// The segment ends, two by two, that cleaning ColdNetwork leaves: the dead end is gone,
        /// the two close ends meet at their centre and the straight point is dropped.
        /// </summary>
        private static Vector3[] ExpectedCleanNetwork(DataContainer house)
        {
            // joined is the midpoint of (5.6, 0, 1) and (5.61, 0, 1.005): x is (5.6 + 5.61) / 2 =
            // 5.605 and z is (1 + 1.005) / 2 = 1.0025.
            Vector3 supply = Supply(house), outlet = Outlet(house), joined = V(5.605f, 0, 1.0025f);
            return SupplyToWasher(house).Concat(new[] { Floor(supply), joined, joined, Floor(outlet), Floor(outlet), outlet }).ToArray();
        }

        private static WaterPath Cold(params Vector3[] points)
        {
            return new WaterPath(points.ToList(), TheType.ColdWaterPipe);
        }

        private static ElePath Ele(int loopId, params Vector3[] points)
        {
            // Each cable gets one NormalEle line type. MergeConnectedPaths keeps loops 1 and 2
            // apart, so the loop id matters to merging.
            return new ElePath { Points = points.ToList(), InLoopId = loopId, LineTypes = new List<ElePath.LineType> { ElePath.LineType.NormalEle } };
        }

        /// <summary>
        /// The paths are exactly the two-point segments given by ends (pairs, either direction),
        /// each end within 0.001.
        /// </summary>
        private static void AssertSegments(List<WaterPath> paths, params Vector3[] ends)
        {
            // Works on a separate list of the point lists and removes each match, so an expected
            // pair listed twice needs two matching segments, and anything left over is reported as
            // extra. ends must have even length because ends[i + 1] is read for every even i.
            var left = paths.Select(p => p.Points).ToList();
            for (int i = 0; i < ends.Length; i += 2)
            {
                Vector3 a = ends[i], b = ends[i + 1];
                // Only two-point paths can match, so a result that is not split into segments
                // fails as missing.
                var match = left.FirstOrDefault(s => s.Count == 2 && (s[0].IsClose(a, 0.001f) && s[1].IsClose(b, 0.001f) || s[0].IsClose(b, 0.001f) && s[1].IsClose(a, 0.001f)));
                Assert.True(match != null, "missing " + a.Vector3ToString() + " - " + b.Vector3ToString() + " in " + string.Join(" | ", paths));
                left.Remove(match);
            }
            Assert.True(left.Count == 0, "extra " + string.Join(" | ", left.Select(s => s.Vector3ListToString())));
        }

        #endregion
    }
}
