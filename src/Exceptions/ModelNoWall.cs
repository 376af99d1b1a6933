/*
 * Exception with the ModelNoWall code; the bare constructor is private, so callers must supply a
 * message.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class ModelNoWall : AlgoExceptionBase
    {
        private ModelNoWall() : base(ExceptionManager.ErrorCode.ModelNoWall) { }
        public ModelNoWall(string message) : base(ExceptionManager.ErrorCode.ModelNoWall, message) { }
    }
}
