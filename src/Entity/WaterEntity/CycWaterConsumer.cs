/*
 * A hot-water circulation outlet that only marks itself hot through IsHot.
 */
namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 热水循环消耗口
    /// </summary>
    public class CycWaterConsumer : WaterEntityBase
    {
        public override bool IsHot { get { return true; } }
    }
}
