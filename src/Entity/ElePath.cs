/*
 * Represents an electrical path that adds a force flag, loop power, a loop id and a list of line
 * types to the base path. It draws itself for debugging and saves and loads these fields through
 * LitJson, on top of the base path's JSON. Line types are saved as their integer values and cast
 * back to the enum when read. The loop queries use the line types, together with the loop id or
 * the connected boxes, to decide whether the path carries lighting.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Utility.Extension;
using taltaria.Utility;

namespace WiringAlgo_2_0.Entity
{
    public class ElePath : AlgoPath, IJsonAble
    {
        /// <summary>
        /// IsForce makes Show draw in magenta instead of cyan, and it is saved under the key
        /// "IsForce".
        /// </summary>
        public bool IsForce = false;
        public int LoopPower;
        public int InLoopId;//后面手动加进去的点位用的回路，保存下来防止还原时没有办法区分（比如照明和插座上回路）
        /// <summary>
        /// ToJsonData and both loop queries read this list directly, so it must be set before they
        /// run; FromJsonData replaces it.
        /// </summary>
        public List<LineType> LineTypes;

        public bool IsDriectConnect = false;

        /// <summary>
        /// The explicit values are what the JSON holds, so renumbering a member changes how saved
        /// paths load.
        /// </summary>
        public enum LineType
        {
            NormalEle = 1,
            HighPowerEle_4 = 2,
            LightEle = 3,
            HighPowerEle_6 = 4,
            SwitchEle = 5,
            PlaneEle = 6,
            NoPVCLightEle = 7,
            Net = 11,
            Phone = 12,
            TV = 13
        }

        #region show
        /// <summary>
        /// A zero offset draws the points as they are stored. Otherwise each point is raised by
        /// upOffset along world up: an offset of 2 moves (1,0,1) to (1,2,1).
        /// </summary>
        public void Show(float upOffset = 0)
        {
            if (upOffset == 0)
            {
                DebugOutput.ShowLine("elePath", IsForce ? Color.magenta : Color.cyan, Points.ToArray());
            }
            else
            {
                List<Vector3> cp = new List<Vector3>();
                for (int i = 0; i < Points.Count; i++)
                {
                    cp.Add(Points[i] + upOffset * Vector3.up);
                }
                DebugOutput.ShowLine("elePath", IsForce ? Color.magenta : Color.cyan, cp.ToArray());
            }
        }
        #endregion

        #region Json
        public override JsonData ToJsonData()
        {
            JsonData data = base.ToJsonData();
            data["IsForce"] = IsForce;
            // InLoopId is written under "LoopId", not its field name, and FromJsonData reads that
            // same key.
            data["LoopId"] = InLoopId;
            data["LoopPower"] = LoopPower;
            data["LineType"] = LineTypes.ToJsonData((LineType e) =>
            {
                return (int)e;
            });
            return data;
        }

        public override void FromJson(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            FromJsonData(data);
        }

        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            // The IsForce and LoopPower keys come from nameof, so renaming either field changes
            // the key that is looked up.
            string forceStr = data[nameof(IsForce)].ToString();
            string powerStr = data[nameof(LoopPower)].ToString();
            string loopIdStr = data["LoopId"].ToString();
            // The LineType array is turned back into JSON text and parsed again, so ToObjectList
            // can map each element's string form to an int and then to the enum.
            string typeJs = data["LineType"].ToJson();

            IsForce = Convert.ToBoolean(forceStr);
            LoopPower = Convert.ToInt32(powerStr);
            InLoopId = Convert.ToInt32(loopIdStr);

            LineTypes = JsonMapper.ToObject(typeJs).ToObjectList(a =>
            {
                return (LineType)(Convert.ToInt32(a.ToString()));
            }
            );
        }
        #endregion

        #region 回路功能
        public bool IsLightEleLine()
        {
            // True when any lighting line type is present, or else when the dispatcher classes the
            // loop id as lighting.
            return LineTypes.ContainsAny(LineType.SwitchEle, LineType.LightEle, LineType.NoPVCLightEle) || LoopIdDispatcher.IsLightId(InLoopId);
        }

        public bool IsNoPVCLightEleLine()
        {
            // Without the explicit no-PVC type, the path still counts when a connected entity is a
            // BaseBox that is a light marked LightDontUsePVC. A null or empty connection list
            // gives false.
            if (!LineTypes.Contains(LineType.NoPVCLightEle))
            {
                return !ConnectedEntity.IsEmptyOrNull() && ConnectedEntity.FindBy(a => a is BaseBox && ((BaseBox)a).IsLight && ((BaseBox)a).LightDontUsePVC).Count > 0;
            }
            else
            {
                return true;
            }
        }
        #endregion
        public bool DefaultType = true;
    }
}
