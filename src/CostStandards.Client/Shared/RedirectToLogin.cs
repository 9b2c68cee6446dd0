using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace CostStandards.Client.Shared
{
    /// <summary>Sends an anonymous user to sign in, and back to where they were.</summary>
    public class RedirectToLogin : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }

        protected override void OnInitialized() => Navigation.NavigateToLogin("authentication/login");
    }
}
