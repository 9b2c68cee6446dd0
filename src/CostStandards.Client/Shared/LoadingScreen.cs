/*
 * Shows a splash screen until isLoaded is true: a title, a spinner and a status message. After
 * that it renders its child content instead. On each parameter set it awaits the cascaded
 * authentication state. For a signed-in user it fills user data through UserData while the shared
 * UserState flag says the user is not yet logged in, and then releases the children.
 */
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Options;

namespace CostStandards.Client.Shared
{
    [Layout(typeof(EmptyLayout))]
    public class LoadingScreen : ComponentBase
    {
        private bool isLoaded;
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (isLoaded)
            {
                // Child content appears only in this branch, so anything placed inside
                // LoadingScreen waits until loading finishes.
                builder.AddContent(0, ChildContent);
            }
            else
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "style", "position:absolute; top:30vh; width:100%; text-align:center");
                builder.AddMarkupContent(3, "<h1>Cost Standards</h1>\r\n        ");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "style", "display:flex; gap:10px; justify-content:center; align-items:center");
                builder.AddMarkupContent(6, "<div class=\"spinner-border\" role=\"status\"></div>\r\n            ");
                builder.AddContent(7, message);
                builder.CloseElement();
                builder.CloseElement();
            }
        }

    [CascadingParameter]
    protected Task<AuthenticationState> AuthenticationStateTask { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }
    

    /// <summary>
    /// The finally block sets isLoaded even when awaiting authentication or loading throws, so the
    /// children still render after a failure. An unauthenticated user passes straight through with
    /// no data loaded.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        try
        {
            isLoaded = false;
            var user = (await AuthenticationStateTask).User;
            message = "The application is logging you in";

            if (user is not null && user.Identity is not null && user.Identity.IsAuthenticated == true)
            {
                message = "Loading Data";

                if (!isLoaded)
                    await LoadData();
            }
        }
        finally
        {
            isLoaded = true;
        }
    }

    /// <summary>
    /// Guarded by the shared UserState flag: once isLoggedIn is true, later calls return at once.
    /// If FillUserDataAsync throws, the flag stays false and the exception reaches
    /// OnParametersSetAsync, so the next parameter set tries the load again.
    /// </summary>
    private async Task LoadData()
    {
        message = "Loading User Data";

        while (!_user.isLoggedIn)
        {
            isLoaded = false;
            await _data.FillUserDataAsync();
            message = "Loading Data";
            isLoaded = true;
            _user.isLoggedIn = true;
        }
    }

        [Inject] private IOptionsSnapshot<RemoteAuthenticationOptions<ApiAuthorizationProviderOptions>> Options { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        [Inject] private ApiManagerService _client { get; set; }
        [Inject] private UserState _user { get; set; }
        [Inject] private UserData _data { get; set; }

        private string message = "";
    }
}
