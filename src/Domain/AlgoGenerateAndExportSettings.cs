/*
 * Holds one shared settings object: the cold-supply pipe choice and the groove length limits per
 * wall type in millimetres. All are public fields that keep their defaults (the first enum member,
 * zero) until something assigns them.
 */
namespace WiringAlgo_2_0.Domain
{
    /// <summary>
    /// 算法生成与导出设置（由后台配置）
    /// </summary>
    public class AlgoGenerateAndExportSettings
    {
        private static AlgoGenerateAndExportSettings _instance;
        /// <summary>
        /// Created on first read and reused afterwards, so every caller sees the same field values.
        /// </summary>
        public static AlgoGenerateAndExportSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AlgoGenerateAndExportSettings();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 冷水供水管径
        /// </summary>
        public enum WaterPipe
        {
            PipeFPS25,
            PipeFPS32,
        }

        public WaterPipe ColdSupply;

        /// <summary>
        /// 各类墙体开槽最大长度（mm）
        /// </summary>
        public float BearingWallMaxLengthInMM_ele;
        public float NormalWallMaxLengthInMM_ele;
        public float LightWallMaxLengthInMM_ele;
    }
}
