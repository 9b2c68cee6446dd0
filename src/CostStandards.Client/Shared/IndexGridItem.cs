/*
 * Renders one clickable tile for a grid of links. Each tile is a responsive MudItem holding an
 * anchor to HrefValue, wrapped around a card whose header shows Icon and Label side by side. All
 * three inputs are parameters that default to empty strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Shared
{
    public class IndexGridItem : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            // Breakpoint widths are out of a 12-column row: four tiles per row on large screens,
            // two on medium and small screens, and one on extra-small screens.
            builder.AddAttribute(1, "lg", 3);
            builder.AddAttribute(2, "md", 6);
            builder.AddAttribute(3, "sm", 6);
            builder.AddAttribute(4, "xs", 12);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)((item) => {
                // The anchor wraps the whole card, so the entire tile is the link target. The same
                // hover class is set on both the anchor and the card.
                item.OpenElement(6, "a");
                item.AddAttribute(7, "class", "highlight-on-hover");
                item.AddAttribute(8, "href", HrefValue);
                item.OpenComponent<MudCard>(9);
                item.AddAttribute(10, "Class", "highlight-on-hover");
                item.AddAttribute(11, "Elevation", 4);
                item.AddAttribute(12, "ChildContent", (RenderFragment)((card) => {
                    card.OpenComponent<MudCardHeader>(13);
                    // Using CardHeaderContent rather than ChildContent places the stack in the
                    // card's header slot.
                    card.AddAttribute(14, "CardHeaderContent", (RenderFragment)((header) => {
                        header.OpenComponent<MudStack>(15);
                        header.AddAttribute(16, "Justify", Justify.Center);
                        header.AddAttribute(17, "AlignItems", AlignItems.Center);
                        // Row lays the icon and text out horizontally, and Justify and AlignItems
                        // centre them on both axes.
                        header.AddAttribute(18, "Row", true);
                        header.AddAttribute(19, "ChildContent", (RenderFragment)((stack) => {
                            stack.OpenComponent<MudIcon>(20);
                            stack.AddAttribute(21, "Icon", Icon);
                            stack.AddAttribute(22, "Size", Size.Medium);
                            stack.CloseComponent();
                            stack.AddMarkupContent(23, "\r\n                        ");
                            stack.OpenComponent<MudText>(24);
                            stack.AddAttribute(25, "Align", Align.Center);
                            stack.AddAttribute(26, "Typo", Typo.subtitle1);
                            stack.AddAttribute(27, "Color", Color.Default);
                            stack.AddAttribute(28, "ChildContent", (RenderFragment)((text) => {
                                text.AddContent(29, Label);
                            }
                            ));
                            stack.CloseComponent();
                        }
                        ));
                        header.CloseComponent();
                    }
                    ));
                    card.CloseComponent();
                }
                ));
                // The card component closes before the anchor element that encloses it, in reverse
                // of the order in which they were opened.
                item.CloseComponent();
                item.CloseElement();
            }
            ));
            builder.CloseComponent();
        }
  
    [Parameter] public string HrefValue { get; set; } = "";
    [Parameter] public string Icon { get; set; } = "";
    [Parameter] public string Label { get; set; } = "";
    }
}
