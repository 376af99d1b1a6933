/*
 * Checks that a FactorBase written to JSON and read back keeps its two flags and its name.
 */
using WiringAlgo_2_0.DataConfig;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    /// <summary>
    /// J16: config JSON.
    /// </summary>
    public class ConfigJsonTests
    {
        [Fact]
        public void FactorRoundTrips()
        {
            var written = new FactorBase(true, false) { Name = "WallHaveCold" };

            // Built with the opposite flags, so the asserts pass only if FromJson overwrites both
            // flags.
            var read = new FactorBase(false, true);
            read.FromJson(written.ToJsonData().ToJson());

            Assert.True(read.IsNormal);
            Assert.False(read.UseFixedValue);
            Assert.Equal("WallHaveCold", read.Name);
        }
    }
}
