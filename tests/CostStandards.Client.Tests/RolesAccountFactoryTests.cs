/*
 * Checks that RolesAccountFactory turns a JSON array under the configured role claim into one role
 * claim per entry. An account with two roles yields a user in both roles with exactly two "roles"
 * claims.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;
using Xunit;

namespace CostStandards.Client.Tests;

public class RolesAccountFactoryTests
{
    /// <summary>
    /// Gives the factory a null token provider so it can be built without a real one.
    /// </summary>
    private sealed class NoTokens : IAccessTokenProviderAccessor
    {
        public IAccessTokenProvider TokenProvider => null;
    }

    [Fact]
    public async Task AUserInSeveralGroupsGetsARoleClaimForEach()
    {
        var account = new RemoteUserAccount
        {
            AdditionalProperties = new Dictionary<string, object>
            {
                ["name"] = JsonDocument.Parse("\"Alice Admin\"").RootElement,
                ["roles"] = JsonDocument.Parse("[\"ADMINISTRATOR\",\"COST_STANDARDS_VIEW\"]").RootElement,
            },
        };

        var user = await new RolesAccountFactory(new NoTokens()).CreateUserAsync(account, new RemoteAuthenticationUserOptions { RoleClaim = "roles", AuthenticationType = "oidc" });

        Assert.True(user.IsInRole("ADMINISTRATOR"));
        Assert.True(user.IsInRole("COST_STANDARDS_VIEW"));
        Assert.Equal(2, user.FindAll("roles").Count());
    }
}
