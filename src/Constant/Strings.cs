/*
 * Holds string constants: a version tag, a reserved id, a socket id and the key names for the main
 * JSON data.
 */
namespace WiringAlgo_2_0.Constant
{
    public static class Strings
    {
        public static readonly string CurrentVersion = "TALTARIA_WIRE_2_0_190527_1300";

        public static readonly string ResveredId = "0";
        public static readonly string WeakBoxSocketId = "__WeakBoxForceSocket";

        /// <summary>
        /// Top-level JSON key names; changing a value renames that key for every piece of code that
        /// uses the constant.
        /// </summary>
        public static class MainJsonDataKey
        {
            public static readonly string VersionKey = "Version";
            public static readonly string ResultKey = "Result";
            public static readonly string ErrorKey = "ErrorMassage";
            public static readonly string UserIdKey = "UserId";
            public static readonly string WaterResultKey = "WaterResult";
            public static readonly string DebugKey = "DebugInfo";
            public static readonly string DataKey = "Data";
            public static readonly string ExportKey = "ExportData";

            public static readonly string PlaneTurnMaxRInMMKey = "PlaneTurnMaxRInMM";
        }
    }
}
