/*
 * Audit entry for a unit tow boat cost row: a boat class description and its cost.
 * CmpAuditUnitTowBoat uses it with table UnitTowBoatCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditUnitTowBoatCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid unitTowBoatCostId { get; set; }
        public string? boatClassDesc { get; set; }
        public decimal? cost { get; set; }
        public int year { get; set; }
    }
}
