using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
namespace CostStandards.Client.Pages;
[Route("/authentication/{action}")]
public class Authentication : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<RemoteAuthenticatorView>(0);
        __builder.AddAttribute(1, "Action", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String?)(Action)));
        __builder.AddAttribute(2, "LogInFailed", new RenderFragment<global::System.String>(LogInFailedFragment));
        __builder.CloseComponent();
    }
    [Inject]
    private NavigationManager nav { get; set; }
    [Parameter]
    public string Action { get; set; }
    RenderFragment LogInFailedFragment(string message) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddContent(1, $"There was an error trying to log you in: {message}");
        builder.CloseElement();
    };
}
