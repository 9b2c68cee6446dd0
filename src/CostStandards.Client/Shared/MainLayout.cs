/*
 * Builds the application's page shell by hand with a RenderTreeBuilder. It emits the MudBlazor
 * theme, dialog, popover and snackbar providers first, then a layout holding an app bar, a side
 * drawer and a main container that hosts the routed page Body. OnInitializedAsync swaps in the
 * custom theme before the first render. The menu button calls DrawerToggle, which flips
 * _drawerOpen and picks the container width. BuildRenderTree reads both fields on every render, so
 * each click is reflected in the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Utilities;
using static MudBlazor.CategoryTypes;
using Task = System.Threading.Tasks.Task;

namespace CostStandards.Client.Shared
{
	public class MainLayout : LayoutComponentBase
	{
        /// <summary>
        /// Starts as a default theme so the first BuildRenderTree call always has a value;
        /// OnInitializedAsync replaces it.
        /// </summary>
        MudTheme _currentTheme = new MudTheme();

        /// <summary>
        /// The drawer starts open. Both DrawerToggle and the drawer's OpenChanged callback write
        /// this field.
        /// </summary>
        bool _drawerOpen = true;

        [Inject]
        IDialogService DialogService { get; set; }

        [Inject]
        private StateManagement.UserState State { get; set; }


        /// <summary>
        /// Holds the default MaxWidth value until DrawerToggle first runs, and is passed to
        /// MudContainer on every render.
        /// </summary>
        private MaxWidth marginSize { get; set; }


        /// <summary>
        /// Sequence numbers mark fixed source positions that Blazor uses to diff one render against
        /// the next, so each call site must keep the same number between renders. The providers are
        /// emitted ahead of MudLayout so they sit outside the page content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddAttribute(1, "Theme", _currentTheme);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenComponent<MudDialogProvider>(3);
            builder.AddAttribute(4, "FullWidth", true);
            builder.AddAttribute(5, "MaxWidth", MaxWidth.Small);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(52);
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n");
            builder.OpenComponent<MudSnackbarProvider>(7);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n\r\n    ");
            builder.OpenComponent<MudLayout>(9);
            // Each nested RenderFragment lambda gets its own builder, which writes the child
            // content of the component just opened.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudAppBar>(11);
                layout.AddAttribute(12, "Elevation", 3);
                layout.AddAttribute(13, "Fixed", true);
                layout.AddAttribute(14, "Style", "height:fit-content; ");
                layout.AddAttribute(15, "ChildContent", (RenderFragment)(appBar =>
                {
                    appBar.OpenComponent<MudStack>(16);
                    appBar.AddAttribute(17, "Row", true);
                    appBar.AddAttribute(18, "Spacing", 5);
                    appBar.AddAttribute(19, "AlignItems", AlignItems.Center);
                    appBar.AddAttribute(20, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudIconButton>(21);
                        stack.AddAttribute(22, "Icon", Icons.Material.Filled.Menu);
                        stack.AddAttribute(23, "Color", Color.Tertiary);
                        stack.AddAttribute(24, "Edge", Edge.Start);
                        // Creating the callback with this as the receiver makes the layout
                        // re-render after DrawerToggle, which applies the new drawer state and
                        // width.
                        stack.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => DrawerToggle()));
                        stack.CloseComponent();
                        stack.AddMarkupContent(26, "\r\n                     Cost Standards\r\n                ");
                    }));
                    appBar.CloseComponent();
                    appBar.AddMarkupContent(27, "\r\n          \r\n            ");
                    appBar.OpenComponent<MudSpacer>(28);
                    appBar.CloseComponent();
                    appBar.AddMarkupContent(29, "\r\n            ");
                    appBar.OpenComponent<LoginDisplay>(30);
                    appBar.CloseComponent();
                }));
                layout.CloseComponent();
                layout.AddMarkupContent(31, "\r\n        ");
                layout.OpenComponent<MudDrawer>(32);
                layout.AddAttribute(33, "Elevation", 3);
                layout.AddAttribute(34, "id", "mudDrawer1");
                layout.AddAttribute(35, "Open", _drawerOpen);
                // Two-way binding: when the drawer changes its own open state, only _drawerOpen is
                // updated here, and marginSize keeps its last value.
                layout.AddAttribute(36, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => _drawerOpen = value));
                layout.AddAttribute(37, "ChildContent", (RenderFragment)(drawer =>
                {
                    drawer.OpenComponent<MudDrawerHeader>(38);
                    drawer.AddAttribute(39, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudImage>(40);
                        header.AddAttribute(41, "Src", "images/draberenLogo.png");
                        header.AddAttribute(42, "style", "height:3.5em");
                        header.CloseComponent();
                    }));
                    drawer.CloseComponent();
                    drawer.AddMarkupContent(43, "\r\n            ");
                    drawer.OpenComponent<NavMenu>(44);
                    drawer.CloseComponent();
                }));
                layout.CloseComponent();
                layout.AddMarkupContent(45, "\r\n        ");
                layout.OpenComponent<MudMainContent>(46);
                layout.AddAttribute(47, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenComponent<MudContainer>(48);
                    // The width is read at render time, so a toggle takes effect on the next
                    // render.
                    main.AddAttribute(49, "MaxWidth", marginSize);
                    main.AddAttribute(50, "ChildContent", (RenderFragment)(container =>
                    {
                        // Body is the content of the currently routed page, supplied through
                        // LayoutComponentBase.
                        container.AddContent(51, Body);
                    }));
                    main.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Only PaletteLight is set, so every other theme setting keeps the MudTheme defaults.
        /// Tertiary is white, which is the color the menu button uses.
        /// </summary>
        MudTheme GenerateDarkTheme()
        {
            MudTheme MudTheme = new MudTheme()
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


            return MudTheme;
        }

        /// <summary>
        /// The theme is assigned before the first await, so the initial render already uses it.
        /// Blazor renders again once the delay completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _currentTheme = GenerateDarkTheme();
            await Task.Delay(1);

        }


        /// <summary>
        /// Worked example: the drawer starts open; one click sets _drawerOpen to false and the
        /// width to ExtraLarge, and a second click sets it back to true with Large.
        /// </summary>
        private void DrawerToggle()
        {
            _drawerOpen = !_drawerOpen;

            if (_drawerOpen == false)
            {
                this.marginSize = MaxWidth.ExtraLarge;
            }
            else
            {
                this.marginSize = MaxWidth.Large;
            }

        }
    }
}
