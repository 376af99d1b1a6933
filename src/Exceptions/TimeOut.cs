/*
 * Exception with the TimeOut code, created bare or with a message passed on unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class TimeOut : AlgoExceptionBase
    {
        public TimeOut() : base(ExceptionManager.ErrorCode.TimeOut) { }  
      
        public TimeOut(string message):base(ExceptionManager.ErrorCode.TimeOut,message) { }
    }
}
