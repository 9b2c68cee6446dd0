/*
 * Describes a commodity by id and name, with an optional cargo key, an optional commodity group,
 * and the action and user email sent with a change.
 */
namespace CostStandards.Client.Models.MasterData
{
    public class Commodity
    {
        public Guid id { get; set; }
        public Guid? cargoGuid { get; set; }
        public string commodityName { get; set; }
        public Guid? commodityGroupId { get; set; }
        public string? commodityGroupName { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }
    }
}
