/*
 * Connection point kinds: DEFAULT is 0 and six typed kinds run from 1 to 6.
 */
namespace WiringAlgo_2_0.Entity
{
    public enum ConnectPointType
    {
        DEFAULT = 0,
        FORCEELE = 1,
        WEAKELE = 2,
        HOTWATER = 3,
        COLDWATER = 4,
        PREFILTER = 5,
        CYCWATER = 6,

    }
}
