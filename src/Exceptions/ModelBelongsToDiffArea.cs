/*
 * Exception with the ModelBelongsToDiffArea code, created either bare or with a message passed to
 * the base unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class ModelBelongsToDiffArea : AlgoExceptionBase
    {
        public ModelBelongsToDiffArea() : base(ExceptionManager.ErrorCode.ModelBelongsToDiffArea) { }

        public ModelBelongsToDiffArea(string message) : base(ExceptionManager.ErrorCode.ModelBelongsToDiffArea, message) { }
    }
}
