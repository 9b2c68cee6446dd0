using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json.Nodes;
using Bunit;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Pages;
using CostStandards.Client.Pages.Audit;
using CostStandards.Client.Pages.Cost;
using CostStandards.Client.Pages.MasterData;
using CostStandards.Client.Pages.Operational;
using CostStandards.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using MiniExcelLibs;
using MudBlazor;
using Xunit;

namespace CostStandards.Client.Tests;

public class AppTests
{
    /// <summary>
    /// Data comes over real HTTP from the in-process server, so every render settles
    /// asynchronously; ten seconds bounds each WaitForAssertion.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Joins only the table body rows, so header text can't satisfy a Contains check, and one check
    /// can span every row.
    /// </summary>
    private static string RowsText(IRenderedComponent<Bunit.Rendering.ContainerFragment> cut) => string.Join("\n", cut.FindAll(".mud-table-body tr").Select(row => row.TextContent));

    [Fact]
    public async Task SignedInUserIsGreetedByFirstNameAndAnUnknownAddressIsNotFound()
    {
        await using var app = new TestApp();
        // Navigating before the first render makes the router resolve this unmatched address, so
        // App shows its not-found content.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/nowhere");

        var cut = app.Render<App>();

        // The greeting needs the user's data loaded asynchronously, so it is waited for; the
        // not-found text is checked only after it.
        cut.WaitForAssertion(() => Assert.Contains("Hello, Alice", cut.Markup), Wait);
        Assert.Contains("Resource Not Found", cut.Markup);
    }

    [Fact]
    public async Task ALoginFailureShowsWhyItFailed()
    {
        await using var app = new TestApp(signedIn: false);
        // The stub renders the LogInFailed fragment with this message, so the test checks that
        // Authentication passes the reason into its failure content.
        app.ComponentFactories.AddStub<RemoteAuthenticatorView>(view => view.Get(x => x.LogInFailed)("The user declined the sign-in"));

        var cut = app.Render<Authentication>(parameters => parameters.Add(x => x.Action, "login-failed"));

        Assert.Contains("The user declined the sign-in", cut.Markup);
    }

    [Fact]
    public async Task WhenTheUsersDataCannotBeLoadedTheErrorReachesTheRenderer()
    {
        // The handler reads Failing on every request, so setting it here, after the constructor
        // built the client, still takes effect.
        await using var app = new TestApp { Failing = "GET api/directory/users" };

        // The failed users load isn't caught by App, so it surfaces synchronously from Render.
        Assert.Throws<HttpRequestException>(() => app.Render<App>());
    }

    [Fact]
    public async Task AnAnonymousVisitLeadsToSignIn()
    {
        await using var app = new TestApp(signedIn: false);
        var navigation = app.Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo("/Fuel");

        app.Render<App>();

        // No wait is needed: the redirect to sign-in happens during the first render.
        Assert.EndsWith("/authentication/login", navigation.Uri);
    }

    [Theory]
    [InlineData("ADMINISTRATOR", TestApp.Admin, true)]
    [InlineData("COST_STANDARDS_VIEW", TestApp.Viewer, false)]
    public async Task HomeCardsLinkEveryScreenAndAdministrationOnlyForAdministrators(string role, string email, bool seesAdministration)
    {
        await using var app = new TestApp(role, email);
        // Every route template in the client assembly, compared case-insensitively, so each card's
        // href must reach a real page.
        var routes = typeof(App).Assembly.GetTypes().SelectMany(t => t.GetCustomAttributes<RouteAttribute>()).Select(r => r.Template).ToHashSet(StringComparer.OrdinalIgnoreCase);

        var cut = await app.SignedInPage<Pages.Index>();

        var links = cut.FindAll("a.highlight-on-hover").Select(a => a.GetAttribute("href")).ToList();
        // One card per NavMenu screen, plus the Administration card for administrators only.
        Assert.Equal(NavMenu.Screens.Count + (seesAdministration ? 1 : 0), links.Count);
        Assert.All(links, link => Assert.Contains(link, routes));
        Assert.Equal(seesAdministration, links.Contains("/Administration"));
    }

