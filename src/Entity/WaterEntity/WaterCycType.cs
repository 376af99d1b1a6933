/*
 * Default is 0; BigCyc and SmallCyc are set to 10 and 11.
 */
namespace WiringAlgo_2_0.Entity.WaterEntity
{
    public enum WaterCycType
    {
        Default = 0,
        BigCyc = 10,
        SmallCyc = 11,
    }
}
