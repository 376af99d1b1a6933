/*
 * Exception carrying the MOdelWallRefError code; when entities are passed, the message is the JSON
 * text of their Id values, gathered with GetValueFrom.
 */
using System.Linq;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class ModelWallRefError : AlgoExceptionBase
    {
        public ModelWallRefError() : base(ExceptionManager.ErrorCode.MOdelWallRefError) { }

        public ModelWallRefError(params EntityBase[] entities) : base(
            ExceptionManager.ErrorCode.MOdelWallRefError,
           entities.ToList().GetValueFrom(a=>a.Id).ToJsonData().ToJson()
            )
        { }
    }
}
