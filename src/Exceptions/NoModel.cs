/*
 * Internal exception with the NoModel code, created bare or with an unchanged message.
 */
namespace WiringAlgo_2_0.Exceptions
{
    class NoModel : AlgoExceptionBase
    {
        public NoModel() : base(ExceptionManager.ErrorCode.NoModel) { }

        public NoModel(string message):base(ExceptionManager.ErrorCode.NoModel,message) { }
         
    }
}
