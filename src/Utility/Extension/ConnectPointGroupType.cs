/*
 * Three connect-point groups after Unknown, which is 0 and the default.
 */
namespace WiringAlgo_2_0.Utility.Extension
{
    public enum ConnectPointGroupType
    {
        Unknown = 0,
        ForceSupplyGroup,
        ForceUseGroup,
        WeakGroup
    }
}
