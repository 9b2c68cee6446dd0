/*
 * Builds the side menu in code: a Home link, then the Screens list under an overline heading per
 * group, then an Administration link shown only to the ADMINISTRATOR role. Screens and
 * Administration are static and shared with Index, so the menu and the home page cards always list
 * the same screens in the same order. Adding a Screen entry with a new Group value creates a new
 * heading.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CostStandards.Client.Shared
{
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// Group picks the menu heading, HrefValue is the link target, and Label is the shown text.
        /// </summary>
        public record Screen(string Group, string HrefValue, string Icon, string Label);

        /// <summary>Every screen of the app, in menu order; the home page shows the same list as cards.</summary>
        public static readonly List<Screen> Screens = new List<Screen>
        {
            new("Cost", "/BargeType", Icons.Material.Filled.DirectionsBoat, "Barge Type"),
            new("Cost", "/Cleaning", Icons.Material.Filled.CleaningServices, "Cleaning"),
            new("Cost", "/Commodity", Icons.Material.Filled.Inventory, "Commodity"),
            new("Cost", "/EmptyProration", Icons.Material.Filled.CallSplit, "Empty Proration"),
            new("Cost", "/Fuel", Icons.Material.Filled.LocalGasStation, "Fuel"),
            new("Cost", "/HoldForLoadingDay", Icons.Material.Filled.HourglassTop, "Hold For Loading Day"),
            new("Cost", "/InterchangePort", Icons.Material.Filled.SwapHoriz, "Interchange Port"),
            new("Cost", "/Location", Icons.Material.Filled.Place, "Location"),
            new("Cost", "/Overhead", Icons.Material.Filled.AccountBalance, "Overhead"),
            new("Cost", "/TowSize", Icons.Material.Filled.LinearScale, "Tow Size"),
            new("Cost", "/UnitTowBoat", Icons.Material.Filled.Sailing, "Unit Tow Boat"),
            new("Operational", "/AwaitPickupDay", Icons.Material.Filled.Schedule, "Await Pickup Day"),
            new("Operational", "/BackhaulDistrict", Icons.Material.Filled.Undo, "Backhaul District"),
            new("Operational", "/TonsPerBarge", Icons.Material.Filled.Scale, "Tons Per Barge"),
            new("Master Data", "/MstrBargeTypes", Icons.Material.Filled.Category, "Barge Types"),
            new("Master Data", "/MstrLocations", Icons.Material.Filled.Map, "Locations"),
        };

        /// <summary>
        /// Kept out of Screens; both the menu and the home page add it separately inside an
        /// AuthorizeView for the ADMINISTRATOR role.
        /// </summary>
        public static readonly Screen Administration = new("Administration", "/Administration", Icons.Material.Filled.People, "Administration");

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Home is built here rather than listed in Screens, so it appears in the menu but not
            // as a home page card.
            AddTitle(builder, new Screen("", "/", Icons.Material.Filled.Home, "Home"));
            // GroupBy keeps groups in order of first appearance and items in list order, which
            // gives Cost, Operational, then Master Data.
            foreach (var group in Screens.GroupBy(x => x.Group))
            {
                builder.OpenComponent<MudText>(0);
                builder.AddAttribute(1, "Typo", Typo.overline);
                builder.AddAttribute(2, "Class", "px-4 mt-2");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, group.Key)));
                builder.CloseComponent();
                foreach (var screen in group)
                    AddTitle(builder, screen);
            }
            // As on the home page, the AuthenticationState context is unused and the fragment adds
            // one link for administrators.
            builder.OpenComponent<AuthorizeView>(5);
            builder.AddAttribute(6, "Roles", "ADMINISTRATOR");
            builder.AddAttribute(7, "ChildContent", (RenderFragment<AuthenticationState>)(context => admin => AddTitle(admin, Administration)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Passes the label as both the Title and the Label of NavMenuTitle.
        /// </summary>
        private static void AddTitle(RenderTreeBuilder builder, Screen screen)
        {
            builder.OpenComponent<NavMenuTitle>(0);
            builder.AddAttribute(1, "HrefName", screen.HrefValue);
            builder.AddAttribute(2, "Icon", screen.Icon);
            builder.AddAttribute(3, "Title", screen.Label);
            builder.AddAttribute(4, "Label", screen.Label);
            builder.CloseComponent();
        }
    }
}
