/*
 * Audit entry for a tow size cost row of one district: average size up and down plus a variable
 * cost. CmpAuditTowSize uses it with table TowSizeCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditTowSizeCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid towSizeCostId { get; set; }
        public int? districtNumber { get; set; }
        public decimal? avgSizeUp { get; set; }
        public decimal? avgSizeDown { get; set; }
        public decimal? variableCost { get; set; }
        public int year { get; set; }
    }
}
