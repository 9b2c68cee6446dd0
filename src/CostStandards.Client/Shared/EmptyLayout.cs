/*
 * Minimal layout that applies a MudBlazor theme and renders the page body inside an
 * extra-small-width container, with no app bar or drawer. The first render uses a default
 * MudTheme, and OnInitializedAsync then swaps in the custom palette.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Shared
{
    public class EmptyLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddAttribute(1, "Theme", _currentTheme);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenComponent<MudLayout>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)((layout) => {
                layout.OpenComponent<MudMainContent>(5);
                layout.AddAttribute(6, "ChildContent", (RenderFragment)((main) => {
                    main.OpenComponent<MudContainer>(7);
                    main.AddAttribute(8, "MaxWidth", MaxWidth.ExtraSmall);
                    main.AddAttribute(9, "ChildContent", (RenderFragment)((container) => {
                        // Body is the routed page content supplied by LayoutComponentBase.
                        container.AddContent(10, Body);
                    }
                    ));
                    main.CloseComponent();
                }
                ));
                layout.CloseComponent();
            }
            ));
            builder.CloseComponent();
        }
    

    MudTheme _currentTheme = new MudTheme();

    

    /// <summary>
    /// Sets only the light palette: blue for the primary-accent bars and drawer, with white drawer
    /// text, icons, background and tertiary shades.
    /// </summary>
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
        // Awaiting yields before the assignment, so the first render uses the default theme. The
        // render that follows completion of OnInitializedAsync then applies the custom one.
        await Task.Delay(1);
        _currentTheme = GenerateDarkTheme();
    }
    }
}
