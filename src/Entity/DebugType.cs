/*
 * Debug item kinds; the numbering skips 2, so PowerText is 3.
 */
namespace WiringAlgo_2_0.Entity
{
    public enum DebugType
    {
        Point = 0,
        Line = 1,
        PowerText = 3,
    }
}
