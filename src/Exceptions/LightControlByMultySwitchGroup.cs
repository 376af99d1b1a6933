/*
 * Exception with the LightControlByMultiSwitchGroup code; given any number of switch boxes, its
 * message is JSON text of their ids, each converted to text with ToString before serialization.
 */
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class LightControlByMultySwitchGroup : AlgoExceptionBase
    {
        public LightControlByMultySwitchGroup() : base(ExceptionManager.ErrorCode.LightControlByMultiSwitchGroup)
        {
        }

        public LightControlByMultySwitchGroup(params BaseBox[] switches) : base(ExceptionManager.ErrorCode.LightControlByMultiSwitchGroup, switches.GetIds().ToJsonData
            (
                a => a.ToString()
                ).ToJson()
    )
        {
        }
    }
}
