/*
 * Exception tagged with the AreaHaveTooManyRects error code, built either bare or with a
 * caller-supplied message that is passed through unchanged.
 */
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class AreaHaveTooManyRects : AlgoExceptionBase
    {
        public AreaHaveTooManyRects() : base(ExceptionManager.ErrorCode.AreaHaveTooManyRects)
        {
        }

        public AreaHaveTooManyRects(string message) : base(ExceptionManager.ErrorCode.AreaHaveTooManyRects, message)
        { }
    }
}
