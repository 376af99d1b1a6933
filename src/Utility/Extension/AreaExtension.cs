/*
 * Reports whether a point lies in any area of the list, stopping at the first area that contains
 * it; an empty list gives false.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using UnityEngine;

namespace WiringAlgo_2_0.Utility.Extension
{
    public static class AreaExtension
    {
        public static bool IsPointInArea(this List<Area> areas, Vector3 point)
        {
            for (int i = 0; i < areas.Count; i++)
            {
                if (areas[i].IsPointInArea(point))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
