/*
 * Exception with the MultiWaterPrefilter code and no message, since it has only a bare
 * constructor.
 */
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class MultiWaterPrefilter : AlgoExceptionBase
    {
        public MultiWaterPrefilter() : base(ExceptionManager.ErrorCode.MultiWaterPrefilter) { }
    }
}
