using System;
using System.Globalization;
using System.IO;
using LitJson;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Exceptions;
using WiringAlgo_2_0.Import;
using WiringAlgo_2_0.Result;
using WiringAlgo_2_0.Utility;

namespace WiringAlgo_2_0._MainProgram
{
    /// <summary>
    /// The start: reads a house (the algorithm's input or a server export) from the file named on
    /// the command line, prepares it and prints the ProgramResult as JSON on stdout. Errors go
    /// into the result's ErrorMassage.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Log._Info = a => Console.Error.WriteLine(a);
            Console.WriteLine(Run(args.Length > 0 ? args[0] : null).ToJsonData().ToJson());
        }

        public static ProgramResult Run(string inputPath)
        {
            DataContainer container = DataContainer.Instance;
            try
            {
                string json = File.ReadAllText(inputPath);
                JsonData data = JsonMapper.ToObject(json);
                if (!data.Keys.Contains(Strings.MainJsonDataKey.DataKey))
                {
                    // A server export: converted by the templates shipped beside the program.
                    ImportHelper.Instance.SetHead(Path.Combine(AppContext.BaseDirectory, "J2JConvertConfigs") + "/");
                    data = JsonMapper.ToObject(ImportHelper.Instance.InitDataContainerFromJson(json));
                }
                ProgramInput input = new ProgramInput();
                input.FromJsonData(data);
                container.FromJsonData(input.DataContainerData);
                Prepare(container);
            }
            catch (Exception e)
            {
                ExceptionManager.Instance.ExceptionOccoured(e);
            }
            return new ProgramResult
            {
                ResultJsonData = new AlgoResult { EleResult = container.EleMainRes, WaterResult = container.WaterMainRes }.ToJsonData(),
                ErrorJsonData = ExceptionManager.Instance.ToSerableErrorData(),
            };
        }

        /// <summary>
        /// The preparation steps in the order their code needs; references are resolved again
        /// after each step that adds, removes or moves entities.
        /// </summary>
        public static void Prepare(DataContainer container)
        {
            container.UpdateAllReference();
            container.UpdateConnectWall();
            container.UpdateEntityOnConnectWall();
            container.UpdateAllReference();
            container.UpdateAreaPoints();

            container.UpdateWaterCountInArea();
            container.UpdateWaterPos();
            container.UpdateHotWaterSupplyer();
            container.UpdateDoubleConsumer();
            container.UpdateAllReference();

            container.UpdateLightAndGroundSocketForwardAndDown();
            container.UpdateSwitchGroupLoop();
            container.UpdateNoLoopSwitchAndLight();
            container.UpdateCustomGroupIndex();
            container.UpdateAllReference();
            container.UpdateOnWallStartEndEntity();
            container.UpdateAreaStruct();

            container.InitAllBaseBox();
        }
    }
}
