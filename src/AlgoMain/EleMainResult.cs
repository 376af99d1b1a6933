using System.Collections.Generic;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Entity;
using LitJson;

namespace WiringAlgo_2_0.AlgoMain
{
    /// <summary>
    /// Routing result: a list of ElePath stored as a JSON array under the "Path" key.
    /// </summary>
    public class EleMainResult : IJsonAble
    {
        public List<ElePath> ElePaths;

        public EleMainResult(List<ElePath> paths)
        {
            ElePaths = paths;
        }

        public JsonData ToJsonData()
        {
            JsonData data = new JsonData();
            data["Path"] = ElePaths.ToJsonData<ElePath>();
            return data;
        }

        public void FromJson(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }

        /// <summary>
        /// Rebuilds the list from scratch and replaces ElePaths, so no earlier entries survive; an
        /// empty array, or the "" written for no paths, gives an empty list.
        /// </summary>
        public void FromJsonData(JsonData data)
        {
            JsonData pathsData = data["Path"];
            List<ElePath> paths = new List<ElePath>();
            foreach (JsonData eleData in pathsData.ToObjectList(a => a))
            {
                ElePath ele = new ElePath();
                ele.FromJsonData(eleData);
                paths.Add(ele);
            }
            ElePaths = paths;
        }
    }
}
