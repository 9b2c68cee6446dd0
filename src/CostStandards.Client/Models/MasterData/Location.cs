/*
 * Places a named location on a river by river code and mile point and ties it to a district key
 * and number, with the action and user email sent with a change.
 */
namespace CostStandards.Client.Models.MasterData
{
    public class Location
    {
        public Guid id { get; set; }
        public Guid? locationGuid { get; set; }
        public string locationName { get; set; }
        public string riverCode { get; set; }
        public decimal milePt { get; set; }
        public Guid districtId { get; set; }
        public int? districtNumber { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }
    }
}
