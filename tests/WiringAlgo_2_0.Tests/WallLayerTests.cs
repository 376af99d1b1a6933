/*
 * Exercises wall segments of a prepared test house: per-layer side offsets, lookup and override of
 * weight expressions, water count queries, matching a water path to a wall, and grouping connected
 * walls. Each test builds its own house through TestSetup.PreparedHouse, so changes to walls or
 * entities in one test don't carry into another.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.AlgoMain.GeneralAlgo;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Utility.Extension;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J11: wall layers, weights and the wall water queries.
    /// </summary>
    public class WallLayerTests
    {
        [Fact]
        public void SideOffsetsGrowPerLayerAndExpressionsNameTheFactors()
        {
            var wall = TestSetup.PreparedHouse().GetWallById("W3");

            // Before any left layer is set, the first left start for ForceElePipe sits at x 6.78
            // on W3.
            Assert.True(wall.GetCurrentStartLeft(TheType.ForceElePipe).IsClose(new Vector3(6.78f, 0f, 0f), 0.001f));
            wall.SetLeftType(TheType.ForceElePipe);
            // After ForceElePipe takes a left layer, the next layer's offset is asked for by pipe
            // type, here WeakElePipe.
            Assert.Equal(0.52f, wall.GetLastLeftOffset(TheType.WeakElePipe), 4);
            wall.SetLeftType(TheType.WeakElePipe);
            Assert.True(wall.GetCurrentEndLeft(TheType.WeakElePipe).IsClose(new Vector3(6.45f, 0f, 4f), 0.001f));
            // Setting layers on the left leaves the right side's start at x 7.22.
            Assert.True(wall.GetCurrentStartRight(TheType.ForceElePipe).IsClose(new Vector3(7.22f, 0f, 0f), 0.001f));
            // The offset depends on the pipe type asked for, so cold water reads 0.42 after the
            // same two left layers.
            Assert.Equal(0.42f, wall.GetLastLeftOffset(TheType.ColdWaterPipe), 4);

            Assert.Equal("(1.01-NormalWallLength)*0.1+WallHaveCold+WallHaveHot+IsParallelWallHaveWater+(ConnectWallsHaveCold+ConnectWallsHaveHot)*(1-NormalWallLength)",
                wall.GetExpressionFor(WallPowerConfig.ExpType.WaterMainWall));
            Assert.Equal("SideHaveArea*(SideHaveCold+SideHaveHot+SideHotCount+SideColdCount+SideAreaIsPublic+SideAreaHaveCold+SideAreaHaveHot+SideAreaHotCount+SideAreaColdCount)*(1+UseSameSideAsCold)+(1*SideHaveArea)",
                wall.GetExpressionFor(WallPowerConfig.ExpType.WaterWallRightSide));
            // An Undefined type maps to an empty string rather than a formula.
            Assert.Equal("", wall.GetExpressionFor(WallPowerConfig.ExpType.Undefined));
            // Entries written into ExpMap replace the built-in formula for that type.
            wall.ExpMap[WallPowerConfig.ExpType.WaterMainWall] = "2*WallHaveCold";
            wall.ExpMap[WallPowerConfig.ExpType.WaterWallLeftSide] = "0";
            Assert.Equal("2*WallHaveCold", wall.GetExpressionFor(WallPowerConfig.ExpType.WaterMainWall));
            // A side expression of "0" is not handed back; the lookup yields
            // WallSegment.wallDefaultSidePowerExp instead.
            Assert.Equal(WallSegment.wallDefaultSidePowerExp, wall.GetExpressionFor(WallPowerConfig.ExpType.WaterWallLeftSide));
        }

        [Fact]
        public void WaterQueriesCountTheWallsAndAreasWater()
        {
            var house = TestSetup.PreparedHouse();
            var eastWall = house.GetWallById("W3");
            var partition = house.GetWallById("W7");

            Assert.True(eastWall.WallHasCold() && eastWall.WallHasHot());
            Assert.False(house.GetWallById("W1").WallHasCold() || house.GetWallById("W1").WallHasHot());
            // Adding a CycWaterConsumer at W6's left end is enough to make the wall report hot
            // water.
            house.GetWallById("W6").OnWallLeftEndEntities.Add(new CycWaterConsumer());
            Assert.True(house.GetWallById("W6").WallHasHot());
            Assert.Equal(2f, eastWall.WallColdCount());
            // Left and right counts take the house's full end-entity list and split it by side, so
            // W3 has one hot on the left and no cold on the right.
            Assert.Equal(1f, eastWall.WallLeftHotCount(house.AllEndEntities));
            Assert.Equal(0f, eastWall.WallRightColdCount(house.AllEndEntities));
            Assert.Equal(3f, partition.SideAreaColdCount());
            Assert.Equal(2f, partition.SideAreaHotCount());
            Assert.True(partition.ConnectWallHasHot());
            // The partition reports true from SideAreaType, while the outer east wall does not.
            Assert.True(partition.SideAreaType());
            Assert.False(eastWall.SideAreaType());
        }

        [Fact]
        public void AWaterPipeBelongsToTheWallItRunsAlongNotToOneAMetreOff()
        {
            var southWall = TestSetup.PreparedHouse().GetWallById("W2");

            // The path at z 0.2 runs along W2, so it matches; the same run at z 1 is too far off
            // to match.
            Assert.True(new WallWaterPath(new List<Vector3> { new Vector3(5f, 0f, 0.2f), new Vector3(6.5f, 0f, 0.2f) }, TheType.ColdWaterPipe).IsWallRelated(southWall));
            Assert.False(new WallWaterPath(new List<Vector3> { new Vector3(5f, 0f, 1f), new Vector3(6.5f, 0f, 1f) }, TheType.ColdWaterPipe).IsWallRelated(southWall));
        }

        [Fact]
        public void ConnectedWallsFormOneGroupInAnyOrder()
        {
            var house = TestSetup.PreparedHouse();
            var ring = new[] { "W1", "W2", "W3", "W4", "W5" }.Select(house.GetWallById).ToList();

            Assert.Single(ring.DivideIntoConnectGroup());
            // W1 and W3 only touch through W2, so without it they split into two groups.
            Assert.Equal(2, new List<WallSegment> { ring[0], ring[2] }.DivideIntoConnectGroup().Count);
        }
    }
}
