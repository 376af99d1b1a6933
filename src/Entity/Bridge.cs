/*
 * Stores a bridge's start and end points on top of the placed-structure data and round-trips them
 * through LitJson, writing each point as a string with the Vector3 extension methods.
 */
using LitJson;
using UnityEngine;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    public class Bridge : PlacedStructureEntity, IJsonAble
    {
        public Vector3 BridgeStartPoint;
        public Vector3 BridgeEndPoint;

        #region JSON

        public override JsonData ToJsonData()
        {
            JsonData jd = base.ToJsonData();
            // The keys "StartPoint" and "EndPoint" must match those read in FromJsonData, or
            // loading the data back fails.
            jd["StartPoint"] = BridgeStartPoint.Vector3ToString();
            jd["EndPoint"] = BridgeEndPoint.Vector3ToString();
            return jd;
        }
        public override void FromJson(string json)
        {
            JsonData jd = JsonMapper.ToObject(json);
            FromJsonData(jd);
        }
        public override void FromJsonData(JsonData data)
        {
            // Base fields are restored first, then both bridge points.
            base.FromJsonData(data);
            BridgeEndPoint = data["EndPoint"].ToString().StringToVector3();
            BridgeStartPoint = data["StartPoint"].ToString().StringToVector3();
        }
        #endregion
    }
}
