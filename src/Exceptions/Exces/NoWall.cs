/*
 * Exception with the NoWall error code, built bare or with a message passed to the base unchanged.
 */
namespace WiringAlgo_2_0.Exceptions.Exces
{
    public class NoWall : AlgoExceptionBase
    {
        public NoWall() : base(ExceptionManager.ErrorCode.NoWall)
        {

        }

        public NoWall(string message) : base(ExceptionManager.ErrorCode.NoWall, message)
        {

        }
    }
}
