/*
 * Holds one waterway location's yearly port, cover-handling and fleet-rate cost figures as
 * nullable decimals, with view-state flags and two static property-name lists of fields to leave
 * out, shared by every instance.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class LocationCost
    {
        public Guid id { get; set; }
        public Guid locationId { get; set; }
        public int? districtNumber { get; set; }
        public string? waterwayName { get; set; }
        public string? riverCode { get; set; }
        public decimal? milePt { get; set; }
        public string? locationName { get; set; }
        public decimal? totalPort { get; set; }
        public decimal? variablePort { get; set; }
        public decimal? coverHandling { get; set; }
        public decimal? totalDryFleetRate { get; set; }
        public decimal? variableDryFleetRate { get; set; }
        public decimal? totalTankerFleetRate { get; set; }
        public decimal? variableTankerFleetRate { get; set; }
        public int year { get; set; }
        public bool showDetails { get; set; }
        public bool showEdit { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        /// <summary>
        /// The location identity fields are hidden here too, so 16 names are left out; entries are
        /// plain strings that don't follow a rename.
        /// </summary>
        public static List<string> propertiesToHide { get; set; } = new List<string>() { "id", "locationId", "waterwayName", "riverCode", "milePt", "locationName", "districtNumber", "year", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure", "propertiesToHide", "action", "userEmail", "propertiesToHideForExport" };

        /// <summary>
        /// This list drops six names from the one above (waterwayName, riverCode, milePt,
        /// locationName, districtNumber, year), so an export keeps those location fields.
        /// </summary>
        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "locationId", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHide", "propertiesToHideForExport" };
    }
}
