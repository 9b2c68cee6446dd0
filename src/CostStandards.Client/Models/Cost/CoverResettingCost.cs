/*
 * Holds a single cover-resetting cost for a year with save-result flags. Its static list names the
 * properties that an export leaves out.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class CoverResettingCost
    {
        public Guid id { get; set; }
        public decimal? coverResetting { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
