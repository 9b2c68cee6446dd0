/*
 * Audit entry for a fuel cost row: the fuel cost and two taxes. CmpAuditFuel uses it with table
 * FuelCosts.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditFuelCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid fuelCostId { get; set; }
        public decimal? fuelCost { get; set; }
        public decimal? fuelTax1 { get; set; }
        public decimal? fuelTax2 { get; set; }
        public int year { get; set; }
    }
}
