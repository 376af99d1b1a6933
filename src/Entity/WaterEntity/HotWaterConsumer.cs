/*
 * A hot-water outlet: IsHot returns true, and the full constructor passes position, wall, area,
 * directions and pipe interface point straight to the base.
 */
using UnityEngine;

namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 热水消耗口
    /// </summary>
    public class HotWaterConsumer : WaterEntityBase
    {
        public override bool IsHot { get { return true; } }

        public HotWaterConsumer() { }
        public HotWaterConsumer(string id, Vector3 position, string onWallId, string inAreaId, Vector3 forwardDir, Vector3 downDir, Vector3 pipeInterfacePoint)
            : base(id, position, onWallId, inAreaId, forwardDir, downDir, pipeInterfacePoint) { }
    }
}
