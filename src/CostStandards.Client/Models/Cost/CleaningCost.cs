/*
 * Carries one commodity cleaning cost for a year, optionally tied to a waterway by key, name and
 * river code. It also holds save-result flags and the action and user email sent with a change.
 * The static list names the key and state properties that an export leaves out.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class CleaningCost
    {
        public Guid id { get; set; }
        public Guid commodityId { get; set; }
        public string? commodityName { get; set; }
        public string? commodityGroupName { get; set; }
        public Guid? waterwayGuid { get; set; }
        public string? waterwayName { get; set; }
        public string? riverCode { get; set; }
        public decimal? cost { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "commodityId", "waterwayGuid", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
