/*
 * Keeps one shared settings object, created on first use, whose public field holds a default turn
 * limit.
 */
namespace WiringAlgo_2_0.Domain
{
    public class EleExportSetting
    {
        private static EleExportSetting _instance;
        public static EleExportSetting Instance
        {
            get
            {
                // The first read creates the object, and later reads return that same object, so a
                // field change is seen by every caller.
                if (_instance == null)
                {
                    _instance = new EleExportSetting();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 平面转弯最大内径
        /// </summary>
        public float PipePlaneTurnMaxRInM = 0.4f;
    }
}
