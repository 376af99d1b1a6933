/*
 * Exception with the ModelNeedMove code; its message names one entity's id, chosen by GetGoodID.
 */
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class ModelNeedMove : AlgoExceptionBase
    {
        public ModelNeedMove() : base(ExceptionManager.ErrorCode.ModelNeedMove) { }

        public ModelNeedMove(EntityBase entity) : base(ExceptionManager.ErrorCode.ModelNeedMove, GetGoodID(entity))
        {
        }

        private static string GetGoodID(EntityBase entity)
        {
            // An underscored id on a weak-box socket is reported as the WeakBox's id; every other
            // id is kept as it is.
            if (entity.Id.Contains("_") && entity.IsWeakBoxSocket())
            {
                return DataContainer.Instance.WeakBox.Id;
            }
            return entity.Id;
        }
    }
}
