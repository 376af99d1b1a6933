/*
 * Hands out loop ids from static counters and classifies ids by sign and range through int
 * extensions. The counters are shared by all callers, and this class never resets them.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;

namespace taltaria.Utility {
    public static class LoopIdDispatcher {
        static int nextEleLoopId = 1;
        static int nextElvLoopId = -1;
        static int nextSwitchLightId = 1000;
        /// <summary>
        /// Each read returns the current value and then advances it: switch-light ids run 1000,
        /// 1001, …; force ids run 1, 2, …; weak ids run −1, −2, …
        /// </summary>
        public static int NextSwitchLightId => nextSwitchLightId++;
        public static int NextForceEleLoopId => nextEleLoopId++;
        public static int NextWeakEleLoopId => nextElvLoopId--;

        public static Dictionary<int, List<BaseBox.WeakType>> LoopWeakTypeMap = new Dictionary<int, List<BaseBox.WeakType>>();

        /// <summary>
        /// 是一个主回路，回路Id > 0
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsForceId(this int id) {
            return id > 0;
        }
        /// <summary>
        /// 是一个虚拟回路，回路Id &lt; 0
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsWeakId(this int id) {
            return id < 0;
        }
        /// <summary>
        /// 是一个智能照明自动生成的回路
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsLightId(this int id) {
            return id >= 1000 && id < 2000;
        }

        public static bool IsUserSetId(this int id) {
            // The magnitude must be strictly above 2000, so 2000 and −2000 are not user set.
            return UnityEngine.Mathf.Abs(id) > 2000;
        }
    }
}
