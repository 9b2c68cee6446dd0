/*
 * Replaces the default claims for a roles value that arrives as a JSON array with one role claim
 * per entry. Role checks such as AuthorizeView Roles="ADMINISTRATOR" then match each group.
 * Program registers it and sets RoleClaim to "roles".
 */
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;

namespace CostStandards.Client
{
    /// <summary>A user in several groups arrives with a JSON array of roles: one role claim each.</summary>
    public class RolesAccountFactory : AccountClaimsPrincipalFactory<RemoteUserAccount>
    {
        public RolesAccountFactory(IAccessTokenProviderAccessor accessor) : base(accessor) { }

        public override async ValueTask<ClaimsPrincipal> CreateUserAsync(RemoteUserAccount account, RemoteAuthenticationUserOptions options)
        {
            var user = await base.CreateUserAsync(account, options);
            // Acts only when the account carries the role property as a JSON array; a missing
            // property or a single string value leaves the base result unchanged.
            if (user.Identity is ClaimsIdentity identity && account?.AdditionalProperties.TryGetValue(options.RoleClaim, out var roles) == true
                && roles is JsonElement { ValueKind: JsonValueKind.Array } array)
            {
                // Any role claims the base created are removed first, so none stays beside the
                // split ones; ToList copies them because the identity's claims cannot change while
                // FindAll is being enumerated.
                foreach (var claim in identity.FindAll(options.RoleClaim).ToList())
                    identity.RemoveClaim(claim);
                // For example, ["ADMINISTRATOR","Editors"] becomes two claims of type roles.
                foreach (var role in array.EnumerateArray())
                    identity.AddClaim(new Claim(options.RoleClaim, role.GetString()));
            }
            return user;
        }
    }
}
