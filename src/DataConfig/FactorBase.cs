/*
 * Writes a factor's name and two flags as JSON under Name, IsNormal and IsFixed and reads them
 * back. UseFixedValue is stored under the IsFixed key.
 */
using System;
using WiringAlgo_2_0.Entity;
using LitJson;

namespace WiringAlgo_2_0.DataConfig
{
    public class FactorBase:IJsonAble
    {
        private static readonly string nameKey = "Name";
        private static readonly string normalKey = "IsNormal";
        private static readonly string fixedKey = "IsFixed";

        public bool IsNormal;  // 属性：IsNormal  表示更重要
        public bool UseFixedValue;//属性：useFixed 表述这个属性真正使用的值

        public string Name;

        /// <summary>
        /// Name stays null until it is assigned or read from JSON.
        /// </summary>
        public FactorBase(bool isNormal, bool useFixedValue)
        {
            this.IsNormal = isNormal;
            this.UseFixedValue = useFixedValue;
        }

        public JsonData ToJsonData()
        {
            return new JsonData()
            {
                [normalKey] = IsNormal,
                [fixedKey] = UseFixedValue,
                [nameKey] = Name,
            };
        }

        public void FromJson(string json)
        {
            FromJsonData(JsonMapper.ToObject(json));
        }

        public void FromJsonData(JsonData data)
        {
            // Each flag is read as text and parsed with Convert.ToBoolean, which ignores case. A
            // JSON true, which prints as True, reads back correctly. Text other than true or false
            // throws FormatException.
            String normalStr = data[normalKey].ToString();
            String fixedStr = data[fixedKey].ToString();
            IsNormal = Convert.ToBoolean(normalStr);
            UseFixedValue = Convert.ToBoolean(fixedStr);
            Name = data[nameKey].ToString();
        }
    }
}
