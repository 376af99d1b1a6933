/*
 * Exception with the NoStructure code, created bare or with a message passed to the base
 * unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class NoStructure : AlgoExceptionBase
    {
        public NoStructure() : base(ExceptionManager.ErrorCode.NoStructure) { }
        public NoStructure(string message) : base(ExceptionManager.ErrorCode.NoStructure, message) { }
    }
}
