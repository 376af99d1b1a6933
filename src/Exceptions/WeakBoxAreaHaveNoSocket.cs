/*
 * Exception with the WeakBoxAreaHaveNoSocket code, created bare or with a message passed to the
 * base unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class WeakBoxAreaHaveNoSocket : AlgoExceptionBase
    {
        public WeakBoxAreaHaveNoSocket() : base(ExceptionManager.ErrorCode.WeakBoxAreaHaveNoSocket) { }

        public WeakBoxAreaHaveNoSocket(string message) : base(ExceptionManager.ErrorCode.WeakBoxAreaHaveNoSocket, message)
        {
        }
    }
}
