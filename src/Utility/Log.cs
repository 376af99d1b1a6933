/*
 * Prefixes messages with "[log] " and forwards them to the assignable _Info callback, doing
 * nothing while it is unset.
 */
using UnityEngine;
namespace WiringAlgo_2_0.Utility {
    public static class Log {
        public static void Info(object a) {
            var sendLog = "[log] " + a;
            _Info?.Invoke(sendLog);
        }
        public delegate void Print(object toPrint);
        public static Print _Info;
    }
}
