/*
 * Carries one barge type's cost figures for a year, along with UI flags and the action and user
 * email sent with a save. Two static name lists, shared by every instance, pick which properties a
 * table view and an export leave out.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class BargeTypeCost
    {
        public Guid id { get; set; }
        public Guid bargeTypeId { get; set; }
        /// <summary>
        /// Starts as an empty string, so a new instance has a non-null bargeType before any data is
        /// bound.
        /// </summary>
        public string bargeType { get; set; } = "";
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
        /// <summary>
        /// year is int? here, while most other cost models use a non-nullable int.
        /// </summary>
        public int? year { get; set; }
        public bool showDetails { get; set; }
        public bool showEdit { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        /// <summary>
        /// This list hides bargeType and year, but the export list keeps them, so exported rows
        /// carry two columns the table drops. Entries are plain strings, so renaming a property
        /// does not update them.
        /// </summary>
        public static List<string> propertiesToHide { get; set; } = new List<string>() { "id", "bargeTypeId", "bargeType", "year", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure", "propertiesToHide", "action", "userEmail", "propertiesToHideForExport" };

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "bargeTypeId", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure", "propertiesToHide", "action", "userEmail", "propertiesToHideForExport" };
    }
}
