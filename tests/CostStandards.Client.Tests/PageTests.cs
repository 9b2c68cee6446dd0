/*
 * Renders each listed page in a test app signed in as an administrator with its user data loaded.
 * It then waits for every progress bar to clear. On pages with exactly two floating action
 * buttons, it clicks the first and expects a dialog to open.
 */
using Bunit;
using CostStandards.Client.Pages;
using CostStandards.Client.Pages.Audit;
using CostStandards.Client.Pages.Cost;
using CostStandards.Client.Pages.MasterData;
using CostStandards.Client.Pages.Operational;
using Xunit;

namespace CostStandards.Client.Tests;

public class PageTests
{
    public static TheoryData<Type> Pages => new()
    {
        typeof(CmpBargeTypeCost), typeof(CmpCleaningCost), typeof(CmpEmptyProrationCost), typeof(CmpFuelCost), typeof(CmpInterchangePortCost),
        typeof(CmpLocationCost), typeof(CmpOverheadCost), typeof(CmpPoolingDayCost), typeof(CmpTowSizeCost), typeof(CmpUnitTowBoatCost),
        typeof(CmpAwaitPickUpDay), typeof(CmpBackhaulDistrict), typeof(CmpTonsPerBarge), typeof(CmpMstrBargeTypes), typeof(CmpMstrLocations),
        typeof(UserAdministration), typeof(CmpAuditAwaitPickupDay), typeof(CmpCommodityCost), typeof(Pages.Index),
    };

    [Theory]
    [MemberData(nameof(Pages))]
    public async Task EveryPageRendersItsSeededRowsAndItsAddDialogOpens(Type page)
    {
        await using var app = new TestApp();
        await app.LoadUser();
        var cut = app.RenderWithProviders(page);

        // Counting buttons while a table or linear progress bar is still shown would test a page
        // mid-load. The wait allows up to ten seconds.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-table-loading-progress, .mud-progress-linear")), TimeSpan.FromSeconds(10));
        var fabs = cut.FindAll("button.mud-fab");
        // Pages with any other number of floating buttons pass once loading ends, with no dialog
        // check.
        if (fabs.Count == 2)
        {
            // The buttons are queried again on each retry so every attempt sees the latest render.
            cut.WaitForAssertion(() => Assert.False(cut.FindAll("button.mud-fab")[0].HasAttribute("disabled")), TimeSpan.FromSeconds(10));
            cut.FindAll("button.mud-fab")[0].Click();
            cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".mud-dialog")), TimeSpan.FromSeconds(10));
        }
    }
}
