/*
 * Runs the start on house.json and on a copy with a bad area, then reads the printed result JSON
 * to check the version and the ErrorMassage entries.
 */
using System.IO;
using LitJson;
using WiringAlgo_2_0.Constant;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J1: the start on a house file.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void ExampleHouseGivesAResultWithoutErrors()
        {
            var printed = JsonMapper.ToObject(TestSetup.Run(TestSetup.ExamplePath("house.json")).ToJsonData().ToJson());

            Assert.Equal(Strings.CurrentVersion, printed["Version"].ToString());
            Assert.False(printed.Keys.Contains("ErrorMassage"));
        }

        [Fact]
        public void WeakBoxInAnAreaThatDoesNotExistGivesCode105()
        {
            var house = JsonMapper.ToObject(File.ReadAllText(TestSetup.ExamplePath("house.json")));
            foreach (JsonData entity in house["Data"]["AllEndEntities"])
            {
                if (entity["Id"].ToString() == "WB")
                {
                    // A9 is an area the file does not have.
                    entity["InArea"] = "A9";
                }
            }
            // GetTempFileName creates a new empty file on each run.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, house.ToJson());

            var printed = JsonMapper.ToObject(TestSetup.Run(path).ToJsonData().ToJson());

            // The first ErrorMassage entry must carry code 105.
            Assert.Equal("105", printed["ErrorMassage"][0]["code"].ToString());
        }
    }
}
