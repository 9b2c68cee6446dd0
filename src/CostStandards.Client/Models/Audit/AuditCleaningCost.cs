/*
 * Audit entry for a cleaning cost row: a commodity group, commodity, waterway and river code
 * beside the cost. CmpAuditCleaning uses it with table CleaningCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditCleaningCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid cleaningCostId { get; set; }
        public string? commodityGroupName { get; set; }
        public string? commodityName { get; set; }
        public string? waterwayName { get; set; }
        public string? riverCode { get; set; }
        public decimal? cost { get; set; }
        public int year { get; set; }
    }
}
