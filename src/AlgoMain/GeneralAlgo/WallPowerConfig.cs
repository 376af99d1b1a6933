/*
 * Names the JSON keys that describe a wall, under the nested ExpType enum that places a wall
 * beside a main water wall. The keys cover wall length, cold and hot line presence and counts, the
 * same values for connected walls and nearby areas, and custom must-use and must-not-use flags.
 * The class adds no fields, so its JSON round trip is the base class's. That base writes an empty
 * JsonData and reads nothing back. Lookups match the string stored in each constant, which can
 * differ from the constant's name, as with WallTypeKey.
 */
using LitJson;

namespace WiringAlgo_2_0.AlgoMain.GeneralAlgo
{
    public class WallPowerConfig:DataConfig.DataConfigBase
    {
        /// <summary>
        /// Undefined is listed first, so it has value 0 and is what default(ExpType) or an unset
        /// ExpType field holds.
        /// </summary>
        public enum ExpType
        {
            /// <summary>
            /// 未定义
            /// </summary>
            Undefined,

            /// <summary>
            /// 主水墙
            /// </summary>
            WaterMainWall,

            /// <summary>
            /// 主水墙左侧（中性墙）
            /// </summary>
            WaterWallLeftSide,

            /// <summary>
            /// 主水墙右侧（窄墙）
            /// </summary>
            WaterWallRightSide
        }


        #region 客观属性
        //--墙长度
        public const string WallLength = "WallLength";

        //--标准墙长度
        public const string NorWallLength = "NormalWallLength";
        //--墙壁类型
        public const string WallTypeKey = "WallTypeIsBear";

        //--墙壁冷线属性
        public const string WallHasCold = "WallHaveCold";

        //--墙面冷线根数
        public const string WallColdCount = "WallColdCount";

        //--标准墙面冷线根数
        public const string NorWallColdCount = "NormalWallColdCount";

        //--墙壁热线属性
        public const string WallHasHot = "WallHaveHot";

        //--墙面热线根数
        public const string WallHotCount = "WallHotCount";

        //--标准墙面热线根数
        public const string NorWallHotCount = "NorWallHotCount";

        //--相连墙壁有无冷线
        public const string ConnectWallsHaveCold = "ConnectWallsHaveCold";

        //--相连墙壁冷线根数
        public const string ConnectWallsColdCount = "ConnectWallsColdCount";

        //--标准相连墙壁冷线根数
        public const string NorConnectWallsColdCount = "NorConnectWallsColdCount";

        //--相连墙壁有无热线
        public const string ConnectWallsHaveHot = "ConnectWallsHaveHot";

        //--相连墙壁热线根数
        public const string ConnectWallsHotCount = "ConnectWallsHotCount";

        //--标准相连墙壁热线根数
        public const string NorConnectWallsHotCount = "NorConnectWallsHotCount";


        //--能否相连墙壁进房间
        public const string HaveToTurn = "HaveToTurn";

        //--同区域临近功能区域是否有冷线
        public const string SideAreaHaveCold = "SideAreaHaveCold";

        //--同区域临近功能区域冷线根数
        public const string SideAreaColdCount = "SideAreaColdCount";

        //--标准同区域临近功能区域冷线根数
        public const string NorSideAreaColdCount = "NorSideAreaColdCount";

        //--同区域临近功能区域是否有热线
        public const string SideAreaHaveHot = "SideAreaHaveHot";

        //--同区域临近功能区域热线根数
        public const string SideAreaHotCount = "SideAreaHotCount";

        //--标准同区域临近功能区域热线根数
        public const string NorSideAreaHotCount = "NorSideAreaHotCount";

        //--同区域临近功能区域类型
        public const string SideAreaType = "SideAreaTypeIsPublic";

        //--墙壁临近功能区域个数
        public const string SideHaveArea = "SideHaveArea";

        //--半墙走出线的相关属性
        public const string CoustomSetMustUse = "CoustomSetMustUse";
        /// <summary>
        /// Shares its role with CoustomSetMustUse: the two constants are separate keys, so setting
        /// one says nothing about the other.
        /// </summary>
        public const string CoustomSetMustNotUse = "CoustomSetMustNotUse";

        /// <summary>
        /// The stored strings of this key and the next equal their constant names, unlike several
        /// keys above.
        /// </summary>
        public const string IsOnMinPathForHaveWaterWall = "IsOnMinPathForHaveWaterWall";

        public const string IsParallelWallHaveWater = "IsParallelWallHaveWater";
        #endregion



        /// <summary>
        /// Sets nothing: every member here is a constant or the nested enum, so all instances are
        /// alike.
        /// </summary>
        public WallPowerConfig()
        {
        }


    
    }
}
