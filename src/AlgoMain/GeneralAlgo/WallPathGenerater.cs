/*
 * Finds a path of walls between two walls. Both methods build a connection map from allWalls and
 * pass it to DFSHelper.GetShortPathFromTo, along with the caller's length and distance delegates.
 * ConnectWallToSystem first picks, from system, the wall nearest to the given wall and uses it as
 * the target.
 */
using System.Collections.Generic;
using System.Linq;
using WiringAlgo_2_0.Constant;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility;
using static WiringAlgo_2_0.Utility.Delegates;
using WiringAlgo_2_0.Utility.Extension;


namespace WiringAlgo_2_0.AlgoMain.GeneralAlgo
{
    public static class WallPathGenerater
    {
        //查找某墙和某图的最近距离，传进来的wall不在walls里面
        public static List<WallSegment> ConnectWallToSystem(WallSegment wall, List<WallSegment> system, List<WallSegment> allWalls,
                                                            GetLength<WallSegment> lengthGetter, GetDistanceBetween<WallSegment, WallSegment> disGetter)
        {
            var map = allWalls.GetWallConnectMap();
            var closest = DistanceUtility.FindClosestPoint(
                system,
                wall,
                (a, b) =>
                {
                    // Two walls are as near as their closest pair of ends: this takes the smallest
                    // of the four start/end XZDistance values, so walls that meet at any end score
                    // zero.
                    return
                    UnityEngine.Mathf.Min(
                        a.WallStartPoint.XZDistance(b.WallStartPoint),
                        a.WallStartPoint.XZDistance(b.WallEndPoint),
                        b.WallStartPoint.XZDistance(a.WallEndPoint),
                        a.WallEndPoint.XZDistance(b.WallEndPoint)
                        );
                }
                );

            return DFSHelper.GetShortPathFromTo(map, wall, closest, lengthGetter, disGetter, true);
        }

        public static List<WallSegment> GenerateWallPathBetween(WallSegment from, WallSegment to, List<WallSegment> allWalls, GetLength<WallSegment>
                                                                lengthGetter, GetDistanceBetween<WallSegment, WallSegment> disGetter)
        {
            // The connection map is rebuilt from allWalls on each call, so repeated calls pay that
            // cost each time.
            return DFSHelper.GetShortPathFromTo(allWalls.GetWallConnectMap(), from, to, lengthGetter, disGetter, true);
        }
    }
}
