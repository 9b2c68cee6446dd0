/*
 * Audit entry for an interchange port cost row: the port name and its total and variable cost.
 * CmpAuditInterchangePort uses it with table InterchangePortCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditInterchangePortCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid interchangePortCostId { get; set; }
        public string portName { get; set; }
        public decimal? totalCost { get; set; }
        public decimal? variableCost { get; set; }
        public int year { get; set; }
    }
}
