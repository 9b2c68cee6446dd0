/*
 * Carries a cost for a barge type over a river stretch for a year. The stretch is given by
 * waterway, river code and start and end mile points. It also holds save-result flags and the
 * action and user email sent with a change.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class PoolingDayCost
    {
        public Guid id { get; set; }
        public string? bargeType { get; set; }
        public Guid? bargeTypeId { get; set; }
        public string? waterwayName { get; set; }
        public Guid? waterwayGuid { get; set; }
        public string? riverCode { get; set; }
        /// <summary>
        /// startMilePt is non-nullable, so an unset start reads as 0, while endMilePt may be null.
        /// </summary>
        public decimal startMilePt { get; set; }
        public decimal? endMilePt { get; set; }
        public decimal? cost { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "bargeTypeId", "waterwayGuid", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
