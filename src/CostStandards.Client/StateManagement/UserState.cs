/*
 * Holds the signed-in user for the scope, which ServiceRegistration registers as scoped.
 * currentUser stays null until SetCurrentUser runs, so readers of GetCurrentUser must allow for
 * null.
 */
namespace CostStandards.Client.StateManagement
{
    public class CurrentUser
    {
        public string fName { get; set; }
        public string email { get; set; }
    }

    /// <summary>The signed-in user, loaded once after sign-in.</summary>
    public class UserState
    {
        private CurrentUser currentUser;

        public bool isLoggedIn { get; set; }

        public CurrentUser GetCurrentUser() => currentUser;

        public void SetCurrentUser(CurrentUser user) => currentUser = user;
    }
}
