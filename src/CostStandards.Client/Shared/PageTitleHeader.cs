/*
 * Renders a MudPaper holding one row: the left icon, the title, a spacer, then an optional year
 * MudSelect and an optional tooltip icon button with a link. The year is two-way through
 * SelectedYear and SelectedYearChanged. The select shows SelectedYear and forwards each pick to
 * the parent, which must pass the new value back as a parameter for the select to show it. The
 * component renders only its own parameters and keeps no other state besides one flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Shared
{
    /// <summary>A page's header bar: icon and title, a year select and an icon link.</summary>
    public class PageTitleHeader : ComponentBase
    {
        [Parameter] public string LeftIcon { get; set; } = "";
        [Parameter] public string Title { get; set; } = "";
        [Parameter] public bool HasYearSelection { get; set; }
        [Parameter] public string SelectedYear { get; set; }
        [Parameter] public EventCallback<string> SelectedYearChanged { get; set; }
        [Parameter] public List<string> Years { get; set; } = new List<string>();
        [Parameter] public bool HasRightIcon { get; set; }
        [Parameter] public string RightIconTooltipText { get; set; } = "";
        [Parameter] public string RightIconHrefValue { get; set; } = "";
        [Parameter] public string RightIcon { get; set; } = "";

        /// <summary>
        /// Set once per component instance; after the first report, only user picks raise
        /// SelectedYearChanged.
        /// </summary>
        private bool firstYearReported;

        /* the page enables Add and edit rights only when it hears of a year, so the first one it gives is reported back */
        protected override async Task OnParametersSetAsync()
        {
            // A null or empty year is skipped, so a page whose year arrives on a later parameter
            // set is reported then. HasYearSelection is not checked, so a non-empty SelectedYear
            // is reported even when no select is drawn.
            if (!firstYearReported && !string.IsNullOrEmpty(SelectedYear))
            {
                // The flag is set before the await, so if the parent re-renders and sets
                // parameters again while the callback runs, the year is not reported twice.
                firstYearReported = true;
                await SelectedYearChanged.InvokeAsync(SelectedYear);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Class", "pa-2 mb-4");
            builder.AddAttribute(2, "Elevation", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(4);
                paper.AddAttribute(5, "Row", true);
                paper.AddAttribute(6, "AlignItems", AlignItems.Center);
                paper.AddAttribute(7, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudIcon>(8);
                    stack.AddAttribute(9, "Icon", LeftIcon);
                    stack.CloseComponent();
                    stack.OpenComponent<MudText>(10);
                    stack.AddAttribute(11, "Typo", Typo.h6);
                    stack.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, Title)));
                    stack.CloseComponent();
                    stack.OpenComponent<MudSpacer>(14);
                    stack.CloseComponent();
                    if (HasYearSelection)
                    {
                        stack.OpenComponent<MudSelect<string>>(15);
                        stack.AddAttribute(16, "Label", "Year");
                        stack.AddAttribute(17, "Dense", true);
                        stack.AddAttribute(18, "Margin", Margin.Dense);
                        stack.AddAttribute(19, "Variant", Variant.Outlined);
                        stack.AddAttribute(20, "Style", "max-width:150px");
                        stack.AddAttribute(21, "Value", SelectedYear);
                        // The callback passes the picked year through unchanged; creating it with
                        // this as receiver re-renders this header after the parent handles it.
                        stack.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, year => SelectedYearChanged.InvokeAsync(year)));
                        stack.AddAttribute(23, "ChildContent", (RenderFragment)(items =>
                        {
                            // A null Years list gives an empty select instead of an exception.
                            foreach (var year in Years ?? new List<string>())
                            {
                                items.OpenComponent<MudSelectItem<string>>(24);
                                items.AddAttribute(25, "Value", year);
                                items.CloseComponent();
                            }
                        }));
                        stack.CloseComponent();
                    }
                    // The tooltip wraps the icon button, whose Href makes it a link to
                    // RightIconHrefValue.
                    if (HasRightIcon)
                    {
                        stack.OpenComponent<MudTooltip>(26);
                        stack.AddAttribute(27, "Text", RightIconTooltipText);
                        stack.AddAttribute(28, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.OpenComponent<MudIconButton>(29);
                            tooltip.AddAttribute(30, "Icon", RightIcon);
                            tooltip.AddAttribute(31, "Href", RightIconHrefValue);
                            tooltip.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
