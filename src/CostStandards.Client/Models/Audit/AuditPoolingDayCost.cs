/*
 * Audit entry for a pooling day cost row: barge type, waterway, river code, start and end mile
 * points and cost. The Hold For Loading Day page, CmpAuditHoldForLoadingDay, uses it with table
 * PoolingDayCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditPoolingDayCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid poolingDayCostId { get; set; }
        public string? bargeType { get; set; }
        public string? waterwayName { get; set; }
        public string? riverCode { get; set; }
        public decimal startMilePt { get; set; }
        public decimal? endMilePt { get; set; }
        public decimal? cost { get; set; }
        public int year { get; set; }
    }
}
