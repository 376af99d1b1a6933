/*
 * Exception with the NoArea code, thrown bare or with a message passed on unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class NoArea : AlgoExceptionBase
    {
        public NoArea() : base(ExceptionManager.ErrorCode.NoArea) { }  

        public NoArea(string message):base(ExceptionManager.ErrorCode.NoArea,message) { }
    }
}
