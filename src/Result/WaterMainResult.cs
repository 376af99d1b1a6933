/*
 * Wraps a list of water paths and converts it to and from a JSON object that keeps them under the
 * Path key.
 */
using System.Collections.Generic;
using LitJson;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Result
{
    public class WaterMainResult : IJsonAble
    {
        public static readonly string PathKey = "Path";

        public List<WaterPath> Paths;

        public WaterMainResult(List<WaterPath> paths)
        {
            this.Paths = paths;
        }

        public JsonData ToJsonData()
        {
            var result = new JsonData
            {
                [PathKey] = Paths.ToJsonData(),
            };

            return result;
        }

        public void FromJson(string json)
        {
            FromJsonData(JsonMapper.ToObject(json));
        }

        public void FromJsonData(JsonData data)
        {
            var path = data[PathKey];
            // Replaces Paths outright with a new list, turning each JSON item into a fresh
            // WaterPath filled by its own FromJsonData.
            this.Paths = path.ToObjectList(a =>
            {
                var result = new WaterPath();
                result.FromJsonData(a);
                return result;
            });
        }

        /// <summary>
        /// Gives the JSON text of the same object that ToJsonData builds.
        /// </summary>
        public string ToJson()
        {
            return ToJsonData().ToJson();
        }
    }

}
