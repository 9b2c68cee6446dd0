/*
 * Receives a user profile that Newtonsoft.Json deserializes from an OData JSON response, including
 * names, contact details, job title, office and principal name.
 */
using Newtonsoft.Json;

namespace CostStandards.Client.Models
{
    public class UserResponse
    {
        [JsonProperty("@odata.context")]
        public string odatacontext { get; set; }
        public string[] businessPhones { get; set; }
        public string displayName { get; set; }
        public string givenName { get; set; }
        public string jobTitle { get; set; }
        public string mail { get; set; }
        public string mobilePhone { get; set; }
        public string officeLocation { get; set; }
        public string preferredLanguage { get; set; }
        public string surname { get; set; }
        public string userPrincipalName { get; set; }
        /// <summary>
        /// id is a string here, not a Guid as in the other models.
        /// </summary>
        public string id { get; set; }
    }
}
