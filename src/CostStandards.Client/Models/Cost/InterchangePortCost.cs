/*
 * Carries an interchange port's total and variable cost for a year, with save-result flags and the
 * action and user email sent with a change.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class InterchangePortCost
    {
        public Guid id { get; set; }
        public Guid interchangePortId { get; set; }
        public string portName { get; set; }
        public decimal? totalCost { get; set; }
        public decimal? variableCost { get; set; }
        public int year { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        /// <summary>
        /// The export keeps portName but drops both the row id and interchangePortId.
        /// </summary>
        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "interchangePortId", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHideForExport" };
    }
}
