/*
 * Exception with the UnExceptedArea code; given a list of areas, its message is JSON text built
 * from those areas' ids.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class UnExceptedArea : AlgoExceptionBase
    {
        public UnExceptedArea() : base(ExceptionManager.ErrorCode.UnExceptedArea)
        { }

        public UnExceptedArea(List<Area> area) : base(ExceptionManager.ErrorCode.UnExceptedArea, area.GetIds().ToJsonData().ToJson())
        { }

    }
}
