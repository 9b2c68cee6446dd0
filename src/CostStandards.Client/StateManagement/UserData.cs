/*
 * Fills UserState with the signed-in user's first name and email. It reads the email claim, looks
 * the user up in the directory by that email, and stores the entry's givenName and mail. When the
 * lookup returns null, the claim's email is kept and the first name stays null.
 */
using CostStandards.Client.Services;
using Microsoft.AspNetCore.Components.Authorization;

namespace CostStandards.Client.StateManagement
{
    public class UserData
    {
        private readonly AuthenticationStateProvider authentication;
        private readonly ApiManagerService api;
        private readonly UserState state;

        public UserData(AuthenticationStateProvider authentication, ApiManagerService api, UserState state)
        {
            this.authentication = authentication;
            this.api = api;
            this.state = state;
        }

        /// <summary>Loads the signed-in user's directory entry into UserState.</summary>
        public async Task FillUserDataAsync()
        {
            var user = (await authentication.GetAuthenticationStateAsync()).User;
            var email = user.FindFirst("email")?.Value;
            // A missing claim sends an empty email query. A non-success status throws out of this
            // method before SetCurrentUser, leaving UserState as it was.
            var entry = await api.GetUserAdByEmail(email);
            state.SetCurrentUser(new CurrentUser { fName = entry?.givenName, email = entry?.mail ?? email });
        }
    }
}
