/*
 * One point on the circulation pipe. FromJsonData reads only the "Position" key, parsed from
 * "x,y,z" text, and that key must be present.
 */
using LitJson;
using UnityEngine;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 热水循环管上的一个点（DataContainer 的 WaterCycPoints）
    /// </summary>
    public class WaterCycPoint
    {
        public Vector3 Position;

        public void FromJsonData(JsonData data)
        {
            Position = data["Position"].ToString().StringToVector3();
        }
    }
}
