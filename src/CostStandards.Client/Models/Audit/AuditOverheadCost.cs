/*
 * Audit entry for an overhead cost row: a commodity group name and its overhead value.
 * CmpAuditOverhead uses it with table OverheadCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditOverheadCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid overheadCostId { get; set; }
        public string commodityGroupName { get; set; }
        public decimal? overhead { get; set; }
        public int year { get; set; }
    }
}
