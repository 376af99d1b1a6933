/*
 * Exception with the GroundSocketCantFindPlaceToPipe error code; callers may pass a message, which
 * reaches the base Exception unchanged, or throw it bare with only the code set.
 */
using UnityEngine;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class GroundSocketCantFindPlaceToPipe : AlgoExceptionBase
    {
        public GroundSocketCantFindPlaceToPipe() : base(ExceptionManager.ErrorCode.GroundSocketCantFindPlaceToPipe)
        {

        }

        public GroundSocketCantFindPlaceToPipe(string message):base(ExceptionManager.ErrorCode.GroundSocketCantFindPlaceToPipe,message)
        {

        }
    }
}
