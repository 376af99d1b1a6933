/*
 * Placement on an entity; Unknown is 0, which is also the default.
 */
namespace WiringAlgo_2_0.Entity
{
    public enum OnSideType {
        Unknown = 0,
        AtStartOrA,
        AtEndOrB,
        AtSelfOrMid,
    }
}
