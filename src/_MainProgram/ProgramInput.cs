/*
 * Carries the input's data section as raw JSON, reading it from the data key of an incoming object
 * and writing it back under the same key.
 */
using LitJson;
using static WiringAlgo_2_0.Constant.Strings;
using WiringAlgo_2_0.Utility.Extension;
using WiringAlgo_2_0.Entity;

namespace WiringAlgo_2_0._MainProgram
{
    public class ProgramInput : IJsonAble
    {
        public JsonData DataContainerData;

        public JsonData ToJsonData()
        {
            var result = new JsonData
            {
                [MainJsonDataKey.DataKey] = this.DataContainerData
            };

            return result;
        }

        public void FromJson(string json)
        {
            FromJsonData(JsonMapper.ToObject(json));
        }

        public void FromJsonData(JsonData data)
        {
            // Only the data key is read; any other keys in the object are ignored.
            DataContainerData = data.SaveGet(MainJsonDataKey.DataKey);
        }
    }
}
