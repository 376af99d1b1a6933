namespace WiringAlgo_2_0.AlgoMain.GeneralAlgo
{
    /// <summary>
    /// Constant keys for per-side settings. The names reflect the meaning of each flag or count,
    /// and consumers look up the exact string.
    /// </summary>
    public static class WallSideConfig
    {
        /// <summary>
        /// 此墙面热水孔位数量
        /// </summary>
        public const string SideHotCount = "SideHotCount";
        /// <summary>
        /// 此墙面冷水孔位数量
        /// </summary>
        public const string SideColdCount = "SideColdCount";
        /// <summary>
        /// 此墙面是否有冷水孔位
        /// </summary>
        public const string SideHaveCold = "SideHaveCold";
        /// <summary>
        /// 此墙面是否有热水孔位
        /// </summary>
        public const string SideHaveHot = "SideHaveHot";
        /// <summary>
        /// 此墙面是否属于背景墙
        /// </summary>
        public const string SideHaveArea = "SideHaveArea";
        /// <summary>
        /// 此背景墙面是否为公卫区域
        /// </summary>
        public const string SideAreaIsPublic = "SideAreaIsPublic";
        /// <summary>
        /// 背景墙是否含有冷水孔位
        /// </summary>
        public const string SideAreaHaveCold = "SideAreaHaveCold";
        /// <summary>
        /// 背景墙是否含有热水孔位
        /// </summary>
        public const string SideAreaHaveHot = "SideAreaHaveHot";
        /// <summary>
        /// 背景墙上热水孔位个数
        /// </summary>
        public const string SideAreaHotCount = "SideAreaHotCount";
        /// <summary>
        /// 背景墙上冷水孔位个数
        /// </summary>
        public const string SideAreaColdCount = "SideAreaColdCount";
        /// <summary>
        /// 同房间内冷水管进入方向
        /// </summary>
        public const string UseSameSideAsCold = "UseSameSideAsCold";
        /// <summary>
        /// 同房间内热水管进入方向
        /// </summary>
        public const string UseSameSideAsHot = "UseSameSideAsHot";
        /// <summary>
        /// 此墙面是自定义设置的
        /// </summary>
        public const string CustomSetMustUse = "CustomSetMustUse";
    }
}
