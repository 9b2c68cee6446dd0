/*
 * Audit entry for an empty proration cost row of one district. It holds total and variable costs
 * for each pairing of JOH or JCH with up or down, four of each. CmpAuditEmptyProration uses it
 * with table EmptyProrationCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditEmptyProrationCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid emptyProrationCostId { get; set; }
        public int? districtNumber { get; set; }
        public decimal? totalCostJOHUp { get; set; }
        public decimal? totalCostJOHDown { get; set; }
        public decimal? totalCostJCHUp { get; set; }
        public decimal? totalCostJCHDown { get; set; }
        public decimal? variableCostJOHUp { get; set; }
        public decimal? variableCostJOHDown { get; set; }
        public decimal? variableCostJCHUp { get; set; }
        public decimal? variableCostJCHDown { get; set; }
        public int year { get; set; }
    }
}
