/*
 * Base for the algorithm's exceptions: each carries an ExceptionManager error code in a public
 * field, and optionally a message passed to Exception.
 */
using System;

namespace WiringAlgo_2_0.Exceptions
{
    public class AlgoExceptionBase : Exception
    {
        public ExceptionManager.ErrorCode ErrorCode;

        public AlgoExceptionBase(ExceptionManager.ErrorCode errorCode)
        {
            this.ErrorCode = errorCode;
        }

        public AlgoExceptionBase(ExceptionManager.ErrorCode errorCode,string message):base(message)
        {
            ErrorCode = errorCode;
        }

    }
}
