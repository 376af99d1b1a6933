/*
 * Wall kinds with Unknown at -1, so the default, 0, is Normal.
 */
namespace WiringAlgo_2_0.Entity
{
    public enum WallType
    {
        Unknown = -1,
        Normal,
        Bearing,
        Light,
        BRIDGE,
    }
}
