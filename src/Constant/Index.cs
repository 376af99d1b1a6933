/*
 * Fixed slot numbers: 0 to 3 for base-box up, down, left and right, and 0 to 3 for wall start,
 * end, left and right. The two sets overlap.
 */
namespace WiringAlgo_2_0.Constant
{
    public static class Index
    {
        public static readonly int BaseBoxUp = 0;
        public static readonly int BaseBoxDown = 1;
        public static readonly int BaseBoxLeft = 2;
        public static readonly int BaseBoxRight = 3;

        public static readonly int WallStartIndex = 0;
        public static readonly int WallEndIndex = 1;
        public static readonly int WallLeftIndex = 2;
        public static readonly int WallRightIndex = 3;
    }
}
