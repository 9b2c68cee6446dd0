/*
 * An entry in the list that GetAdGroups reads from api/directory/groups.
 */
namespace CostStandards.Client.Models
{
    public class AdGrps
    {
        public string Id { get; set; }
        public string GroupName { get; set; }
    }
}
