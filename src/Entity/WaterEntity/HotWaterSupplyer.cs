/*
 * A hot-water supply point that reports hot through IsHot. Its full constructor forwards every
 * value to the base, so code can build one with its whole placement in a single call.
 */
using UnityEngine;

namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 热水供水口（由 HotWaterSupplyer_NotDivided 拆出）
    /// </summary>
    public class HotWaterSupplyer : WaterEntityBase
    {
        public override bool IsHot { get { return true; } }

        public HotWaterSupplyer() { }
        public HotWaterSupplyer(string id, Vector3 position, string onWallId, string inAreaId, Vector3 forwardDir, Vector3 downDir, Vector3 pipeInterfacePoint)
            : base(id, position, onWallId, inAreaId, forwardDir, downDir, pipeInterfacePoint) { }
    }
}
