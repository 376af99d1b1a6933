/*
 * Loads the example house.json through ProgramInput into a DataContainer, sets non-default values
 * on wall W1, saves, and loads the saved JSON into a second container. Saving that second
 * container must give the same JSON string. Sampled values are then checked to survive the trip:
 * the end-entity types, window and door sizes, pipe radius, a switch's light groups, a connecting
 * wall and an area's points.
 */
using System.IO;
using System.Linq;
using WiringAlgo_2_0._MainProgram;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Entity.WaterEntity;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J3: load and save a house.
    /// </summary>
    public class HouseJsonTests
    {
        [Fact]
        public void SaveThenLoadGivesTheSameHouse()
        {
            var input = new ProgramInput();
            input.FromJson(File.ReadAllText(TestSetup.ExamplePath("house.json")));
            var first = new DataContainer();
            first.FromJsonData(input.DataContainerData);
            // W1's type and style are set in code so that values not taken from the file also go
            // through the round trip.
            first.GetWallById("W1").Type = WallType.Bearing;
            first.GetWallById("W1").WallStyle = WallSegment.WallStyleEnum.Light;
            var saved = first.ToJsonData().ToJson();

            var second = new DataContainer();
            second.FromJson(saved);

            // Compares the whole serialized string, so any field lost or changed on load shows up
            // here.
            Assert.Equal(saved, second.ToJsonData().ToJson());
            // Distinct keeps first-seen order, so the order in which each type first appears is
            // checked as well.
            Assert.Equal(new[] { "BaseBox", "ColdWaterSupplyer", "HotWaterSupplyer_NotDivided", "DoubleConsumer" },
                second.AllEndEntities.Select(e => e.GetType().Name).Distinct());
            var window = Assert.IsType<Window>(second.GetStructureEntityById("WIN1"));
            Assert.Equal(1.2f, window.Width);
            Assert.Equal("W5", window.OnWallId);
            Assert.Equal(0.9f, Assert.IsType<Door>(second.GetStructureEntityById("D1")).DoorWidth);
            Assert.Equal(32, ((ColdWaterSupplyer)second.GetEndEntityById("CS")).PipeR);
            Assert.Equal(new[] { "L1", null, null, null }, ((BaseBox)second.GetEndEntityById("SW1")).ControlLightGroupId);
            Assert.True(second.GetWallById("C1").IsConnectWall);
            Assert.Equal(WallType.Bearing, second.GetWallById("W1").Type);
            Assert.Equal(WallSegment.WallStyleEnum.Light, second.GetWallById("W1").WallStyle);
            Assert.Equal(4, second.GetAreaById("A2").Points.Count);
        }
    }
}
