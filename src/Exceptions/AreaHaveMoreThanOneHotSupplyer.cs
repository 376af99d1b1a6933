/*
 * Exception tagged with the AreaHaveMoreThanOneHotSupplyer error code; the optional message goes
 * to the base exception unchanged.
 */
namespace WiringAlgo_2_0.Exceptions
{
    public class AreaHaveMoreThanOneHotSupplyer : AlgoExceptionBase
    {
        public AreaHaveMoreThanOneHotSupplyer() : base(ExceptionManager.ErrorCode.AreaHaveMoreThanOneHotSupplyer)
        {
        }

        public AreaHaveMoreThanOneHotSupplyer(string message) : base(ExceptionManager.ErrorCode.AreaHaveMoreThanOneHotSupplyer, message)
        {

        }
    }
}
