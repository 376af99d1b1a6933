/*
 * Exception with the ModelOnMutiWall code; given any number of entities, its message is JSON text
 * built from their Id values, gathered through GetValueFrom.
 */
using System.Linq;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class ModelOnMutiWall : AlgoExceptionBase
    {
        public ModelOnMutiWall() : base(ExceptionManager.ErrorCode.ModelOnMutiWall) { }

        public ModelOnMutiWall(params EntityBase[] entities) : base(
            ExceptionManager.ErrorCode.ModelOnMutiWall,
            entities.ToList().GetValueFrom(a => a.Id).ToJsonData().ToJson())
        { }
    }
}
