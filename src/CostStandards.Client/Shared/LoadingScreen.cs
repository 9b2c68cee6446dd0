#pragma warning disable 1591

namespace CostStandards.Client.Shared
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
using CostStandards.Client;
using CostStandards.Client.Shared;
using CostStandards.Client.Shared.AuditList;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Options;
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(EmptyLayout))]
    public class LoadingScreen : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        private bool isLoaded;
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (isLoaded)
            {
                __builder.AddContent(0, 
       ChildContent
                );
            }
            else
            {
                __builder.OpenElement(1, "div");
                __builder.AddAttribute(2, "style", "position:absolute; top:30vh; width:100%; text-align:center");
                __builder.AddMarkupContent(3, "<h1>Cost Standards</h1>\r\n        ");
                __builder.OpenElement(4, "div");
                __builder.AddAttribute(5, "style", "display:flex; gap:10px; justify-content:center; align-items:center");
                __builder.AddMarkupContent(6, "<div class=\"spinner-border\" role=\"status\"></div>\r\n            ");
                __builder.AddContent(7, 
              message
                );
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
        #pragma warning restore 1998
        
    [CascadingParameter]
    protected Task<AuthenticationState> AuthenticationStateTask { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }
    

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
        catch (Exception ex)
        {
            string exception = ex.Message;
            throw;
        }
        finally
        {
            isLoaded = true;
        }
    }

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

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IOptionsSnapshot<RemoteAuthenticationOptions<ApiAuthorizationProviderOptions>> Options { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager nav { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private ApiManagerService _client { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private UserState _user { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private UserData _data { get; set; }

        private string message = "";
    }
}
#pragma warning restore 1591
