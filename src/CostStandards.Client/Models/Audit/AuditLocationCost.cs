/*
 * Audit entry for a location cost row. It holds the location, district and river code, total and
 * variable port costs, cover handling, and total and variable fleet rates for dry and tanker.
 * CmpAuditLocation uses it with table LocationCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditLocationCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid locationCostId { get; set; }
        public string? locationName { get; set; }
        public int? districtNumber { get; set; }
        public string? riverCode { get; set; }
        public decimal? totalPort { get; set; }
        public decimal? variablePort { get; set; }
        public decimal? coverHandling { get; set; }
        public decimal? totalDryFleetRate { get; set; }
        public decimal? variableDryFleetRate { get; set; }
        public decimal? totalTankerFleetRate { get; set; }
        public decimal? variableTankerFleetRate { get; set; }
        public int year { get; set; }
    }
}
