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
    public class IndexGridItem : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudItem>(0);
            __builder.AddAttribute(1, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>(3));
            __builder.AddAttribute(2, "md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>(6));
            __builder.AddAttribute(3, "sm", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>(6));
            __builder.AddAttribute(4, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>(12));
            __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "a");
                __builder2.AddAttribute(7, "class", "highlight-on-hover");
                __builder2.AddAttribute(8, "href", 
                            HrefValue
                );
                __builder2.OpenComponent<global::MudBlazor.MudCard>(9);
                __builder2.AddAttribute(10, "Class", "highlight-on-hover");
                __builder2.AddAttribute(11, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>(4));
                __builder2.AddAttribute(12, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudCardHeader>(13);
                    __builder3.AddAttribute(14, "CardHeaderContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudStack>(15);
                        __builder4.AddAttribute(16, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Justify?>(global::MudBlazor.Justify.Center));
                        __builder4.AddAttribute(17, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.AlignItems?>(global::MudBlazor.AlignItems.Center));
                        __builder4.AddAttribute(18, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(true));
                        __builder4.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudIcon>(20);
                            __builder5.AddAttribute(21, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(
                             Icon
                            ));
                            __builder5.AddAttribute(22, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Medium));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(23, "\r\n                        ");
                            __builder5.OpenComponent<global::MudBlazor.MudText>(24);
                            __builder5.AddAttribute(25, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Align>(global::MudBlazor.Align.Center));
                            __builder5.AddAttribute(26, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle1));
                            __builder5.AddAttribute(27, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Default));
                            __builder5.AddAttribute(28, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(29, 
                                Label
                                );
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
  
    [Parameter] public string HrefValue { get; set; } = "";
    [Parameter] public string Icon { get; set; } = "";
    [Parameter] public string Label { get; set; } = "";
    }
}
#pragma warning restore 1591
