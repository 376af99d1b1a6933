/*
 * A cold-water supply point that adds its pipe size to the base JSON record. The size is written
 * on every save and read only when its key is present.
 */
using System;
using LitJson;

namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 同层冷水供水口
    /// </summary>
    public class ColdWaterSupplyer : WaterEntityBase
    {
        /// <summary>
        /// 管径 mm（25 或 32）
        /// </summary>
        public int PipeR = 25;

        private static readonly string PipeRKey = nameof(PipeR);

        public override JsonData ToJsonData()
        {
            var data = base.ToJsonData();
            data[PipeRKey] = PipeR;
            return data;
        }

        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            if (data.Keys.Contains(PipeRKey))
            {
                // Parsed from the value's text, so a JSON number and a numeric string both
                // convert.
                PipeR = Convert.ToInt32(data[PipeRKey].ToString());
            }
        }
    }
}
