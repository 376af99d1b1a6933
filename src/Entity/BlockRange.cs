/*
 * An axis-aligned box given by a center and a half-extent on each axis, tagged with the blocker
 * that owns it; the min and max bounds are worked out again on every read.
 */
using UnityEngine;

namespace WiringAlgo_2_0.Entity
{
    public class BlockRange
    {
        public readonly Vector3 Center;
        /// <summary>
        /// These ranges are half-widths: a center x of 2 with XBlockRange 0.5 gives XMin 1.5 and
        /// XMax 2.5.
        /// </summary>
        public readonly float XBlockRange;
        public readonly float YBlockRange;
        public readonly float ZBlockRange;
        public float XMin { get { return Center.x - XBlockRange; } }
        public float XMax { get { return Center.x + XBlockRange; } }
        public float YMin { get { return Center.y - YBlockRange; } }
        public float YMax { get { return Center.y + YBlockRange; } }
        public float ZMin { get { return Center.z - ZBlockRange; } }
        public float ZMax { get { return Center.z + ZBlockRange; } }
        public IBlocker TheBlocker;

        public BlockRange(Vector3 center, float xBlockRange, float yBlockRange, float zBlockRange, IBlocker theBlocker)
        {
            Center = center;
            XBlockRange = xBlockRange;
            YBlockRange = yBlockRange;
            ZBlockRange = zBlockRange;
            TheBlocker = theBlocker;
        }
    }
}
