/*
 * Supplies spacing values between wall and pipe types. Two nested lookup tables give a spacing for
 * each ordered pair of TheType values: the regular DefaultMapping and the tighter MinMapping.
 * GetWaterPop maps a water pipe type to a per-type offset built from offsetPop. All of these are
 * static readonly and set once during static initialization, partly from EngineeringConstant
 * values.
 */
using System.Collections.Generic;

namespace WiringAlgo_2_0.Constant
{
    public static class DistanceOffset
    {
        /// <summary>
        /// Returns the pop for the four water pipe types: Hot 0.1, CycHot 0.2, Cold 0.3 and
        /// Prefilter 0.4. For example, ColdWaterPipe gives offsetPop * 3.
        /// </summary>
        public static float GetWaterPop(TheType waterType)
        {
            switch (waterType)
            {
                case TheType.HotWaterPipe: return hotWaterPop;
                case TheType.CycHotPipe: return cycHotWaterPop;
                case TheType.ColdWaterPipe: return coldHotWaterPop;
                case TheType.PrefilterWaterPipe: return prefilerHotWaterPop;
                // Wall, UnKnown and both electric pipe types fall through to here and get
                // MinWorkingOffset, 0.1, which equals the hot water value.
                default:
                    return EngineeringConstant.MinWorkingOffset;
            }
        }
        /// <summary>
        /// Read as DefaultMapping[a][b]. Each of the seven keyed types has a row covering the same
        /// seven types; UnKnown has no row, so indexing with it throws KeyNotFoundException. The
        /// table is not symmetric, so argument order matters: [PrefilterWaterPipe][CycHotPipe] is
        /// 0.2 but [CycHotPipe][PrefilterWaterPipe] is 0.1, and [ForceElePipe][CycHotPipe] is 0.05
        /// against 0.2 the other way. Two force pipes get ElePipeTrueOffset, 0.02 + 0.01 = 0.03,
        /// while force against weak gets EleElvSaveDistance, 0.3.
        /// </summary>
        public static readonly Dictionary<TheType, Dictionary<TheType, float>> DefaultMapping
            = new Dictionary<TheType, Dictionary<TheType, float>>()
            {
                {TheType.Wall,new Dictionary<TheType, float>(){
                    {TheType.Wall,0 },{TheType.HotWaterPipe,EngineeringConstant.MinWorkingOffset },{TheType.ColdWaterPipe,EngineeringConstant.MinWorkingOffset },
                    {TheType.PrefilterWaterPipe,EngineeringConstant.MinWorkingOffset},{ TheType.ForceElePipe,EngineeringConstant.MinWorkingOffset},
                    {TheType.WeakElePipe,EngineeringConstant.MinWorkingOffset},{TheType.CycHotPipe,0.2f}
                } },


                {TheType.HotWaterPipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.MinWorkingOffset }, {TheType.HotWaterPipe,0 },{TheType.ColdWaterPipe,0.1f },
                    {TheType.PrefilterWaterPipe,0.1f },{ TheType.ForceElePipe,0.2f},
                    {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0.1f}
                }},
                {TheType.CycHotPipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,0.2f}, {TheType.HotWaterPipe,0.1f},{TheType.ColdWaterPipe,0.1f},
                    {TheType.PrefilterWaterPipe,0.1f},{ TheType.ForceElePipe,0.2f},
                    {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0 }

                }},
                {TheType.ColdWaterPipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.MinWorkingOffset }, {TheType.HotWaterPipe,0.1f },  { TheType.ColdWaterPipe,0}, {
                        TheType.PrefilterWaterPipe,0.1f},{ TheType.ForceElePipe,0.2f},
                    {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0.1f}}},

                    {TheType.PrefilterWaterPipe,new Dictionary<TheType, float>(){
                        {TheType.Wall,EngineeringConstant.MinWorkingOffset }, {TheType.HotWaterPipe,0.1f },  { TheType.ColdWaterPipe,0.1f},
                        {TheType.PrefilterWaterPipe, 0},{ TheType.ForceElePipe,0.2f},
                        {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0.2f}
                    }},
                {TheType.ForceElePipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.MinWorkingOffset }, {TheType.HotWaterPipe,0.2f }, {TheType.ColdWaterPipe,0.2f}, {
                        TheType.PrefilterWaterPipe,0.1f},
                    {TheType.ForceElePipe,EngineeringConstant.ElePipeTrueOffset},
                    {TheType.WeakElePipe,EngineeringConstant.EleElvSaveDistance},
                    {TheType.CycHotPipe,0.05f}
                }},
                {TheType.WeakElePipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.MinWorkingOffset }, {TheType.HotWaterPipe,0.2f }, {TheType.ColdWaterPipe,0.2f}, {
                        TheType.PrefilterWaterPipe,0.1f},{ TheType.ForceElePipe,EngineeringConstant.EleElvSaveDistance},
                    {TheType.WeakElePipe,EngineeringConstant.ElePipeTrueOffset},
                    {TheType.CycHotPipe,0.05f}
                }}
            };

        /// <summary>
        /// Same shape, keys and asymmetry as DefaultMapping, with two kinds of change. Wall spacing
        /// for every pipe type except CycHotPipe drops from 0.1 to Min_MinWorkingOffset, 0.05, in
        /// both the Wall row and each pipe row's Wall entry. Force against weak drops from 0.3 to
        /// Min_EleElvSaveDistance, 0.03. Wall against CycHotPipe stays 0.2 in both tables.
        /// </summary>
        public static readonly Dictionary<TheType, Dictionary<TheType, float>> MinMapping =
                     new Dictionary<TheType, Dictionary<TheType, float>>()
                     {
                {TheType.Wall,new Dictionary<TheType, float>(){
                    {TheType.Wall,0 },{TheType.HotWaterPipe,EngineeringConstant.Min_MinWorkingOffset },{TheType.ColdWaterPipe,EngineeringConstant.Min_MinWorkingOffset },{TheType.PrefilterWaterPipe,EngineeringConstant.Min_MinWorkingOffset},
                    { TheType.ForceElePipe,EngineeringConstant.Min_MinWorkingOffset},
                    {TheType.WeakElePipe,EngineeringConstant.Min_MinWorkingOffset},{TheType.CycHotPipe,0.2f}
                } },


                {TheType.HotWaterPipe,new Dictionary<TheType, float>(){{TheType.Wall,EngineeringConstant.Min_MinWorkingOffset },
                    {TheType.HotWaterPipe,0 },{TheType.ColdWaterPipe,0.1f }, {TheType.PrefilterWaterPipe,0.1f}, { TheType.ForceElePipe,0.2f},
                    {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0.1f}
                }},
                {TheType.CycHotPipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,0.2f},{TheType.HotWaterPipe,0.1f}, {TheType.ColdWaterPipe,0.1f},
                    {TheType.PrefilterWaterPipe,0.1f},{ TheType.ForceElePipe,0.2f},
                    {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0 }

                }},
                {TheType.ColdWaterPipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.Min_MinWorkingOffset}, {TheType.HotWaterPipe,0.1f}, { TheType.ColdWaterPipe,0}, {TheType.PrefilterWaterPipe,0.1f},
                    { TheType.ForceElePipe,0.2f},{TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0.1f}}},

                    {TheType.PrefilterWaterPipe,new Dictionary<TheType, float>(){
                        {TheType.Wall,EngineeringConstant.Min_MinWorkingOffset}, {TheType.HotWaterPipe,0.1f }, { TheType.ColdWaterPipe,0.1f},
                        {TheType.PrefilterWaterPipe, 0},{ TheType.ForceElePipe,0.2f},
                        {TheType.WeakElePipe,0.2f},{TheType.CycHotPipe,0.2f}
                    }},
                {TheType.ForceElePipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.Min_MinWorkingOffset}, {TheType.HotWaterPipe,0.2f}, {TheType.ColdWaterPipe,0.2f}, { TheType.PrefilterWaterPipe,0.1f},
                    { TheType.ForceElePipe,EngineeringConstant.ElePipeTrueOffset},
                    {TheType.WeakElePipe,EngineeringConstant.Min_EleElvSaveDistance},
                    {TheType.CycHotPipe,0.05f}
                }},
                {TheType.WeakElePipe,new Dictionary<TheType, float>(){
                    {TheType.Wall,EngineeringConstant.Min_MinWorkingOffset}, {TheType.HotWaterPipe,0.2f}, {TheType.ColdWaterPipe,0.2f}, { TheType.PrefilterWaterPipe,0.1f},
                    { TheType.ForceElePipe,EngineeringConstant.Min_EleElvSaveDistance}, { TheType.WeakElePipe,EngineeringConstant.ElePipeTrueOffset},
                    {TheType.CycHotPipe,0.05f}
                }}
                     };


        /// <summary>
        /// This must stay above the pop fields. Static readonly fields initialize in declaration
        /// order, so moving it below them would make each multiplication read 0 and every pop would
        /// become 0.
        /// </summary>
        public static readonly float offsetPop = 0.1f;
        //pop越小越离墙体近
        public static readonly float hotWaterPop = offsetPop * 1;
        /// <summary>
        /// Each step adds one more offsetPop, so the Hot, CycHot, Cold and Prefilter pops are 1, 2,
        /// 3 and 4 times 0.1 in float arithmetic, strictly increasing in that order.
        /// </summary>
        public static readonly float cycHotWaterPop = offsetPop * 2;
        public static readonly float coldHotWaterPop = offsetPop * 3;
        public static readonly float prefilerHotWaterPop = offsetPop * 4;
    }

}
