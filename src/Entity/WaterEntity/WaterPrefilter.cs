namespace WiringAlgo_2_0.Entity.WaterEntity
{
    /// <summary>
    /// 前置过滤器（进水方向见 InDir）
    /// </summary>
    public class WaterPrefilter : WaterEntityBase
    {
    }
}
