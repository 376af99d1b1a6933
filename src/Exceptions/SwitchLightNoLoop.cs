/*
 * Exception with the SwitchHaveNoLoop code; its only constructor uses the given id as the message,
 * and a null id throws.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class SwitchLightNoLoop : AlgoExceptionBase
    {
        public SwitchLightNoLoop(string id) : base(ExceptionManager.ErrorCode.SwitchHaveNoLoop, id.ToString()) { }
    }
}
