/*
 * Holds an overhead amount per commodity group for a year, with save-result flags and the action
 * and user email sent with a change.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class OverheadCost
    {
        public Guid id { get; set; }
        public string commodityGroupName { get; set; }
        public decimal? overhead { get; set; }
        /// <summary>
        /// Nullable, so a row can carry a group name without a group key. The export hides this key
        /// and keeps the name.
        /// </summary>
        public Guid? commodityGroupId { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "commodityGroupId", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
