/*
 * Serves the /authentication/{action} route by rendering a RemoteAuthenticatorView, passing it the
 * route's action segment and a custom fragment for failed logins.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
namespace CostStandards.Client.Pages;
[Route("/authentication/{action}")]
public class Authentication : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RemoteAuthenticatorView>(0);
        builder.AddAttribute(1, "Action", Action);
        // The view calls this template with the failure message, so the text comes from the
        // authentication library.
        builder.AddAttribute(2, "LogInFailed", new RenderFragment<string>(LogInFailedFragment));
        builder.CloseComponent();
    }
    [Inject]
    private NavigationManager nav { get; set; }
    /// <summary>
    /// Filled from the {action} route segment.
    /// </summary>
    [Parameter]
    public string Action { get; set; }
    /// <summary>
    /// Takes the message and returns a fragment that renders it inside a div.
    /// </summary>
    RenderFragment LogInFailedFragment(string message) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddContent(1, $"There was an error trying to log you in: {message}");
        builder.CloseElement();
    };
}
