/*
 * Exception with the ModelOnWallBothSide code, built bare or with a message passed to the base
 * unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class ModelOnWallBothSide : AlgoExceptionBase
    {
        public ModelOnWallBothSide() : base(ExceptionManager.ErrorCode.ModelOnWallBothSide) { }

        public ModelOnWallBothSide(string message) : base(ExceptionManager.ErrorCode.ModelOnWallBothSide, message) { }
    }
}
