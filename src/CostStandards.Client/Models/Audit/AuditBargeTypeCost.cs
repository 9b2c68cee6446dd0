/*
 * Holds one audit entry for a barge type cost row. It starts with the id, auditDate, auditType and
 * userId fields that every audit model shares, then carries the row's own cost values.
 * CmpAuditBargeType builds its page on this type with the table name BargeTypeCosts. Here year is
 * nullable, unlike the other audit models.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditBargeTypeCost
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid bargeTypeCostId { get; set; }
        public string? bargeType { get; set; }
        public decimal? totalBargeCost { get; set; }
        public decimal? variableBargeCost { get; set; }
        public decimal? contribution1 { get; set; }
        public decimal? contribution2 { get; set; }
        public decimal? contribution3 { get; set; }
        public decimal? cleaningDaysDed { get; set; }
        public decimal? cleaningDaysNonDed { get; set; }
        public decimal? shiftToClean { get; set; }
        public decimal? shiftToCleanDedSuperTank { get; set; }
        public decimal? bargeRepair { get; set; }
        public decimal? coverResetting { get; set; }
        public int? year { get; set; }
    }
}
