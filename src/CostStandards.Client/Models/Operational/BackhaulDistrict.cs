/*
 * Records a backhaul yes/no flag for a district, a barge type and a direction. The static list
 * drops the three Guid keys from an export.
 */
using System.Collections.Generic;

namespace CostStandards.Client.Models.Operational
{
	public class BackhaulDistrict
	{
        public Guid id { get; set; }
        public Guid districtId { get; set; }
        /// <summary>
        /// The 0 and false initializers match the type defaults.
        /// </summary>
        public int districtNumber { get; set; } = 0;
        public Guid bargeTypeId { get; set; }
        public string bargeType { get; set; }
        public string direction { get; set; }
        public bool backhaul { get; set; } = false;

        public static List<string> propertiesToHideForExport { get; set; } = new List<string>() { "id", "districtId", "bargeTypeId", "propertiesToHideForExport" };
    }
}
