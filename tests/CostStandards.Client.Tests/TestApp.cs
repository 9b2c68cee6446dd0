using System.Net;
using System.Security.Claims;
using Bunit;
using Bunit.Rendering;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace CostStandards.Client.Tests;

/// <summary>The app's services as Program registers them, over the stand-in server hosted in process, signed in with one role.</summary>
public sealed class TestApp : BunitContext
{
    public const string Admin = "alice.admin@bargeline.example";
    public const string Editor = "eddie.editor@bargeline.example";
    public const string Viewer = "vera.viewer@bargeline.example";

    public TestApp(string role = "ADMINISTRATOR", string email = Admin, bool signedIn = true)
    {
        // Loose mode answers unplanned JS calls, such as MudBlazor's, with defaults instead of
        // throwing.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // The stub keeps the authentication pages from starting a real sign-in flow.
        ComponentFactories.AddStub<RemoteAuthenticatorView>();
        // One in-process server per TestApp, disposed with its services.
        Services.AddSingleton(_ => new WebApplicationFactory<Program>());
        // Every request of the app's HttpClient passes through FailingRequests before it reaches
        // the server.
        Services.AddSingleton(services => services.GetRequiredService<WebApplicationFactory<Program>>().CreateDefaultClient(new FailingRequests(this)));
        // The same registrations Program makes.
        Services.AddCostStandardsServices();
        Services.AddOptions();
#pragma warning disable CS0618 // LoginDisplay still signs out through SignOutSessionStateManager
        Services.AddScoped<SignOutSessionStateManager>();
#pragma warning restore CS0618
        // Signed-in tests get the role and an email claim; anonymous ones get neither.
        var authorization = AddAuthorization();
        if (signedIn)
        {
            authorization.SetAuthorized(email);
            authorization.SetRoles(role);
            authorization.SetClaims(new Claim("email", email));
        }
    }

    /// <summary>The request, as "METHOD path", that fails as it does when the server can't be reached.</summary>
    public string Failing { get; set; }

    /// <summary>The request, as "METHOD path", that the server answers with an error.</summary>
    public string Refused { get; set; }

    private sealed class FailingRequests(TestApp app) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Method plus the path without its leading slash or query, e.g. "GET api/FuelCosts";
            // this is the form that Failing and Refused use.
            var name = $"{request.Method} {request.RequestUri!.AbsolutePath.TrimStart('/')}";
            if (name == app.Failing)
                return Task.FromException<HttpResponseMessage>(new HttpRequestException("The server can't be reached"));
            // Refused gets a bodiless 500; any other request reaches the server.
            return name == app.Refused ? Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError)) : base.SendAsync(request, cancellationToken);
        }
    }

    public ApiManagerService Api => Services.GetRequiredService<ApiManagerService>();

    /// <summary>What LoadingScreen does once the user has signed in.</summary>
    public Task LoadUser() => Services.GetRequiredService<UserData>().FillUserDataAsync();

    /// <summary>Renders a component beside the popover, dialog and snackbar providers that MainLayout holds.</summary>
    public IRenderedComponent<ContainerFragment> RenderWithProviders(Type component) => Render(builder =>
    {
        builder.OpenComponent<MudPopoverProvider>(0);
        builder.CloseComponent();
        builder.OpenComponent<MudDialogProvider>(1);
        builder.CloseComponent();
        builder.OpenComponent<MudSnackbarProvider>(3);
        builder.CloseComponent();
        builder.OpenComponent(2, component);
        builder.CloseComponent();
    });

    public async Task<IRenderedComponent<ContainerFragment>> SignedInPage<T>() where T : IComponent
    {
        await LoadUser();
        return RenderWithProviders(typeof(T));
    }

    /// <summary>Picks a value from the MudSelect with that label as a click in its list does.</summary>
    public static Task Pick(IRenderedComponent<ContainerFragment> host, string label, string value)
    {
        // The first select with that label is used if several share it.
        var select = host.FindComponents<MudSelect<string>>().First(x => x.Instance.Label == label);
        // SelectOption goes through the select's own selection path, so its value-changed handlers
        // run.
        return select.InvokeAsync(() => select.Instance.SelectOption((object)value));
    }

    /// <summary>Picks a value from the MudAutocomplete as a click in its list does.</summary>
    public static Task Pick<T>(IRenderedComponent<ContainerFragment> host, T value)
    {
        // Throws if the host has no autocomplete of type T, and uses the first if it has several.
        var input = host.FindComponent<MudAutocomplete<T>>();
        return input.InvokeAsync(() => input.Instance.SelectOptionAsync(value));
    }
}
