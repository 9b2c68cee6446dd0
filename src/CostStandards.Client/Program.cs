/*
 * Starts the WebAssembly client. It mounts App at #app and HeadOutlet after head, and registers a
 * scoped HttpClient for the app's own origin plus the app's services. It also sets up OIDC sign-in
 * bound to the Oidc configuration section, reading roles from the roles claim through
 * RolesAccountFactory.
 */
using CostStandards.Client;
using CostStandards.Client.Services;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddScoped(sp =>
{
    /* requests to the app's own origin carry the signed-in user's access token */
    var handler = sp.GetRequiredService<BaseAddressAuthorizationMessageHandler>();
    // The handler from DI is a delegating handler and cannot send until it has an inner handler.
    handler.InnerHandler = new HttpClientHandler();
    return new HttpClient(handler) { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) };
});
builder.Services.AddCostStandardsServices();

builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Oidc", options.ProviderOptions);
    options.UserOptions.RoleClaim = "roles";
}).AddAccountClaimsPrincipalFactory<RolesAccountFactory>();

await builder.Build().RunAsync();
