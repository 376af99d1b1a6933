/*
 * Checks the example house after TestSetup.PreparedHouse has run the start on house.json and
 * handed back the DataContainer singleton. The areas covered are links between walls, areas and
 * entities, dissolved connect walls, water point counts and splits, electric box preparation, and
 * custom loop order. PreparedHouse resets the singletons first, so a change one test makes, such
 * as a socket's wall or the ConnectWallIdMap, never reaches the next. Two tests instead run their
 * own house files through TestSetup.Run and then read DataContainer.Instance, which that run has
 * refilled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Domain;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Utility;
using WiringAlgo_2_0.Utility.Extension;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J4 to J7: the example house after the start's preparation steps.
    /// </summary>
    public class PreparationTests
    {
        [Fact]
        public void ReferencesAreLinkedAndPointsFindTheirWallAndRoom()
        {
            var house = TestSetup.PreparedHouse();
            var livingRoom = house.GetAreaById("A1");
            var bathroom = house.GetAreaById("A2");
            var partition = house.GetWallById("W7");

            // Assert.Same checks identity, so these pass only if ids were resolved to the
            // container's own wall and area objects.
            var socket = house.GetEndEntityById("S1");
            Assert.Same(house.GetWallById("W1"), socket.OnWall);
            Assert.Same(livingRoom, socket.InArea);
            Assert.Same(livingRoom, partition.OnWallLeftArea);
            Assert.Same(bathroom, partition.OnWallRightArea);
            // W7, the partition, starts at the south joint where W1 and W2 meet and ends at the
            // north one where W4 and W5 meet.
            Assert.Equal(new[] { "W1", "W2" }, partition.WallAtStart.GetIds());
            Assert.Equal(new[] { "W4", "W5" }, partition.WallAtEnd.GetIds());
            // The point is 0.5 from W3, which runs along x=7; its height of 0.3 does not stop the
            // match.
            Assert.Equal("W3", house.GetClosestWallSeg(new Vector3(6.5f, 0.3f, 2f)).Id);
            // x=5 lies east of the partition at x=4, so the point is in the bathroom, while
            // (9,0,9) is outside both rooms and gives null rather than a nearest area.
            Assert.Equal("A2", house.GetAreaPointIn(new Vector3(5f, 0f, 1f)).Id);
            Assert.Equal("A1", house.GetAreaPointIn(new Vector3(1f, 0f, 1f)).Id);
            Assert.Null(house.GetAreaPointIn(new Vector3(9f, 0f, 9f)));
            // Just outside the south side and the closing west side of the living room.
            Assert.Equal("A1", house.GetAreaPointIn(new Vector3(1f, 0f, -0.02f)).Id);
            // 0.02 outside an edge still counts as inside, also on the side from the last point
            // back to the first.
            Assert.Equal("A1", house.GetAreaPointIn(new Vector3(-0.02f, 0f, 1f)).Id);
            // The walls come back as W2, W5 and not in the order the ids were asked.
            Assert.Equal(new[] { "W2", "W5" }, house.GetWallsById(new List<string> { "W5", "W2" }).GetIds());
        }

        [Fact]
        public void ConnectWallDissolvesAndWallsGetTheirCorners()
        {
            var house = TestSetup.PreparedHouse();

            // C1, the file's connect wall, is no longer a wall; its walls W1, W2 and W7 instead
            // share the point (4,0,0).
            Assert.Null(house.GetWallById("C1"));
            Vector3 joint = new Vector3(4f, 0f, 0f);
            Assert.Equal(joint, house.GetWallById("W1").WallEndPoint);
            Assert.Equal(joint, house.GetWallById("W2").WallStartPoint);
            Assert.Equal(joint, house.GetWallById("W7").WallStartPoint);
            Assert.Equal(new[] { "W2", "W7" }, house.GetWallById("W1").WallAtEndId);
            // The living room still has four points once the joint is dissolved.
            Assert.Equal(4, house.GetAreaById("A1").Points.Count);

            var walls = house.AllSegments;
            // UpdateWallInfo takes the list by ref and fills each wall's WallBtnPoints outline.
            WallPointCalculater.UpdateWallInfo(ref walls, 0f);
            var outline = house.GetWallById("W1").WallBtnPoints;
            // The expected points lie 0.12 either side of W1's line at z=0; the inner face stops
            // at x=3.94 while the outer face reaches x=4.
            Assert.Equal(6, outline.Count);
            Assert.Equal(Vector3.zero, outline[0]);
            Assert.Contains(outline, p => p.IsClose(new Vector3(0.12f, 0f, 0.12f), 0.001f));
            Assert.Contains(outline, p => p.IsClose(new Vector3(3.94f, 0f, 0.12f), 0.001f));
            Assert.Contains(outline, p => p.IsClose(new Vector3(4f, 0f, -0.12f), 0.001f));
        }

        [Fact]
        public void JointOfOffsetWallsBecomesAWallBetweenTheRooms()
        {
            // Mirror of the example in z, with the bathroom's south wall 0.1 off the living
            // room's: the connect wall's walls meet at two points, and a wall is made between them.
            var errors = TestSetup.Run(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "offset-joint-house.json")).ErrorJsonData;
            // ErrorJsonData is an array only when the run recorded errors, so false here means a
            // clean run.
            Assert.False(errors.IsArray);
            var joint = DataContainer.Instance.GetWallById("W7_0");

            // The made wall ends on the bathroom wall's point at z=-0.1, and the living room is on
            // its right.
            Assert.Equal(new Vector3(4f, 0f, -0.1f), joint.WallEndPoint);
            Assert.Equal("A1", joint.OnWallRightAreaId);
        }

        /// <summary>
        /// Each Replace must match house.json's text exactly, or it leaves the text unchanged. W1
        /// is made to start at (0.2,0,0) and W6 to end at (0,0,0.2), and a second connect wall C2
        /// listing W1 and W6 is added by closing C1's object and opening a new one.
        /// </summary>
        [Fact]
        public void AJointAtTheOriginJoinsItsWalls()
        {
            // The living room's south-west corner becomes a joint: W1 and W6 stop 0.2 short of it.
            var json = File.ReadAllText(TestSetup.ExamplePath("house.json"))
                .Replace("\"0,0,0\", \"WallEndPoint\": \"3.8,0,0\"", "\"0.2,0,0\", \"WallEndPoint\": \"3.8,0,0\"")
                .Replace("\"WallEndPoint\": \"0,0,0\"", "\"WallEndPoint\": \"0,0,0.2\"")
                .Replace("\"ConnectWallIds\": [\"W1\", \"W2\", \"W7\"]", "\"ConnectWallIds\": [\"W1\", \"W2\", \"W7\"] }, { \"Id\": \"C2\", \"EntityName\": \"Corner\", \"WallType\": 0, "
                    + "\"WallStartPoint\": \"0,0,0.2\", \"WallEndPoint\": \"0.2,0,0\", \"Thickness\": 0.24, \"MaxTranslotInM\": 0, \"WallBtnPoints\": \"\", \"WallAtStartIds\": \"\", \"WallAtEndIds\": \"\", "
                    + "\"InAreaId\": \"\", \"LeftAreaId\": \"\", \"RightAreaId\": \"\", \"OnWallStructureIds\": \"\", \"OnWallLeftEndEntitiesIds\": \"\", \"OnWallRightEndEntitiesIds\": \"\", "
                    + "\"ExpMap\": \"\", \"IsConnectWall\": true, \"ConnectWallIds\": [\"W1\", \"W6\"]");
            // A fixed name in the temp folder, so each run overwrites the last file.
            var path = Path.Combine(Path.GetTempPath(), "origin-joint-house.json");
            File.WriteAllText(path, json);

            Assert.False(TestSetup.Run(path).ErrorJsonData.IsArray);
            // Both walls are drawn back to the origin where C2's walls meet.
            Assert.Equal(Vector3.zero, DataContainer.Instance.GetWallById("W1").WallStartPoint);
            Assert.Equal(Vector3.zero, DataContainer.Instance.GetWallById("W6").WallEndPoint);
        }

        [Fact]
        public void ASocketOnAJointsFaceGoesOnTheWallItStandsBefore()
        {
            var house = TestSetup.PreparedHouse();
            var socket = house.GetEndEntityById("S1");
            // x=4.12 lies past the joint at x=4, so along C1's walls the socket stands before W2
            // and not W1.
            socket.Position = new Vector3(4.12f, 0.3f, 0.12f);
            socket.OnWallId = "C1";

            house.UpdateEntityOnConnectWall();

            Assert.Equal("W2", socket.OnWallId);
        }

        [Fact]
        public void AnEntityOnConnectWallsThatListEachOtherGoesOnARealWall()
        {
            var house = TestSetup.PreparedHouse();
            var socket = house.GetEndEntityById("S1");
            socket.OnWallId = "C1";
            // C1 and C2 each name the other, so a lookup that followed connect walls alone could
            // go round between them.
            house.ConnectWallIdMap = new Dictionary<string, List<string>> { { "C1", new List<string> { "W1", "C2" } }, { "C2", new List<string> { "C1", "W6" } } };

            // Running in a task with a 10 second wait makes an endless lookup fail the test
            // instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => house.UpdateEntityOnConnectWall()).Wait(10000), "the walls' lookup did not end");
            // W1 is the real wall that C1 lists first.
            Assert.Equal("W1", socket.OnWallId);
        }

        [Fact]
        public void WaterPointsAreCountedAndSplitIntoHotAndCold()
        {
            var house = TestSetup.PreparedHouse();

            Assert.Equal(2, WaterCounter.Instance.DoubleInnerInArea["A2"]);
            Assert.Equal(1, WaterCounter.Instance.InnerInArea["A2"]);
            Assert.Equal(1, WaterCounter.Instance.DoubleWaterPopInArea["A2"]);
            // After preparation no DoubleConsumer or HotWaterSupplyer_NotDivided is left; each is
            // replaced by separate hot and cold entities whose ids are built from the original id.
            Assert.DoesNotContain(house.AllEndEntities, e => e is DoubleConsumer || e is HotWaterSupplyer_NotDivided);
            var hotSupply = Assert.IsType<HotWaterSupplyer>(house.GetEndEntityById("HS"));
            var itsCold = Assert.IsType<ColdWaterConsumer>(house.GetEndEntityById("HS_HotSupplyer's ColdConsumer"));
            // The hot supply's pipe point and that of its cold consumer are 0.2 apart, checked to
            // four decimals.
            Assert.Equal(0.2f, hotSupply.PipeInterfacePoint.XYZDistance(itsCold.PipeInterfacePoint), 4);
            var hotOutlet = Assert.IsType<HotWaterConsumer>(house.GetEndEntityById("DC_Double's HotConsumer"));
            var coldOutlet = Assert.IsType<ColdWaterConsumer>(house.GetEndEntityById("DC_Double's ColdConsumer"));
            // The double outlet's hot and cold halves are compared by position, not by pipe point.
            Assert.Equal(0.2f, hotOutlet.Position.XYZDistance(coldOutlet.Position), 4);
            // The run also fills the settings singleton, here with the cold supply pipe kind.
            Assert.Equal(AlgoGenerateAndExportSettings.WaterPipe.PipeFPS32, AlgoGenerateAndExportSettings.Instance.ColdSupply);
        }

        [Fact]
        public void ElectricBoxesGetDirectionsGroupsAndPipePoints()
        {
            var house = TestSetup.PreparedHouse();

            var light = (BaseBox)house.GetEndEntityById("L1");
            // The light is expected to face straight down, with its down direction pointing back.
            Assert.Equal(Vector3.down, light.ForwardDir);
            Assert.Equal(Vector3.back, light.DownDir);
            var floorSocket = (BaseBox)house.GetEndEntityById("FS");
            Assert.Equal(Vector3.up, floorSocket.ForwardDir);
            // The floor socket faces up and is marked hidden.
            Assert.True(floorSocket.IsHidden);
            Assert.StartsWith("____ALGOTEMP____", ((BaseBox)house.GetEndEntityById("SW1")).SwitchGroupId[0]);
            Assert.All(house.AllEndEntities.OfType<BaseBox>(), box => Assert.NotNull(box.ConnectPoints));
            // The first connect point list of ForceBox holds 12 points.
            Assert.Equal(12, house.ForceBox.ConnectPoints[0].Count);
            var weakBoxSocket = house.WeakBoxSocket;
            // WeakBoxSocket is both among the end entities and on W5's left side, so it is placed
            // like any other box.
            Assert.Contains(weakBoxSocket, house.AllEndEntities);
            Assert.Contains(weakBoxSocket, house.GetWallById("W5").OnWallLeftEndEntities);
            Assert.Equal(new[] { BaseBox.EleType.ForceWallSocket }, weakBoxSocket.ThisType);
            // Its second connect point list holds two points.
            Assert.Equal(2, weakBoxSocket.ConnectPoints[1].Count);
        }

        [Fact]
        public void EveryBoxOfACustomLoopCountsAsOnIt()
        {
            var house = TestSetup.PreparedHouse();
            var first = (BaseBox)house.GetEndEntityById("S1");
            var second = (BaseBox)house.GetEndEntityById("S2");
            // Both boxes share custom loop 7, with S1 given the lower index.
            first.CustomLoopId = second.CustomLoopId = 7;
            first.CustomLoopIndex = 1;
            second.CustomLoopIndex = 2;

            house.UpdateCustomGroupIndex();

            // A ConnectPoint built on either box counts as a custom loop point.
            Assert.True(new ConnectPoint(first, ConnectPointType.FORCEELE).IsCustomLoopPoint());
            Assert.True(new ConnectPoint(second, ConnectPointType.FORCEELE).IsCustomLoopPoint());
            // Only the order is checked, so UpdateCustomGroupIndex may renumber the indices as
            // long as S1 stays before S2.
            Assert.True(first.CustomLoopIndex < second.CustomLoopIndex);
        }
    }
}
