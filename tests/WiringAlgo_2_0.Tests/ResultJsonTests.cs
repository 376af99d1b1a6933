/*
 * Round-trips result objects through JSON: an AlgoResult with one electric and one water path, an
 * AlmightyPath's R_InsideMap, and AlgoResults read from sections that are empty, null or an empty
 * string. Each test writes with ToJsonData().ToJson(), reads the text into a new object with
 * FromJson and compares the values read back.
 */
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.AlgoMain;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Result;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    public class ResultJsonTests
    {
        [Fact]
        public void AlgoResultWriteThenReadGivesSamePaths()
        {
            TestSetup.ResetSingletons();
            // LineTypes holds one entry fewer than Points, and the last point changes both height
            // and z.
            var ele = new ElePath
            {
                Points = new List<Vector3> { new Vector3(0.1f, 0.3f, 0f), new Vector3(2.25f, 0.3f, 0f), new Vector3(2.25f, 2.7f, 1.5f) },
                IsForce = true, InLoopId = 3, LoopPower = 2200,
                LineTypes = new List<ElePath.LineType> { ElePath.LineType.NormalEle, ElePath.LineType.PlaneEle },
            };
            var water = new WaterPath(new List<Vector3> { new Vector3(1f, 0f, 1f), new Vector3(1f, 0f, 3.5f) }, TheType.HotWaterPipe);
            var written = new AlgoResult
            {
                EleResult = new EleMainResult(new List<ElePath> { ele }),
                WaterResult = new WaterMainResult(new List<WaterPath> { water }),
            };

            var read = new AlgoResult();
            // Reading into a new AlgoResult means no value can come from the object that was
            // written.
            read.FromJson(written.ToJsonData().ToJson());

            var readEle = Assert.Single(read.EleResult.ElePaths);
            Assert.Equal(ele.Points, readEle.Points);
            Assert.True(readEle.IsForce);
            Assert.Equal(3, readEle.InLoopId);
            Assert.Equal(2200, readEle.LoopPower);
            Assert.Equal(ele.LineTypes, readEle.LineTypes);
            // The water path read back must equal the written one as a whole.
            Assert.Equal(water, Assert.Single(read.WaterResult.Paths));
        }

        [Fact]
        public void AlmightyPathKeepsEachPipeKindApart()
        {
            // Each of the four REnum keys maps to a different InsideEnum, so any keys swapped
            // while reading would make the maps unequal.
            var written = new AlmightyPath
            {
                Points = new List<Vector3> { new Vector3(1f, 0f, 1f), new Vector3(1f, 0f, 3.5f) },
                OutPipeType = AlmightyPath.OutPipeEnum.Water,
                R_InsideMap = new Dictionary<AlmightyPath.REnum, List<AlmightyPath.InsideEnum>>
                {
                    { AlmightyPath.REnum.WaterInPipe_9_5, new List<AlmightyPath.InsideEnum> { AlmightyPath.InsideEnum.Air } },
                    { AlmightyPath.REnum.WaterInPipe_6_5, new List<AlmightyPath.InsideEnum> { AlmightyPath.InsideEnum.Zero } },
                    { AlmightyPath.REnum.WaterPipe_Out, new List<AlmightyPath.InsideEnum> { AlmightyPath.InsideEnum.Fire } },
                    { AlmightyPath.REnum.WaterPipe_In, new List<AlmightyPath.InsideEnum> { AlmightyPath.InsideEnum.Ground } },
                },
            };

            var read = new AlmightyPath();
            read.FromJson(written.ToJsonData().ToJson());

            Assert.Equal(written.R_InsideMap, read.R_InsideMap);
        }

        [Fact]
        public void EmptyOrNullResultValuesReadAsEmptyResults()
        {
            var noPaths = new AlgoResult { EleResult = new EleMainResult(new List<ElePath>()), WaterResult = new WaterMainResult(new List<WaterPath>()) };
            // The three inputs are an empty object with a null, a null with an empty string, and
            // the real JSON of a result with no paths; each must read as empty path lists and not
            // as missing sections.
            foreach (var json in new[] { "{\"WaterResult\":{},\"EleResult\":null}", "{\"WaterResult\":null,\"EleResult\":\"\"}", noPaths.ToJsonData().ToJson() })
            {
                var read = new AlgoResult();
                read.FromJson(json);

                Assert.Empty(read.WaterResult.Paths);
                Assert.Empty(read.EleResult.ElePaths);
            }
        }
    }
}
