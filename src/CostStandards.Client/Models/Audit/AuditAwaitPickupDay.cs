/*
 * Holds one audit entry for an await-pickup-day record. It pairs who and when (auditDate,
 * auditType, userId) with the audited record's key in awaitPickUpId and a copy of its locations,
 * barge type, day count and year.
 */
namespace CostStandards.Client.Models.Audit
{
    public class AuditAwaitPickupDay
    {
        public Guid id { get; set; }
        public DateTime? auditDate { get; set; }
        public string? auditType { get; set; }
        public string? userId { get; set; }
        public Guid awaitPickUpId { get; set; }
        /// <summary>
        /// originLocationId is a non-nullable Guid here, so an unset value reads as Guid.Empty.
        /// </summary>
        public Guid originLocationId { get; set; }
        public string? originLocation { get; set; }
        public Guid? destinationLocationId { get; set; }
        public string? destinationLocation { get; set; }
        public Guid? bargeTypeId { get; set; }
        public string? bargeType { get; set; }
        public decimal? nbrOfdays { get; set; }
        public int year { get; set; }
    }
}
