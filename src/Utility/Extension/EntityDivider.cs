/*
 * Buckets end entities into lists keyed by the area each one reports through InArea; because the
 * method is generic over EndEntity, callers keep their own element type.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;

namespace WiringAlgo_2_0.Utility.Extension
{
    public static class EntityDivider
    {
        public static Dictionary<Area, List<T>> DivideByArea<T>(this List<T> toDivide) where T : EndEntity
        {
            var res = new Dictionary<Area, List<T>>();

            for (int i = 0; i < toDivide.Count; i++)
                res.AddOrNew(toDivide[i].InArea, toDivide[i]);

            return res;
        }
    }
}
