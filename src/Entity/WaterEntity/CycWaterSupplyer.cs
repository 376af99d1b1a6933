/*
 * A hot-water circulation supply point that differs from the base only in reporting hot.
 */
namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 热水循环供水口
    /// </summary>
    public class CycWaterSupplyer : WaterEntityBase
    {
        public override bool IsHot { get { return true; } }
    }
}
