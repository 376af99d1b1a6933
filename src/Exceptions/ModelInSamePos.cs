/*
 * Exception with the ModelInSamePos code; its message is a JSON array of the involved entities'
 * ids, prepared by GetGoodID.
 */
using LitJson;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Exceptions
{
    public class ModelInSamePos : AlgoExceptionBase
    {
        public ModelInSamePos() : base(ExceptionManager.ErrorCode.ModelInSamePos) { }
        public ModelInSamePos(params EntityBase[] entity) : base(ExceptionManager.ErrorCode.ModelInSamePos, GetGoodID(entity))
        {
        }
        private static string GetGoodID(EntityBase[] allEntity)
        {
            JsonData jsonData = new JsonData();
            // Setting the array type first means an empty or fully filtered input still serializes
            // as an empty array.
            jsonData.SetJsonType(JsonType.Array);

            foreach (EntityBase entityBase in allEntity)
            {
                // Ids containing an underscore become the WeakBox id for weak-box sockets and are
                // skipped otherwise, so two such sockets add that id twice.
                if (entityBase.Id.Contains("_"))
                {
                    if (entityBase.IsWeakBoxSocket())
                    {
                        jsonData.Add(DataContainer.Instance.WeakBox.Id);
                    }
                    else { continue; }
                }
                else
                {
                    jsonData.Add(entityBase.Id);
                }
            }
            return jsonData.ToJson();
        }
    }
}
