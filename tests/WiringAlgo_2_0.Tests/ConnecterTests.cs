/*
 * Lays out pipe points and checks blocking on the prepared house from TestSetup. Boxes, the door
 * D1 and the partition W7 are laid out in two steps, first InitEleThroughOnSideOnEntity and then
 * InitPointsOnEntity, with each area's CloseConnecter mapping a pipe type to the entity it comes
 * from; the asserts then read the z values of PointsOnEntity for each pipe type. The last tests
 * check which socket points GetButtonToTop returns and when IsBlocked finds a door or window in a
 * run's way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J9: pipe points on doors, walls and boxes; blocking by doors and windows.
    /// </summary>
    public class ConnecterTests
    {
        [Fact]
        public void DoorWallAndBoxLayOutTheirPipePoints()
        {
            var house = TestSetup.PreparedHouse();
            var livingRoom = house.GetAreaById("A1");
            var bathroom = house.GetAreaById("A2");
            // The pipes come from the boxes in the living room and head into the bathroom.
            house.ForceBox.InitEleThroughOnSideOnEntity(livingRoom, 2, livingRoom, 0);
            house.WeakBox.InitEleThroughOnSideOnEntity(livingRoom, 0, livingRoom, 1);
            house.ForceBox.InitPointsOnEntity(livingRoom, 3, livingRoom, 0);
            // Set after the boxes are laid out and before the door and the partition below.
            livingRoom.CloseConnecter = new Dictionary<TheType, EntityBase> { { TheType.ForceElePipe, house.ForceBox }, { TheType.WeakElePipe, house.WeakBox } };
            var door = (Door)house.GetStructureEntityById("D1");
            var partition = house.GetWallById("W7");

            // The side is chosen first and the points are laid out second. In these tests the
            // second and fourth arguments equal the force and weak point counts asserted, here 2
            // and 1.
            door.InitEleThroughOnSideOnEntity(bathroom, 2, bathroom, 1);
            door.InitPointsOnEntity(bathroom, 2, bathroom, 1);
            partition.InitEleThroughOnSideOnEntity(bathroom, 2, bathroom, 1);
            partition.InitPointsOnEntity(bathroom, 2, bathroom, 1);

            // Three force points 0.03 apart, centred on z 3. Rounding to two places absorbs float
            // error in the spacing.
            Assert.Equal(new[] { 2.97f, 3f, 3.03f }, house.ForceBox.PointsOnEntity[TheType.ForceElePipe].Select(p => (float)System.Math.Round(p.z, 2)));
            // Both boxes are nearer the door's end toward the wall end (z 2.45): the weak pipe takes
            // the place 0.2 inside the opening, the force pipes follow past it.
            Assert.Equal(OnSideType.AtEndOrB, door.EleThroughOnSideMap[TheType.ForceElePipe]);
            // The force points sit 0.35 past the weak point, 2.25 - 1.9 = 0.35, and then 0.03
            // apart. The partition below shows the same steps at 3.8, 3.45 and 3.42.
            AssertPoints(new[] { 1.9f, 1.87f }, door.PointsOnEntity[TheType.ForceElePipe]);
            AssertPoints(new[] { 2.25f }, door.PointsOnEntity[TheType.WeakElePipe]);
            Assert.Equal(OnSideType.AtEndOrB, partition.EleThroughOnSideMap[TheType.WeakElePipe]);
            AssertPoints(new[] { 3.45f, 3.42f }, partition.PointsOnEntity[TheType.ForceElePipe]);
            AssertPoints(new[] { 3.8f }, partition.PointsOnEntity[TheType.WeakElePipe]);
        }

        [Fact]
        public void WallTakesEachPipeFromTheAreaItLeaves()
        {
            var house = TestSetup.PreparedHouse();
            var livingRoom = house.GetAreaById("A1");
            var bathroom = house.GetAreaById("A2");
            var partition = house.GetWallById("W7");
            // Force heads into the bathroom from the force box; weak heads into the living room
            // from the bathroom's east wall.
            livingRoom.CloseConnecter = new Dictionary<TheType, EntityBase> { { TheType.ForceElePipe, house.ForceBox } };
            bathroom.CloseConnecter = new Dictionary<TheType, EntityBase> { { TheType.WeakElePipe, house.GetWallById("W3") } };

            // Each pipe type gets its own area and a count of 1, and exactly one point per type is
            // expected.
            partition.InitPointsOnEntity(bathroom, 1, livingRoom, 1);

            Assert.Single(partition.PointsOnEntity[TheType.ForceElePipe]);
            Assert.Single(partition.PointsOnEntity[TheType.WeakElePipe]);
        }

        [Fact]
        public void AWallCrossedByOneKindOfPipeTakesItInsideItsEnd()
        {
            var house = TestSetup.PreparedHouse();
            var bathroom = house.GetAreaById("A2");
            var partition = house.GetWallById("W7");
            house.GetAreaById("A1").CloseConnecter = new Dictionary<TheType, EntityBase> { { TheType.ForceElePipe, house.ForceBox } };

            // Only the living room names a source and the weak count is 0. The two force points
            // land at 3.95 and 3.92, still 0.03 apart.
            partition.InitPointsOnEntity(bathroom, 2, bathroom, 0);

            AssertPoints(new[] { 3.95f, 3.92f }, partition.PointsOnEntity[TheType.ForceElePipe]);
        }

        [Fact]
        public void ABoxHandsOutItsTopPointsFirstWhenGoingTopDown()
        {
            var house = TestSetup.PreparedHouse();
            var socket = (BaseBox)house.GetEndEntityById("S2");
            var devices = new List<EntityBase> { house.GetEndEntityById("S1") };
            var top = socket.ConnectPoints[Index.BaseBoxUp];
            var bottom = socket.ConnectPoints[Index.BaseBoxDown];

            // Asked for as many points as each list holds, the call returns the bottom points when
            // the flag is true and the top ones when it is false. Ordering by z leaves the return
            // order unchecked.
            Assert.Equal(bottom.OrderBy(p => p.z), socket.GetButtonToTop(devices, bottom.Count, true).OrderBy(p => p.z));
            Assert.Equal(top.OrderBy(p => p.z), socket.GetButtonToTop(devices, top.Count, false).OrderBy(p => p.z));
        }

        [Fact]
        public void DoorsAndWindowsBlockOnlyRunsThroughThem()
        {
            var house = TestSetup.PreparedHouse();
            var door = (Door)house.GetStructureEntityById("D1");
            var socket = house.GetEndEntityById("S2");
            var window = new Window("WIN2", new Vector3(2f, 0.9f, 4f), "W5", new Vector3(2f, 1.5f, 4f), 1.2f, 1.2f);
            window.UpdateReference();
            var weakBox = house.WeakBox;

            // D1 blocks forward runs from S2 of 1.5 and 0.8, but not a backward run of 0.5 or S1's
            // run of 3 to the right.
            Assert.True(door.IsBlocked(socket, Vector3.forward, 0.1f, 1.5f, false));
            Assert.True(door.IsBlocked(socket, Vector3.forward, 0.1f, 0.8f, false));
            Assert.False(door.IsBlocked(socket, Vector3.back, 0.1f, 0.5f, false));
            Assert.False(door.IsBlocked(house.GetEndEntityById("S1"), Vector3.right, 0.1f, 3f, false));
            Assert.False(window.IsBlocked(weakBox, Vector3.left, 0.1f, 2f, false));
            // This changes the box's position in place. At height 1.2 the same run of 2 is
            // blocked, a run of 0.3 is clear, and a run of 0.35 with the last flag true is
            // blocked.
            weakBox.Position.y = 1.2f;
            Assert.True(window.IsBlocked(weakBox, Vector3.left, 0.1f, 2f, false));
            Assert.False(window.IsBlocked(weakBox, Vector3.left, 0.1f, 0.3f, false));
            Assert.True(window.IsBlocked(weakBox, Vector3.left, 0.1f, 0.35f, true));
        }

        /// <summary>
        /// Compares z values rounded to two places in any order, and requires every point to lie at
        /// x 4 within three decimal places.
        /// </summary>
        private static void AssertPoints(float[] expectedZ, List<Vector3> points)
        {
            Assert.Equal(expectedZ.OrderBy(z => z), points.Select(p => (float)System.Math.Round(p.z, 2)).OrderBy(z => z));
            Assert.All(points, p => Assert.Equal(4f, p.x, 3));
        }
    }
}
