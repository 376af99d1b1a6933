/*
 * Assigns each connect point a group type, then buckets points by group, by owning entity, or by
 * the entity of the point GetHigher returns. SetAndDivivedToGroup only reads GroupType, so
 * InitGroup must run on the list first.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using taltaria.Utility;

namespace WiringAlgo_2_0.Utility.Extension
{
    public static class ConnectPointExtension
    {
        public static void InitGroup(this ConnectPoint point)
        {
            // The checks run in priority order: a weak loop id wins even when a supply entity is
            // on either end, and the supply check runs only for non-weak points.
            if (LoopIdDispatcher.IsWeakId(point.EleLoopId))
            {
                point.GroupType = ConnectPointGroupType.WeakGroup;
                point.Connected.GroupType = ConnectPointGroupType.WeakGroup;// 因为要把连接对象一起算到里面去
                return;
            }
            // Unlike the weak case, only this point is marked here, so its connected point keeps
            // whatever group it already had.
            if (point.EntityBelongsTo.IsSupply() || point.Connected.EntityBelongsTo.IsSupply())
            {
                point.GroupType = ConnectPointGroupType.ForceSupplyGroup;
                return;
            }
            point.GroupType = ConnectPointGroupType.ForceUseGroup;
        }
        public static void InitGroup(this List<ConnectPoint> points)
        {
            foreach (var p in points)
                p.InitGroup();
        }

        /// <summary>
        /// Nothing is set here; points are grouped by the GroupType that InitGroup already stored.
        /// </summary>
        public static Dictionary<ConnectPointGroupType, List<ConnectPoint>> SetAndDivivedToGroup(this List<ConnectPoint> points)
        {
            return points.DivideByValue(a => a.GroupType);
        }

        public static Dictionary<EntityBase, List<ConnectPoint>> DividedToHigherEntityGroup(this List<ConnectPoint> points)
        {
            var res = new Dictionary<EntityBase, List<ConnectPoint>>();
            for (int i = 0; i < points.Count; i++)
            {
                res.AddOrNew(points[i].GetHigher().EntityBelongsTo, points[i]);
            }
            return res;
        }

        public static Dictionary<EntityBase, List<ConnectPoint>> DividedToEntityGroup(this List<ConnectPoint> points)
        {
            var res = new Dictionary<EntityBase, List<ConnectPoint>>();

            foreach (var point in points)
                res.AddOrNew(point.EntityBelongsTo, point);

            return res;
        }
    }
}
