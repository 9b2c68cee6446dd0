/*
 * Holds a cost per boat class description for a year, with save-result flags and the action and
 * user email sent with a change. The static list names the properties that an export leaves out.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class UnitTowBoatCost
    {
        public Guid id { get; set; }
        public string? boatClassDesc { get; set; }
        public decimal? cost { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
