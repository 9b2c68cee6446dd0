/*
 * Carries a commodity's cleaning and insurance costs, notes and category for a year, with
 * save-result flags and the action and user email sent with a change. The static list names the
 * properties that an export leaves out.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class CommodityCost
    {
        public Guid id { get; set; }
        public Guid commodityId { get; set; }
        public string? commodityName { get; set; }
        public string? commodityGroupName { get; set; }
        public decimal? cleaning { get; set; }
        public decimal? insurance { get; set; }
        public string? notes { get; set; }
        public string? MACCCommodityCategory { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        /// <summary>
        /// Entries are plain strings, so renaming a property does not update this list.
        /// </summary>
        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "commodityId", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
