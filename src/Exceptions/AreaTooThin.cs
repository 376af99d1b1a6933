/*
 * Exception carrying the AreaTooThin code; when given a point list, its message is the text that
 * Vector3ListToString produces for those points.
 */
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class AreaTooThin : AlgoExceptionBase
    {
        public AreaTooThin() : base(ExceptionManager.ErrorCode.AreaTooThin) { }

        public AreaTooThin(List<Vector3> points) : base(ExceptionManager.ErrorCode.AreaTooThin, points.Vector3ListToString())
        { }

    }
}
