using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// The code keeps its state in singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WiringAlgo_2_0.Tests
{
    internal static class TestSetup
    {
        [ModuleInitializer]
        internal static void UseInvariantCulture()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Drops the singletons a run fills, so the next test starts from a new program state.
        /// </summary>
        internal static void ResetSingletons()
        {
            foreach (var type in new[] { typeof(Domain.Data.DataContainer), typeof(Exceptions.ExceptionManager), typeof(Domain.WaterCounter), typeof(Domain.AlgoGenerateAndExportSettings) })
            {
                type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }
    }
}
