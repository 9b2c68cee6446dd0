/*
 * Holds one audit entry for a cover-reset-per-lift cost record. It pairs who and when with the
 * record's key, cover type, dollar cost, effective date range and active flag.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditBargeCoverResetPerLift
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid bargeCoverResetPerLiftId { get; set; }
        public string? coverType { get; set; }
        public decimal? dollarCost { get; set; }
        public DateTime? effStartDate { get; set; }
        public DateTime? effEndDate { get; set; }
        public bool? active { get; set; }
    }
}
