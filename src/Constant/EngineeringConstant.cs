/*
 * Holds the distance, power and count constants read by DistanceOffset's tables and other code.
 * All are static readonly fields fixed after type initialization, except ElePipeTrueOffset, a
 * getter computed on each read.
 */
using UnityEngine;

namespace WiringAlgo_2_0.Constant
{
    public static class EngineeringConstant
    {
        //所有的距离最好写作平面距离！
        public static float ElePipeTrueOffset => (EleElvPipeR + EleElvPipeOffset);
        /// <summary>
        /// ElePipeTrueOffset adds this to EleElvPipeOffset on every read, 0.02 + 0.01 = 0.03.
        /// Changing either value shifts the force-force and weak-weak entries in both
        /// DistanceOffset tables.
        /// </summary>
        public static readonly float EleElvPipeR = 0.02f;
        public static readonly float EleElvPipeOffset = 0.01f;
        public static readonly float EleElvSaveDistance = 0.3f;
        public static readonly float Min_EleElvSaveDistance = 0.03f;//最小有墙的电管和电箱间距

        public static readonly float BaseBoxPipeOffset = 0.015f;
        public static readonly float BaseBoxCenterOffset = 0.044f;

        public static readonly float MinWorkingOffset = 0.1f;//管子最小距离墙体距离
        public static readonly float Min_MinWorkingOffset = 0.05f;//管子到墙最小的时候的管子墙体距离

        public static readonly float WaterPipeR = 0.02f;
        public static readonly float WaterPipeOffset = 0.05f;
        public static readonly float WaterPipeHotColdOffset = 0.1f;
        public static readonly float WaterPipeTopOffset = 0.05f;

        public static readonly int ForceLoop25LineMaxPower = 5500;
        public static readonly int ForceLoop4LineMaxPower = 7040;

        public static readonly float WallPipeGoThroughSideSafeOffset = 0.05f;//墙体开洞管子和左右端距离
        public static readonly float DoorPipeGoThroughSideSafeOffset = 0.2f;//门洞开洞管子和左右端距离
        public static readonly float MaxRectCount = 49;
    }
}
