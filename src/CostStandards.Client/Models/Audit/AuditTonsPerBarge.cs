/*
 * Audit entry for a tons-per-barge row: tons for an origin, destination, barge type and commodity.
 * CmpAuditTonsPerBarge uses it with table TonsPerBarges.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditTonsPerBarge
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid tonsPerBargeId { get; set; }
        public string? originLocation { get; set; }
        public string? destinationLocation { get; set; }
        public string? bargeType { get; set; }
        public string? commodityName { get; set; }
        public decimal? tons { get; set; }
        public int year { get; set; }
    }
}
