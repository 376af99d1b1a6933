/*
 * Exception with the DataError code; its message form wraps the given text in a fixed prefix and
 * suffix.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class DataError : AlgoExceptionBase
    {
        public DataError() : base(ExceptionManager.ErrorCode.DataError)
        {
        }

        public DataError(string message) : base(ExceptionManager.ErrorCode.DataError, "[DataError] ErrorCode:" + message + "请联系客服")
        { }
    }
}
