namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 冷热双联消耗口（UpdateDoubleConsumer 拆成热耗与冷耗）
    /// </summary>
    public class DoubleConsumer : WaterEntityBase
    {
    }
}
