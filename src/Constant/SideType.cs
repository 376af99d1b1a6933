/*
 * Four sides numbered from 1, so default(SideType), 0, names no member.
 */
namespace WiringAlgo_2_0.Constant
{
    public enum SideType
    {
        Up = 1,
        Down = 2,
        Lelf = 3,
        Rright = 4,
    }
}
