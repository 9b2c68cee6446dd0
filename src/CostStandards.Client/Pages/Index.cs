/*
 * Renders the home page as a MudGrid with one IndexGridItem card per NavMenu.Screens entry, in
 * menu order. After those comes an Administration card inside an AuthorizeView that shows it only
 * to the ADMINISTRATOR role. [Authorize] keeps anonymous users off the page. Because the cards
 * come from the same static list as the menu, adding a screen there adds a card here.
 */
using CostStandards.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Pages
{
    [Authorize]
    [Route("/")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Class", "mt-4");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                foreach (var screen in NavMenu.Screens)
                    AddCard(grid, screen);
                grid.OpenComponent<AuthorizeView>(3);
                grid.AddAttribute(4, "Roles", "ADMINISTRATOR");
                // The AuthenticationState context is ignored; the fragment adds a single card to
                // the builder that AuthorizeView supplies.
                grid.AddAttribute(5, "ChildContent", (RenderFragment<AuthenticationState>)(context => admin => AddCard(admin, NavMenu.Administration)));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Copies a screen's link, icon and label onto one card; the sequence numbers restart for
        /// each call because each card is its own component.
        /// </summary>
        private static void AddCard(RenderTreeBuilder builder, NavMenu.Screen screen)
        {
            builder.OpenComponent<IndexGridItem>(0);
            builder.AddAttribute(1, "HrefValue", screen.HrefValue);
            builder.AddAttribute(2, "Icon", screen.Icon);
            builder.AddAttribute(3, "Label", screen.Label);
            builder.CloseComponent();
        }
    }
}
