/*
 * Renders one navigation entry as a div holding a NavLink to HrefName. The link's content is a
 * horizontal MudStack with a small icon followed by a body2 text label. All four parameters
 * default to empty strings, so an unset one renders as empty content or attributes rather than
 * null. NavLink adds its active class when the current URL matches the href, using prefix matching
 * by default since no Match is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace CostStandards.Client.Shared {
    public class NavMenuTitle : ComponentBase {
        [Parameter] public string HrefName { get; set; } = "";
        [Parameter] public string Icon { get; set; } = "";
        [Parameter] public string Title { get; set; } = "";
        [Parameter] public string Label { get; set; } = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "nav-item px-1");
            builder.OpenComponent<NavLink>(2);
            builder.AddAttribute(3, "class", "nav-link");
            builder.AddAttribute(4, "href", HrefName);
            // The link's content is passed as a ChildContent fragment, so NavLink wraps it inside
            // its own anchor element.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(link => {
                link.OpenComponent<MudStack>(6);
                link.AddAttribute(7, "Row", true);
                link.AddAttribute(8, "ChildContent", (RenderFragment)(stack => {
                    stack.OpenComponent<MudIcon>(9);
                    stack.AddAttribute(10, "Icon", Icon);
                    // Title goes to the icon separately from Label, so the icon's title text and
                    // the visible label can differ.
                    stack.AddAttribute(11, "Title", Title);
                    stack.AddAttribute(12, "Size", Size.Small);
                    stack.CloseComponent();
                    stack.AddMarkupContent(13, "\r\n            ");
                    stack.OpenComponent<MudText>(14);
                    stack.AddAttribute(15, "Typo", Typo.body2);
                    stack.AddAttribute(16, "ChildContent", (RenderFragment)(text => {
                        text.AddContent(17, Label);
                    }));
                    stack.CloseComponent();
                }));
                link.CloseComponent();
            }));
            // Closing must mirror the opening order, so the NavLink component closes before its
            // enclosing div.
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
