/*
 * A hot supply point as it is imported; it adds nothing beyond reporting hot.
 */
namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 热水供水口（导入时冷热未分开，UpdateHotWaterSupplyer 拆成热供与冷耗）
    /// </summary>
    public class HotWaterSupplyer_NotDivided : WaterEntityBase
    {
        public override bool IsHot { get { return true; } }
    }
}
