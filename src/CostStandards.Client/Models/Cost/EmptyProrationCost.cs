/*
 * Holds one district's yearly cost figures as nullable decimals, so a missing figure stays
 * distinct from zero, plus view-state flags and two static lists of property names to leave out.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class EmptyProrationCost
    {
        public Guid id { get; set; }
        public Guid districtId { get; set; }
        public int? districtNumber { get; set; }
        public decimal? totalCostJOHUp { get; set; }
        public decimal? totalCostJOHDown { get; set; }
        public decimal? totalCostJCHUp { get; set; }
        public decimal? totalCostJCHDown { get; set; }
        public decimal? variableCostJOHUp { get; set; }
        public decimal? variableCostJOHDown { get; set; }
        public decimal? variableCostJCHUp { get; set; }
        public decimal? variableCostJCHDown { get; set; }
        public int year { get; set; }
        public bool showDetails { get; set; }
        public bool showEdit { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        /// <summary>
        /// Names are plain strings, so renaming a property without editing them stops it being left
        /// out; the lists also name themselves.
        /// </summary>
        public static List<string> propertiesToHide { get; set; } = new List<string>() { "id", "districtId", "districtNumber", "year", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHide", "propertiesToHideForExport" };

        /// <summary>
        /// Of the 12 names hidden above, only districtNumber and year are missing here, so an
        /// export keeps them.
        /// </summary>
        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "districtId", "showSavedSuccess", "showSavedFailure", "showDetails", "showEdit", "action", "userEmail", "propertiesToHide", "propertiesToHideForExport" };
    }
}
