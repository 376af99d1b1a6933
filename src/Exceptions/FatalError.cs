/*
 * Exception with the FatalError code; its message form wraps the given text in a fixed prefix and
 * suffix.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class FatalError : AlgoExceptionBase
    {
        public FatalError() : base(ExceptionManager.ErrorCode.FatalError) { }

        public FatalError(string message):base(ExceptionManager.ErrorCode.FatalError, "[FatalError] ErrorCode: " + message + "请联系客服") { }
    }

}
