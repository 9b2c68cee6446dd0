/*
 * Holds one audit entry for a barge class's per-day cost record. It carries the audit stamp, the
 * audited record's key, nine cost categories each split into Total, Variable and MarginVariable
 * amounts, and an effective date range with an active flag.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditBargePerDay
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid bargePerDayId { get; set; }
        public Guid? bargeClassId { get; set; }
        public string? bargeClass { get; set; }
        /// <summary>
        /// Nothing here derives Total from Variable or MarginVariable, so all three are stored as
        /// given and any of them may be null on its own.
        /// </summary>
        public decimal? hullLossesTotal { get; set; }
        public decimal? hullLossesVariable { get; set; }
        public decimal? hullLossesMarginVariable { get; set; }
        public decimal? liabilityInsuranceTotal { get; set; }
        public decimal? liabilityInsuranceVariable { get; set; }
        public decimal? liabilityInsuranceMarginVariable { get; set; }
        public decimal? depreciationCharterTotal { get; set; }
        public decimal? depreciationCharterVariable { get; set; }
        public decimal? depreciationCharterMarginVariable { get; set; }
        public decimal? repairsTotal { get; set; }
        public decimal? repairsVariable { get; set; }
        public decimal? repairsMarginVariable { get; set; }
        public decimal? supervisionTotal { get; set; }
        public decimal? supervisionVariable { get; set; }
        public decimal? supervisionMarginVariable { get; set; }
        public decimal? propertyTaxesTotal { get; set; }
        public decimal? propertyTaxesVariable { get; set; }
        public decimal? propertyTaxesMarginVariable { get; set; }
        public decimal? pumpCertMiscTotal { get; set; }
        public decimal? pumpCertMiscVariable { get; set; }
        public decimal? pumpCertMiscMarginVariable { get; set; }
        public decimal? cleaningNonCargoTotal { get; set; }
        public decimal? cleaningNonCargoVariable { get; set; }
        public decimal? cleaningNonCargoMarginVariable { get; set; }
        /// <summary>
        /// Both ends of the effective range are nullable, so either may be missing, and nothing
        /// here checks that the start precedes the end.
        /// </summary>
        public DateTime? effStartDate { get; set; }
        public DateTime? effEndDate { get; set; }
        /// <summary>
        /// A bool? has three states, so null must be handled apart from false.
        /// </summary>
        public bool? active { get; set; }
    }
}
