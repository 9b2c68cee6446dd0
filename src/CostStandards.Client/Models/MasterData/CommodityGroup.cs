/*
 * Names a commodity group by id, with an optional cargo type key.
 */
namespace CostStandards.Client.Models.MasterData
{
    public class CommodityGroup
    {
        public Guid id { get; set; }
        public Guid? cargoTypeGuid { get; set; }
        public string commodityGroupName { get; set; }
    }
}
