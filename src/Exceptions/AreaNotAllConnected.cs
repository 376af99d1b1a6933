/*
 * Exception carrying the AreaNotAllConnected code; when given a list of areas, its message becomes
 * the JSON text built from those areas' ids.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class AreaNotAllConnected : AlgoExceptionBase
    {
        public AreaNotAllConnected() : base(ExceptionManager.ErrorCode.AreaNotAllConnected) { }

        public AreaNotAllConnected(List<Area> area) : base(ExceptionManager.ErrorCode.AreaNotAllConnected, area.GetIds().ToJsonData().ToJson())
        {

        }
    }
}
