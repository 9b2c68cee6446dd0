/*
 * Renders a toolbar whose far end shows one of two things, chosen by AuthorizeView from the
 * authentication state. A signed-in user sees a greeting and a logout button, and anyone else sees
 * a login button. Logout first records sign-out state and then navigates to the logout route,
 * while login only navigates. The greeting is built once during initialization from the injected
 * UserState. Because initialization awaits a delay, the first render shows no greeting, and the
 * component re-renders with the text once the task finishes.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using MudBlazor;
using CostStandards.Client.StateManagement;
using System.Threading.Tasks;

namespace CostStandards.Client.Shared {
    public class LoginDisplay : ComponentBase {
        private const string LogoutIcon = Icons.Material.Filled.Logout;
        private const string LoginIcon = Icons.Material.Filled.Login;

        [Inject] private SignOutSessionStateManager SignOutManager { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IOptionsSnapshot<RemoteAuthenticationOptions<ApiAuthorizationProviderOptions>> Options { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        private string greeting { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            // Each sequence number is a fixed literal that Blazor uses to match frames between
            // renders when diffing, so the numbers must stay constant and unique rather than
            // computed.
            builder.OpenComponent<MudToolBar>(0);
            // The spacer takes up the free width, which pushes the auth content to the end of the
            // toolbar.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar => {
                toolbar.OpenComponent<MudSpacer>(2);
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(3, "\r\n    ");
                toolbar.OpenComponent<AuthorizeView>(4);
                // The context argument is unused here, so the greeting comes from the field set in
                // OnInitializedAsync, not from the claims in this authentication state.
                toolbar.AddAttribute(5, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized => {
                    authorized.OpenElement(6, "strong");
                    authorized.AddContent(7, greeting);
                    authorized.CloseElement();
                    authorized.AddMarkupContent(8, "\r\n            ");
                    authorized.OpenComponent<MudTooltip>(9);
                    authorized.AddAttribute(10, "Text", "Logout");
                    authorized.AddAttribute(11, "Arrow", true);
                    authorized.AddAttribute(12, "ChildContent", (RenderFragment)(tooltip => {
                        tooltip.OpenComponent<MudIconButton>(13);
                        tooltip.AddAttribute(14, "Icon", LogoutIcon);
                        tooltip.AddAttribute(15, "Color", Color.Warning);
                        tooltip.AddAttribute(16, "Size", Size.Large);
                        tooltip.AddAttribute(17, "Variant", Variant.Text);
                        // Creating the callback with this as receiver makes the component
                        // re-render after the handler completes.
                        tooltip.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginLogout));
                        tooltip.CloseComponent();
                    }));
                    authorized.CloseComponent();
                }));
                toolbar.AddAttribute(19, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized => {
                    notAuthorized.OpenComponent<MudTooltip>(20);
                    notAuthorized.AddAttribute(21, "Text", "Login");
                    notAuthorized.AddAttribute(22, "Arrow", true);
                    notAuthorized.AddAttribute(23, "ChildContent", (RenderFragment)(tooltip => {
                        tooltip.OpenComponent<MudIconButton>(24);
                        tooltip.AddAttribute(25, "Icon", LoginIcon);
                        tooltip.AddAttribute(26, "Color", Color.Warning);
                        tooltip.AddAttribute(27, "Size", Size.Large);
                        tooltip.AddAttribute(28, "Variant", Variant.Text);
                        tooltip.AddAttribute(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginLogin));
                        tooltip.CloseComponent();
                    }));
                    notAuthorized.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private async Task BeginLogout(MouseEventArgs args){
            // This must be awaited before navigating, because the authentication library's logout
            // page checks this stored state and will not complete a sign-out that was not started
            // this way.
            await SignOutManager.SetSignOutState();
            // The path is relative, so it resolves against the app's base URI.
            Navigation.NavigateTo("authentication/logout");
        }

        private void BeginLogin(MouseEventArgs args) {
            Navigation.NavigateTo("authentication/login");
        }

        protected override async Task OnInitializedAsync() {
            // Awaiting an incomplete task lets the first render happen before the greeting is
            // assigned.
            await Task.Delay(1);
            // The null-conditionals turn a missing state or user into a null name, and
            // concatenating null gives just "Hello, ". An fName of "A" gives "Hello, A".
            greeting = "Hello, " + this.State?.GetCurrentUser()?.fName;
        }
    }
}
