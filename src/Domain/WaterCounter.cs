/*
 * Counts the water points of a plan. It keeps five running totals and, for the same five kinds, a
 * count per area keyed by area id. Each Add method raises one counter by one. Totals and per-area
 * maps are raised by separate calls, so a caller counting a point in an area calls both to keep
 * them in step. The counts live in the shared Instance, and this class has no method that resets
 * them.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Domain
{
    /// <summary>
    /// 水路点位统计：楼层入户数（Inner）与终端点位数（WaterPop），总数与按区域 id 计
    /// </summary>
    public class WaterCounter
    {
        private static WaterCounter _instance;
        /// <summary>
        /// Created on first read and then shared by all callers, so counts from every caller add up
        /// in one object.
        /// </summary>
        public static WaterCounter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WaterCounter();
                }
                return _instance;
            }
        }

        public int InnerCount;
        public int DoubleInnerCount;
        public int ColdWaterPopCount;
        public int HotWaterPopCount;
        public int DoubleWaterPopCount;

        public Dictionary<string, int> InnerInArea = new Dictionary<string, int>();
        public Dictionary<string, int> DoubleInnerInArea = new Dictionary<string, int>();
        public Dictionary<string, int> ColdWaterPopInArea = new Dictionary<string, int>();
        public Dictionary<string, int> HotWaterPopInArea = new Dictionary<string, int>();
        public Dictionary<string, int> DoubleWaterPopInArea = new Dictionary<string, int>();

        public void AddInner() { InnerCount++; }
        public void AddDoubleInner() { DoubleInnerCount++; }
        public void AddColdWaterPop() { ColdWaterPopCount++; }
        public void AddHotWaterPop() { HotWaterPopCount++; }
        public void AddDoubleWaterPop() { DoubleWaterPopCount++; }

        public void AddInnerInArea(string areaId) { AddIn(InnerInArea, areaId); }
        public void AddDoubleInnerInArea(string areaId) { AddIn(DoubleInnerInArea, areaId); }
        public void AddColdWaterPopInArea(string areaId) { AddIn(ColdWaterPopInArea, areaId); }
        public void AddHotWaterPopInArea(string areaId) { AddIn(HotWaterPopInArea, areaId); }
        public void AddDoubleWaterPopInArea(string areaId) { AddIn(DoubleWaterPopInArea, areaId); }

        /// <summary>
        /// Stores one more than the count SaveGet returns for areaId, so repeated calls for the
        /// same id add up in one entry.
        /// </summary>
        private static void AddIn(Dictionary<string, int> map, string areaId)
        {
            map[areaId] = map.SaveGet(areaId) + 1;
        }
    }
}
