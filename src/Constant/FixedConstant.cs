/*
 * Defines one shared integer sentinel, Illegal, equal to -1.
 */
namespace WiringAlgo_2_0.Constant
{
    public static class FixedConstant
    {
        public const int Illegal = -1;
    }
}