    [Fact]
    public async Task ACostPageShowsTheLatestYearsRowsWithTheirJoinedNames()
    {
        await using var app = new TestApp(signedIn: true);

        var cut = await app.SignedInPage<CmpCleaningCost>();

        // The four rows are the latest year's seed; the header's selected year confirms that the
        // latest year was chosen.
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".mud-table-body tr").Count), Wait);
        Assert.Contains("CORN", RowsText(cut));
        Assert.Contains("OHIO RIVER", RowsText(cut));
        Assert.Contains("GRAIN", RowsText(cut));
        Assert.Equal("2025", cut.FindComponent<PageTitleHeader>().Instance.SelectedYear);
    }

    /// <summary>
    /// Besides its own table, a page that joins names also loads a lookup list; that lookup failing
    /// must be handled the same way.
    /// </summary>
    [Theory]
    [InlineData(typeof(CmpAwaitPickUpDay), "GET api/AwaitPickupDays")]
    [InlineData(typeof(CmpEmptyProrationCost), "GET api/EmptyProrationCosts")]
    [InlineData(typeof(CmpInterchangePortCost), "GET api/InterchangePortCosts")]
    [InlineData(typeof(CmpUnitTowBoatCost), "GET api/UnitTowBoatCosts")]
    [InlineData(typeof(CmpBackhaulDistrict), "GET api/BackhaulDistricts")]
    [InlineData(typeof(CmpCleaningCost), "GET api/CleaningCosts")]
    [InlineData(typeof(CmpCleaningCost), "GET api/Commodities")]
    [InlineData(typeof(CmpPoolingDayCost), "GET api/PoolingDayCosts")]
    [InlineData(typeof(CmpPoolingDayCost), "GET api/BargeTypes")]
    [InlineData(typeof(CmpLocationCost), "GET api/LocationCosts")]
    [InlineData(typeof(CmpFuelCost), "GET api/FuelCosts")]
    [InlineData(typeof(CmpOverheadCost), "GET api/OverheadCosts")]
    [InlineData(typeof(CmpBargeTypeCost), "GET api/BargeTypeCosts")]
    [InlineData(typeof(CmpTowSizeCost), "GET api/TowSizeCosts")]
    public async Task ALoadThatFailsSaysSoAndStopsLoading(Type page, string failing)
    {
        await using var app = new TestApp { Failing = failing };
        await app.LoadUser();

        var cut = app.RenderWithProviders(page);

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("The server can't be reached", cut.Find(".mud-snackbar").TextContent);
            // With both progress selectors gone, the loading flag was cleared after the failure
            // rather than left spinning.
            Assert.Empty(cut.FindAll(".mud-table-loading-progress, .mud-progress-linear"));
        }, Wait);
    }

    /// <summary>
    /// Unlike the loads above, a failed Locations load isn't shown in a snackbar; it escapes to the
    /// renderer.
    /// </summary>
    [Theory]
    [InlineData(typeof(CmpAwaitPickUpDay))]
    [InlineData(typeof(CmpLocationCost))]
    public async Task ALoadOfTheLocationsThatFailsReachesTheRenderer(Type page)
    {
        await using var app = new TestApp { Failing = "GET api/Locations" };
        await app.LoadUser();

        app.RenderWithProviders(page);

        // WaitAsync keeps the wait bounded if no exception ever arrives.
        Assert.IsType<HttpRequestException>(await app.Renderer.UnhandledException.WaitAsync(Wait));
    }

    [Theory]
    [InlineData("COST_STANDARDS_ADMIN", TestApp.Editor, true)]
    [InlineData("COST_STANDARDS_VIEW", TestApp.Viewer, false)]
    public async Task TheHeadersFirstYearGivesEditorsAddAndEditInTheLatestYearOnly(string role, string email, bool canEdit)
    {
        await using var app = new TestApp(role, email);
        var cut = await app.SignedInPage<CmpCleaningCost>();
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".mud-table-body tr").Count), Wait);

        // The first FAB adds and the second exports; editors get both enabled, viewers don't.
        Assert.Equal(canEdit, cut.FindAll("button.mud-fab:not([disabled])").Count == 2);
        // An editor gets one Edit button per row.
        Assert.Equal(canEdit ? 4 : 0, cut.FindAll(".mud-table-body button").Count);

        var header = cut.FindComponent<PageTitleHeader>();
        // Raising the header's callback on its dispatcher acts as picking a year in it.
        await header.InvokeAsync(() => header.Instance.SelectedYearChanged.InvokeAsync("2024"));
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-table-body button")), Wait);
        // Only one FAB stays enabled in an earlier year, and no row can be edited.
        Assert.Single(cut.FindAll("button.mud-fab:not([disabled])"));
    }

    [Fact]
    public async Task AnEditorsSaveIsReadBackAndItsAuditIsListedNewestFirst()
    {
        await using var app = new TestApp("COST_STANDARDS_ADMIN", TestApp.Editor);
        var cut = await app.SignedInPage<CmpFuelCost>();
        // Two saves in turn, so the audit holds two entries and the second edit starts from the
        // row as read back.
        foreach (var value in new[] { "4.1111", "4.2222" })
        {
            cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".mud-table-body button")), Wait);
            // The row's single button is Edit in read mode and Save in edit mode.
            cut.Find(".mud-table-body button").Click();
            cut.WaitForElement(".mud-table-body input", Wait).Change(value);
            cut.Find(".mud-table-body button").Click();
            cut.WaitForAssertion(() => Assert.Contains("Fuel Cost Saved Successfully", cut.Markup), Wait);
        }

        // Read back through the API, so the value must have reached the server, not just the
        // screen.
        Assert.Equal(4.2222m, (await app.Api.GetAllFuelCosts()).Single(x => x.year == 2025).fuelCost);

        var audit = app.RenderWithProviders(typeof(CmpAuditFuel));
        // One audit row per save, the newest first.
        audit.WaitForAssertion(() => Assert.Equal(2, audit.FindAll(".mud-table-body tr").Count), Wait);
        var rows = audit.FindAll(".mud-table-body tr").Select(row => row.TextContent).ToList();
        Assert.Contains("4.2222", rows[0]);
        Assert.Contains("4.1111", rows[1]);
        Assert.All(rows, row => Assert.Contains("UPDATE", row));
        Assert.All(rows, row => Assert.Contains(TestApp.Editor, row));
    }

    /// <summary>Opens the page signed in and clicks its first row's Edit button.</summary>
    private static async Task<IRenderedComponent<Bunit.Rendering.ContainerFragment>> EditFirstRow(TestApp app, Type page)
    {
        await app.LoadUser();
        var cut = app.RenderWithProviders(page);
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-table-body tr")), Wait);
        // Selecting the row first; the retried click then waits until the row's button has
        // appeared.
        cut.Find(".mud-table-body tr").Click();
        cut.WaitForAssertion(() => cut.Find(".mud-table-body button").Click(), Wait);
        return cut;
    }

    [Theory]
    [InlineData(typeof(CmpLocationCost), "POST api/LocationCosts")]
    [InlineData(typeof(CmpEmptyProrationCost), "POST api/EmptyProrationCosts")]
    public async Task ASaveThatCannotBeSentReachesTheRenderer(Type page, string failing)
    {
        await using var app = new TestApp("COST_STANDARDS_ADMIN", TestApp.Editor);
        var cut = await EditFirstRow(app, page);
        // Set only after the page loaded, so only the save fails.
        app.Failing = failing;

        var save = cut.FindAll("button").Single(b => b.TextContent.Trim() == "Save");

        // Awaiting the click lets the exception from the save handler reach the test.
        await Assert.ThrowsAsync<HttpRequestException>(() => save.ClickAsync(new()));
    }

    /// <summary>
    /// The field is the edited column's JSON property in the server's rows.
    /// </summary>
    [Theory]
    [InlineData(typeof(CmpEmptyProrationCost), "api/EmptyProrationCosts", "totalCostJOHUp")]
    [InlineData(typeof(CmpBargeTypeCost), "api/BargeTypeCosts", "totalBargeCost")]
    [InlineData(typeof(CmpLocationCost), "api/LocationCosts", "totalPort")]
    public async Task ARefusedSaveKeepsTheOriginalValuesAndAClearedFieldIsSavedEmpty(Type page, string table, string field)
    {
        await using var app = new TestApp("COST_STANDARDS_ADMIN", TestApp.Editor);
        var cut = await EditFirstRow(app, page);
        var original = cut.WaitForElement(".mud-table-body input", Wait).GetAttribute("value");
        var save = () => cut.FindAll("button").Single(b => b.TextContent.Trim() == "Save").Click();

        cut.Find(".mud-table-body input").Input("9.9999");
        // Refused returns an error response, unlike Failing, which gives no response at all.
        app.Refused = "POST " + table;
        save();
        cut.WaitForAssertion(() => Assert.Contains("Save Failed", cut.Markup), Wait);
        // Reopening the row must show the original value: a refused save may not leave 9.9999 in
        // the row.
        cut.Find(".mud-table-body button").Click();
        cut.WaitForAssertion(() => Assert.Equal(original, cut.Find(".mud-table-body input").GetAttribute("value")), Wait);

        cut.Find(".mud-table-body input").Input("");
        app.Refused = null;
        save();
        cut.WaitForAssertion(() => Assert.Contains("Saved Successfully", cut.Markup), Wait);
        var rows = await app.Services.GetRequiredService<HttpClient>().GetFromJsonAsync<List<JsonObject>>(table);
        // Exactly one row holds null (or lacks the property) there, so the emptied input was saved
        // as empty rather than as zero.
        Assert.Single(rows!, row => row![field] == null);
    }

    [Fact]
    public async Task AnAddDialogStaysOpenUntilFilledInsertsTheRowAndRefusesItsDuplicate()
    {
        await using var app = new TestApp();
        var rivers = await app.Api.GetAllRivers();
        var causticSoda = (await app.Api.GetCommodities()).Single(x => x.commodityName == "CAUSTIC SODA");
        var cut = await app.SignedInPage<CmpCleaningCost>();
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".mud-table-body tr").Count), Wait);

        // The same commodity and river are added twice: the first insert succeeds and the
        // duplicate is refused, and the dialog closes both times.
        foreach (var expected in new[] { "Cleaning Cost Saved Successfully", "Cleaning Cost Save Failed" })
        {
            cut.FindAll("button.mud-fab")[0].Click();
            cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), Wait);
            cut.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Save")).Click();
            // Save with nothing picked leaves the dialog open.
            Assert.NotEmpty(cut.FindAll(".mud-dialog"));

            await TestApp.Pick(cut, "Commodity", causticSoda.id.ToString());
            await TestApp.Pick(cut, "River", rivers.Single(x => x.riverCode == "OHR").waterwayGuid.ToString());
            cut.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Save")).Click();

            cut.WaitForAssertion(() => Assert.Contains(expected, cut.Markup), Wait);
            Assert.Empty(cut.FindAll(".mud-dialog"));
        }
        // Four seeded rows plus the one insert; the refused duplicate added nothing.
        cut.WaitForAssertion(() => Assert.Equal(5, cut.FindAll(".mud-table-body tr").Count), Wait);
        Assert.Contains("CAUSTIC SODA", RowsText(cut));
    }

    [Fact]
    public async Task ALocationCostThatCannotBeSentSaysSaveFailed()
    {
        await using var app = new TestApp();
        var costs = await app.Api.GetAllLocationCosts();
        // A location with no 2025 cost, so the add is otherwise valid and fails only through
        // Failing.
        var missing = (await app.Api.GetLocations()).First(x => !costs.Any(c => c.year == 2025 && c.locationId == x.id));
        var cut = await app.SignedInPage<CmpLocationCost>();
        // The add button stays disabled until the page's data has loaded.
        cut.WaitForAssertion(() => Assert.False(cut.FindAll("button.mud-fab")[0].HasAttribute("disabled")), Wait);
        cut.FindAll("button.mud-fab")[0].Click();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), Wait);
        // This select's option values have the form "id|name".
        await TestApp.Pick(cut, "Location", $"{missing.id}|{missing.locationName}");
        app.Failing = "POST api/LocationCosts";

        cut.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Save")).Click();

        cut.WaitForAssertion(() => Assert.Contains("New Location Cost Save Failed", cut.Markup), Wait);
        Assert.Empty(cut.FindAll(".mud-dialog"));
    }

    [Theory]
    [InlineData(typeof(CmpBargeTypeCost), "POST api/BargeTypeCosts")]
    [InlineData(typeof(CmpCommodityCost), "POST api/CommodityCosts")]
    [InlineData(typeof(CmpPoolingDayCost), "POST api/PoolingDayCosts")]
    [InlineData(typeof(CmpUnitTowBoatCost), "POST api/UnitTowBoatCosts")]
    [InlineData(typeof(CmpCleaningCost), "POST api/CleaningCosts")]
    [InlineData(typeof(CmpAwaitPickUpDay), "POST api/AwaitPickupDays")]
    [InlineData(typeof(CmpTonsPerBarge), "POST api/TonsPerBarges")]
    public async Task ANewRowThatCannotBeSentSaysSaveFailed(Type page, string failing)
    {
        await using var app = new TestApp();
        var locations = await app.Api.GetLocations();
        var commodity = (await app.Api.GetCommodities())[0];
        var bargeType = (await app.Api.GetBargeTypes())[0].id.ToString();
        // Keyed by select label; pages label their barge type select differently. A select with
        // any other label throws KeyNotFoundException.
        var picks = new Dictionary<string, string>
        {
            ["Barge Type"] = bargeType, ["Barge"] = bargeType, ["Commodity"] = commodity.id.ToString(), ["River"] = (await app.Api.GetAllRivers())[0].waterwayGuid.ToString(),
        };
        await app.LoadUser();
        var cut = app.RenderWithProviders(page);
        cut.WaitForAssertion(() => Assert.False(cut.FindAll("button.mud-fab")[0].HasAttribute("disabled")), Wait);
        cut.FindAll("button.mud-fab")[0].Click();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), Wait);
        var dialog = cut.FindComponent<MudDialogInstance>();
        foreach (var select in dialog.FindComponents<MudSelect<string>>())
            await select.InvokeAsync(() => select.Instance.SelectOption((object)picks[select.Instance.Label]));
        var places = dialog.FindComponents<MudAutocomplete<Location>>();
        // The i-th location picker gets the i-th location, so a dialog with two pickers gets two
        // different locations; this needs at least as many locations as pickers.
        for (var i = 0; i < places.Count; i++)
            await places[i].InvokeAsync(() => places[i].Instance.SelectOptionAsync(locations[i]));
        foreach (var input in dialog.FindComponents<MudAutocomplete<Commodity>>())
            await input.InvokeAsync(() => input.Instance.SelectOptionAsync(commodity));
        // Only required text fields are filled; optional ones stay empty.
        foreach (var text in dialog.FindComponents<MudTextField<string>>().Where(x => x.Instance.Required))
            text.Find("input").Change("NEW");
        app.Failing = failing;

        cut.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Save")).Click();

        cut.WaitForAssertion(() => Assert.Contains("Save Failed", cut.Markup), Wait);
        Assert.Empty(cut.FindAll(".mud-dialog"));
    }

    [Fact]
    public async Task TheCommodityPageAddsACostThroughItsDialog()
    {
        await using var app = new TestApp();
        var fuelOil = (await app.Api.GetCommodities()).Single(x => x.commodityName == "FUEL OIL");
        var cut = await app.SignedInPage<CmpCommodityCost>();
        // Five seeded rows; the add makes six.
        cut.WaitForAssertion(() => Assert.Equal(5, cut.FindAll(".mud-table-body tr").Count), Wait);

        cut.FindAll("button.mud-fab")[0].Click();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), Wait);
        await TestApp.Pick(cut, "Commodity", fuelOil.id.ToString());
        cut.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Save")).Click();

        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll(".mud-table-body tr").Count), Wait);
        Assert.Contains("FUEL OIL Commodity Cost Saved Successfully", cut.Markup);
        // The commodity's group is joined into the new row.
        Assert.Contains("LIQUIDS", cut.FindAll(".mud-table-body tr").Single(row => row.TextContent.Contains("FUEL OIL")).TextContent);
    }

    [Fact]
    public async Task ExportDownloadsTheShownRowsWithoutTheHiddenColumns()
    {
        await using var app = new TestApp();
        var cut = await app.SignedInPage<CmpCleaningCost>();
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".mud-table-body tr").Count), Wait);

        cut.FindAll("button.mud-fab")[1].Click();

        cut.WaitForAssertion(() => Assert.NotEmpty(app.JSInterop.Invocations["downloadFromByteArrayPdf"]), Wait);
        // The argument's type isn't named here, so FileName and Base64String are read by
        // reflection; Base64String holds the raw workbook bytes.
        var download = app.JSInterop.Invocations["downloadFromByteArrayPdf"].Single().Arguments.Single()!;
        Assert.Equal("CostStandards-CleaningCost", download.GetType().GetProperty("FileName")!.GetValue(download));
        var bytes = (byte[])download.GetType().GetProperty("Base64String")!.GetValue(download)!;
        // With the header row, MiniExcel returns each row as a dictionary keyed by column name.
        var rows = new MemoryStream(bytes).Query(useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
        Assert.Equal(4, rows.Count);
        // Exact keys in order: the table's hidden columns must not be exported.
        Assert.Equal(new[] { "commodityName", "commodityGroupName", "waterwayName", "riverCode", "cost", "year" }, rows[0].Keys);
        Assert.Equal("CORN", rows[0]["commodityName"]);
    }

    [Fact]
    public async Task MasterBargeTypesAreAddedAndRenamedAndAnEmptyNameFails()
    {
        await using var app = new TestApp();
        var cut = await app.SignedInPage<CmpMstrBargeTypes>();
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".mud-table-body tr").Count), Wait);
        var save = () => cut.FindAll("button").Single(b => b.TextContent == "Save Barge Type").Click();

        // Saving with an empty name must fail.
        save();
        cut.WaitForAssertion(() => Assert.Contains("Save Failed", cut.Markup), Wait);

        // Entered in lower case and listed in upper case, so names are upper-cased on save.
        cut.FindComponent<MudTextField<string>>().Find("input").Change("flat deck");
        save();
        cut.WaitForAssertion(() => Assert.Equal(5, cut.FindAll(".mud-table-body tr").Count), Wait);
        Assert.Contains("Saved Successfully", cut.Markup);

        // The row's button loads it into the form, so the next save renames it instead of adding;
        // the count stays five.
        cut.FindAll(".mud-table-body tr").Single(row => row.TextContent.Contains("FLAT DECK")).QuerySelector("button")!.Click();
        cut.FindComponent<MudTextField<string>>().Find("input").Change("wide deck");
        save();
        cut.WaitForAssertion(() => Assert.Contains("WIDE DECK", RowsText(cut)), Wait);
        Assert.DoesNotContain("FLAT DECK", RowsText(cut));
        Assert.Equal(5, (await app.Api.GetBargeTypes()).Count);
    }

    [Fact]
    public async Task MasterLocationsAreAddedEditedAndFoundBySearch()
    {
        await using var app = new TestApp();
        var district = (await app.Api.GetLocations()).First(x => x.districtNumber == 1).districtId;
        var cut = await app.SignedInPage<CmpMstrLocations>();
        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll(".mud-table-body tr").Count), Wait);
        var save = () => cut.FindAll("button").Single(b => b.TextContent == "Save Location").Click();

        cut.FindComponents<MudTextField<string>>().Single(x => x.Instance.Label == "Location").Find("input").Change("paducah");
        // This is the MudSelect labelled Location, taking a river code, not the text field with
        // the same label.
        await TestApp.Pick(cut, "Location", "OHR");
        await TestApp.Pick(cut, "District", district.ToString());
        save();
        cut.WaitForAssertion(() => Assert.Equal(7, cut.FindAll(".mud-table-body tr").Count), Wait);

        cut.FindAll(".mud-table-body tr").Single(row => row.TextContent.Contains("PADUCAH")).QuerySelector("button")!.Click();
        cut.FindComponents<MudTextField<string>>().Single(x => x.Instance.Label == "Location").Find("input").Change("paducah harbor");
        save();
        cut.WaitForAssertion(() => Assert.Contains("PADUCAH HARBOR", RowsText(cut)), Wait);
        Assert.Equal(7, cut.FindAll(".mud-table-body tr").Count);

        var paducah = (await app.Api.GetLocations()).Single(x => x.locationName == "PADUCAH HARBOR");
        // District number 1 is the district picked when the location was added.
        Assert.Equal(1, paducah.districtNumber);
        // Picking the location in the autocomplete and filtering must narrow the table to that one
        // row.
        await TestApp.Pick(cut, paducah);
        cut.FindAll("button").Single(b => b.TextContent == "Filter").Click();
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".mud-table-body tr")), Wait);
        Assert.Contains("PADUCAH HARBOR", RowsText(cut));
    }

    [Fact]
    public async Task AdministrationAddsAndRemovesAUserAndCreatesTheNewCostYearOnce()
    {
        await using var app = new TestApp();
        var view = (await app.Api.GetAdGroups()).Single(x => x.GroupName == "COST_STANDARDS_VIEW");
        var oscar = (await app.Api.GetAllShoreSideEmployees()).Single(x => x.displayName == "Oscar Operator");
        var cut = await app.SignedInPage<UserAdministration>();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<MudTabs>()), Wait);

        // Picking a group lists its members.
        await TestApp.Pick(cut, "Cost Standards AD Groups", view.Id);
        cut.WaitForAssertion(() => Assert.Contains("Vera", RowsText(cut)), Wait);

        // The second tab adds members to the picked group.
        await cut.FindComponent<MudTabs>().InvokeAsync(() => cut.FindComponent<MudTabs>().Instance.ActivatePanel(1));
        await TestApp.Pick(cut, oscar);
        cut.FindAll("button").Single(b => b.TextContent == "Add To Group").Click();
        cut.WaitForAssertion(() => Assert.Contains("Oscar", RowsText(cut)), Wait);

        cut.FindAll(".mud-table-body tr").Single(row => row.TextContent.Contains("Oscar")).QuerySelector("button")!.Click();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), Wait);
        cut.FindAll(".mud-dialog button").Single(b => b.TextContent == "Delete!").Click();
        cut.WaitForAssertion(() => Assert.DoesNotContain("Oscar", RowsText(cut)), Wait);
        // After the add and the removal, the group is back to its one original member.
        Assert.Single(await app.Api.GetUsersByAdGroup(view.Id));

        await cut.FindComponent<MudTabs>().InvokeAsync(() => cut.FindComponent<MudTabs>().Instance.ActivatePanel(2));
        cut.FindAll("button").Single(b => b.TextContent == "Execute Process").Click();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), Wait);
        cut.FindAll(".mud-dialog button").Single(b => b.TextContent == "Yes!").Click();
        // The new-year process runs after the confirmation returns; polling for up to 100 × 100 ms
        // gives it time to finish.
        var year = DateTime.UtcNow.Year;
        for (var tries = 0; tries < 100 && !(await app.Api.GetAllFuelCosts()).Any(x => x.year == year); tries++)
            await Task.Delay(100);
        Assert.Contains(await app.Api.GetAllFuelCosts(), x => x.year == year);
        // A second run still reports success but adds nothing; the count stays at three.
        Assert.True(await app.Api.AddRemoveNewYearCosts("AddMaxYear"));
        Assert.Equal(3, (await app.Api.GetAllFuelCosts()).Count);
        var locationCosts = await app.Api.GetAllLocationCosts();
        // The new year gets as many location cost rows as 2025 has.
        Assert.Equal(locationCosts.Count(x => x.year == 2025), locationCosts.Count(x => x.year == year));
    }
}
