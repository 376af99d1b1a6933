using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using WiringAlgo_2_0._MainProgram;
using WiringAlgo_2_0.Domain.Data;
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

        internal static string ExamplePath(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "examples", name);
        }

        /// <summary>
        /// Runs the start on a file, from a new program state.
        /// </summary>
        internal static ProgramResult Run(string path)
        {
            ResetSingletons();
            return Program.Run(path);
        }

        /// <summary>
        /// The example house as the start leaves it, checked to have run without errors.
        /// </summary>
        internal static DataContainer PreparedHouse()
        {
            var errors = Run(ExamplePath("house.json")).ErrorJsonData;
            Assert.False(errors.IsArray, errors.IsArray ? errors.ToJson() : null);
            return DataContainer.Instance;
        }
    }
}
