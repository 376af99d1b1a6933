/*
 * Contract for types that convert to LitJson JsonData and back from JSON text or JsonData.
 */
using LitJson;

namespace WiringAlgo_2_0.Entity
{
    public interface IJsonAble
    {
        JsonData ToJsonData();

        void FromJson(string json);
        void FromJsonData(JsonData data);
    }
}
