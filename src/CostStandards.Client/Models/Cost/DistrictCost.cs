/*
 * Carries one district's up and down rates, load and empty factors and mileage figures for a year,
 * plus UI flags and the action and user email sent with a save. Three static name lists, shared by
 * every instance, steer display, editing and export.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Cost
{
    public class DistrictCost
    {
        public Guid id { get; set; }
        public Guid districtId { get; set; }
        public int? districtNumber { get; set; }
        public decimal? totalRateUp { get; set; }
        public decimal? totalRateDown { get; set; }
        public decimal? variableRateUp { get; set; }
        public decimal? variableRateDown { get; set; }
        public decimal? eBMFactorLoad { get; set; }
        public decimal? eBMFactorEmpty { get; set; }
        public int? milesPerDayUp { get; set; }
        public int? milesPerDayDown { get; set; }
        public int? milesInDistrict { get; set; }
        /// <summary>
        /// milesIncreaseFlag is a string, unlike the integer mileage fields around it.
        /// </summary>
        public string? milesIncreaseFlag { get; set; }
        public int? lowMile { get; set; }
        public int? highMile { get; set; }
        public int? addOnMiles { get; set; }
        public int? other { get; set; }
        public int? districtMileTest { get; set; }
        public int? milesUp { get; set; }
        public int? milesDown { get; set; }
        public int year { get; set; }
        public bool showDetails { get; set; }
        public bool showEdit { get; set; }
        public bool showSavedSuccess { get; set; }
        public bool showSavedFailure { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }

        public static List<string> propertiesToHide { get; set; } = new List<string>() { "id", "districtId", "districtNumber", "year", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure", "action", "userEmail", "propertiesToHide", "editableProperties", "propertiesToHideForExport" };

        /// <summary>
        /// These six names are a subset of the properties that propertiesToHide leaves visible. The
        /// mileage fields stay visible but are not in this list.
        /// </summary>
        public static List<string> editableProperties { get; set; } = new List<string>() { "totalRateUp", "totalRateDown", "variableRateUp", "variableRateDown", "eBMFactorLoad", "eBMFactorEmpty" };

        /// <summary>
        /// Unlike propertiesToHide, this list keeps districtNumber and year, so an export includes
        /// them.
        /// </summary>
        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "districtId", "showSavedSuccess", "showSavedFailure", "showDetails", "showEdit", "action", "userEmail", "propertiesToHide", "propertiesToHideForExport", "editableProperties" };
    }
}
