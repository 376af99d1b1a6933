/*
 * Values are explicit and out of order: CycHotPipe is 10, after the electric pipes at 5 and 6.
 */
namespace WiringAlgo_2_0.Constant
{
    public enum TheType
    {
        UnKnown = 0,
        Wall = 1,
        HotWaterPipe = 2,
        ColdWaterPipe = 3,
        PrefilterWaterPipe = 4,
        CycHotPipe = 10,
        
        ForceElePipe = 5,
        WeakElePipe = 6,
    }
}
