/*
 * Fills an area's InAreaEndEntities with the shared container's end entities whose InAreaId equals
 * that area's Id.
 */
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Domain.Data;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Import
{
    public static class AreaImportExtension
    {
        public static void UpdateModelsInAreaWhenImport(this Area area)
        {
            area.InAreaEndEntities = DataContainer.Instance.AllEndEntities.FindBy(a => a.InAreaId == area.Id);
        }
    }
}
