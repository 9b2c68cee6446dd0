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
using MudBlazor;
    public class EmptyLayout : global::Microsoft.AspNetCore.Components.LayoutComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudThemeProvider>(0);
            __builder.AddAttribute(1, "Theme", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.MudTheme>(
            _currentTheme
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(2, "\r\n");
            __builder.OpenComponent<global::MudBlazor.MudLayout>(3);
            __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudMainContent>(5);
                __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudContainer>(7);
                    __builder3.AddAttribute(8, "MaxWidth", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.MaxWidth>(global::MudBlazor.MaxWidth.ExtraSmall));
                    __builder3.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(10, 
                           Body
                        );
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
    

    MudTheme _currentTheme = new MudTheme();

    

    private MudTheme GenerateDarkTheme()
    {
        return new()
        {
            PaletteLight = new PaletteLight()
            {
                Primary = "#000000",
                Secondary = "#00529b",
                AppbarBackground = "#00529b",
                DrawerIcon = "#ffffff",
                DrawerBackground = "#00529b",
                DrawerText = "#ffffff",
                Background = "#ffffff",
                Tertiary = "#ffffff",
                TertiaryContrastText = "#ffffff",
                TertiaryLighten = "#ffffff",
                TertiaryDarken = "#ffffff",

                ActionDefault = "#00529b",

            }
        };
    }

    protected override async Task OnInitializedAsync()
    {
        await Task.Delay(1);
        _currentTheme = GenerateDarkTheme();
    }
    }
}
#pragma warning restore 1591
