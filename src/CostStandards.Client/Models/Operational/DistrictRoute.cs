/*
 * Links an origin district to a destination district through an intermediate district value, with
 * an integer sortOrder that starts at 0. The export drops the three Guid keys.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Operational
{
	public class DistrictRoute
	{
        public Guid id { get; set; }
        public Guid originDistrictId { get; set; }
        public int? originDistrict { get; set; }
        public Guid destinationDistrictId { get; set; }
        public int? destinationDistrict { get; set; }
        /// <summary>
        /// intermediateDistrict is a decimal?, while the origin and destination district numbers
        /// are int?.
        /// </summary>
        public decimal? intermediateDistrict { get; set; }
        public int sortOrder { get; set; } = 0;

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "originDistrictId", "destinationDistrictId", "propertiesToHideForExport" };
    }
}
