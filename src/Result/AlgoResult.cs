/*
 * Bundles an optional water result and an optional electric result into one JSON object, and reads
 * them back. Each part sits under its own key and is written only when it is not null. On read, a
 * present key yields a fresh result with an empty path list, which is filled only from a non-empty
 * JSON object.
 */
using System.Collections.Generic;
using LitJson;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.AlgoMain;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Result
{
    public class AlgoResult : IJsonAble
    {
        public static readonly string WaterKey = "WaterResult";

        public static readonly string EleKey = "EleResult";

        public WaterMainResult WaterResult;

        public EleMainResult EleResult;

        public JsonData ToJsonData()
        {
            var result = new JsonData();

            if (WaterResult != null)
            {
                result[WaterKey] = WaterResult.ToJsonData();
            }

            if (EleResult != null)
            {
                result[EleKey] = EleResult.ToJsonData();

            }

            return result;
        }

        public void FromJson(string json)
        {
            FromJsonData(JsonMapper.ToObject(json));
        }

        public void FromJsonData(JsonData data)
        {
            // A missing key leaves that field as it was, so reading into a reused instance keeps
            // any older result for that key.
            if (!data.Keys.IsEmptyOrNull())
            {
                if (data.Keys.Contains(WaterKey))
                {
                    var waterData = data[WaterKey];
                    WaterResult = new WaterMainResult(new List<WaterPath>());
                    // Skips parsing an empty value (null, "" or {}) so the empty list from the line
                    // above is kept.
                    if (waterData != null && waterData.IsObject && waterData.Count > 0)
                    {
                        WaterResult.FromJsonData(waterData);
                    }
                }

                if (data.Keys.Contains(EleKey))
                {
                    var eleData = data[EleKey];
                    // As with the water result, a key whose value is empty still gives a non-null
                    // result with no paths.
                    EleResult = new EleMainResult(new List<ElePath>());
                    if (eleData != null && eleData.IsObject && eleData.Count > 0)
                    {
                        EleResult.FromJsonData(eleData);
                    }
                }
            }
        }
    }
}
