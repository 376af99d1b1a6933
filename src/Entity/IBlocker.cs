using System.Collections.Generic;
using UnityEngine;

namespace WiringAlgo_2_0.Entity
{
    public interface IBlocker
    {
        /// <summary>
         /// A和B面是否能过管子
         /// </summary>
         /// <param name="entityToCheck"></param>
         /// <param name="targetDir"></param>
         /// <param name="width"></param>
         /// <param name="length"></param>
         /// <returns></returns>
        bool IsBlocked(EndEntity entityToCheck, Vector3 targetDir, float width, float length, bool useSafeDis);

        /// <summary>
        /// Returns the range this blocker occupies, as reported by the implementation.
        /// </summary>
        BlockRange GetBlockRange();

        /// <summary>
        /// Blocking distance per side direction, keyed by Vector3. Lookups need exactly equal
        /// vectors.
        /// </summary>
        Dictionary<Vector3, float> BlockDistanceOnSide { get; set; }
    }
}
