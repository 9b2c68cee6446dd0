/*
 * Carries a tonnage per barge for an origin and destination location, a barge type and a commodity
 * in one year. It also holds save-result flags and the action and user email sent with a change.
 * The export keeps the names and drops every Guid key.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Operational
{
    public class TonsPerBarge
    {
        public Guid id { get; set; }
        /// <summary>
        /// originLocationId is non-nullable, so an unset origin reads as Guid.Empty, while the
        /// other keys may be null.
        /// </summary>
        public Guid originLocationId { get; set; }
        public string? originLocation { get; set; }
        public Guid? destinationLocationId { get; set; }
        public string? destinationLocation { get; set; }
        public Guid? bargeTypeId { get; set; }
        public string? bargeType { get; set; }
        public Guid? commodityId { get; set; }
        public string? commodityName { get; set; }
        public decimal? tons { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "originLocationId", "destinationLocationId", "bargeTypeId", "commodityId", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
