/*
 * Holds a district's average tow size up and down and a variable cost for a year, with save-result
 * flags and the action and user email sent with a change.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class TowSizeCost
    {
        public Guid id { get; set; }
        public Guid districtId { get; set; }
        public int? districtNumber { get; set; }
        public decimal? avgSizeUp { get; set; }
        public decimal? avgSizeDown { get; set; }
        public decimal? variableCost { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        /// <summary>
        /// Drops districtId but keeps districtNumber, so exported rows identify the district by
        /// number.
        /// </summary>
        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "districtId", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
