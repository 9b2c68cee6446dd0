/*
 * Pairs a barge type's id and name with the action and user email sent with a change.
 */
namespace CostStandards.Client.Models.MasterData
{
    public class BargeType
    {
        public Guid id { get; set; }
        public string bargeType { get; set; }
        public string action { get; set; }
        public string userEmail { get; set; }
    }
}
