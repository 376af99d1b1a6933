/*
 * Names the six Unity axis unit vectors and two quarter-turn rotations. Note that Vector3.back is
 * negative Z and Vector3.forward positive Z.
 */
using UnityEngine;
using UnityGeometryHelper;
using WiringAlgo_2_0.Entity;

namespace WiringAlgo_2_0.Constant
{
    public static class GeometricConstant
    {
        public static readonly Vector3 NegativeXDir = Vector3.left;
        public static readonly Vector3 PositiveXDir = Vector3.right;

        public static readonly Vector3 NegativeZDir = Vector3.back;
        public static readonly Vector3 PositiveZDir = Vector3.forward;

        public static readonly Vector3 NegativeYDir = Vector3.down;
        public static readonly Vector3 PositiveYDir = Vector3.up;

        /// <summary>
        /// TurnLeft and TurnRight differ only in the sign of the second Euler angle, -90 versus 90.
        /// </summary>
        public static readonly Quaternion TurnLeft = QuaternionUtility.Euler(0, -90, 0);
        public static readonly Quaternion TurnRight = QuaternionUtility.Euler(0, 90, 0);
    }
}
