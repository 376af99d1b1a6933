/*
 * Adds to the base path a map from line or pipe kind to a list of inner categories, plus an outer
 * pipe type. Both are saved as integer enum values. Reading calls the base first, then reads each
 * extra key only when it is present, so data without them keeps the defaults.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity.WaterEntity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Entity
{
    /// <summary>
    /// 电气/给排水
    /// </summary>
    public class AlmightyPath : AlgoPath
    {
        private static readonly string outPipeTypeKey = "OutPipeType";
        private static readonly string R_InsideMapKey = "R_InsideMap";
        public override void FromJsonData(JsonData data)
        {
            base.FromJsonData(data);
            if (data.Keys.IsEmptyOrNull()) return;
            if (data.Keys.Contains(R_InsideMapKey))
            {
                var insideMapData = data[R_InsideMapKey];
                // The converters turn the stored integer text back into REnum keys and lists of
                // InsideEnum values.
                R_InsideMap = insideMapData.ToDictionary(a => (REnum)Convert.ToInt32(a.ToString()), b => b.ToObjectList(a => (InsideEnum)Convert.ToInt32(a.ToString())));
            }
            if (data.Keys.Contains(outPipeTypeKey))
            {
                OutPipeType = (OutPipeEnum)Convert.ToInt32(data[outPipeTypeKey].ToString());
            }
        }

        public override JsonData ToJsonData()
        {
            var data = base.ToJsonData();
            // Both extras are always written, even when they are the default or empty, so a
            // written path always holds both keys.
            data[outPipeTypeKey] = (int)OutPipeType;
            data[R_InsideMapKey] = R_InsideMap.ToJsonData(a => (int)a, b => b.ToJsonData(a => (int)a));
            return data;
        }
        public Dictionary<REnum, List<InsideEnum>> R_InsideMap = new Dictionary<REnum, List<InsideEnum>>();
        /// <summary>
        /// The explicit numbers are what gets saved, so changing one changes the meaning of data
        /// already saved.
        /// </summary>
        public enum REnum
        {
            UNK = 0,

            EleLine_15 = 1,
            EleLine_25 = 2,

            ElePipe_16 = 101,
            ElePipe_20 = 102,
            ElePipe_25 = 103,

            WaterInPipe_9_5 = 201,
            WaterInPipe_6_5 = 202,

            WaterPipe_16 = 302,
            WaterPipe_20 = 303,
            WaterPipe_Out = 304,
            WaterPipe_In = 305,
        }

        /// <summary>
        /// InsideEnum and OutPipeEnum take implicit values from 0 in declaration order, so
        /// reordering them changes how saved integers are read.
        /// </summary>
        public enum InsideEnum
        {
            Air,
            Zero,
            Fire,
            Ground,

            ControlA,
            ControlB,
        }

        public enum OutPipeEnum
        {
            Default,
            ForceEle,
            WeakEle,
            Water,
        }

        public OutPipeEnum OutPipeType = OutPipeEnum.Default;
    }
}
