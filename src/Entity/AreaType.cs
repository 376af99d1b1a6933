/*
 * Area kinds with Unknown at -1, so the default, 0, is PublicArea.
 */
namespace WiringAlgo_2_0.Entity
{
    public enum AreaType
    {
        Unknown = -1,
        PublicArea = 0,
        LivingArea = 1
    }
}
