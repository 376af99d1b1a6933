/*
 * Exception with the RectError code; given a point list, its message is the text that
 * Vector3ListToString produces for those points.
 */
using System.Collections.Generic;
using UnityEngine;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class RectError : AlgoExceptionBase
    {
        public RectError() : base(ExceptionManager.ErrorCode.RectError) { }

        public RectError(List<Vector3> points) : base(ExceptionManager.ErrorCode.RectError,points.Vector3ListToString())
        { }
    }
}
