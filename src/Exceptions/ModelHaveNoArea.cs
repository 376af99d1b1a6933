/*
 * Exception with the ModelHaveNoArea code; given a list of entities, its message is JSON text
 * built from their ids, each converted with ToString.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class ModelHaveNoArea : AlgoExceptionBase
    {
        public ModelHaveNoArea() : base(ExceptionManager.ErrorCode.ModelHaveNoArea)
        { }

        public ModelHaveNoArea(List<EntityBase> entity) : base(ExceptionManager.ErrorCode.ModelHaveNoArea, entity.GetIds().ToJsonData(a => a.ToString()).ToJson())
        {

        }
    }
}
