/*
 * Renders a fixed not-found page: a heading, then an elevated MudPaper containing an outlined
 * error-severity alert with a constant message. It takes no parameters and has no state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Shared
{
    public class NotFound : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // AddMarkupContent inserts this string as raw markup rather than encoded text, so the
            // h3 tag becomes a real element.
            builder.AddMarkupContent(0, "<h3>Resource Not Found</h3>\r\n\r\n");
            builder.OpenComponent<MudPaper>(1);
            // These MudBlazor spacing classes add large padding and a small margin around the
            // alert.
            builder.AddAttribute(2, "Class", "pa-16 ma-2");
            builder.AddAttribute(3, "Elevation", 3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudAlert>(5);
                paper.AddAttribute(6, "Severity", Severity.Error);
                paper.AddAttribute(7, "Variant", Variant.Outlined);
                paper.AddAttribute(8, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddContent(9, "Sorry, We cannot locate the resource that was requested.");
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
