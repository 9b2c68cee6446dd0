/*
 * One employee as GetAllShoreSideEmployees reads it from api/directory/employees.
 */
namespace CostStandards.Client.Models
{
    public class EmployeeInformation
    {
        public string displayName { get; set; }
        public string email { get; set; }
        public string status { get; set; }
    }
}
