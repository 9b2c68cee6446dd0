/*
 * Shows unit tow boat costs for one year at a time and lets admin users edit a cost inline or add
 * a new one for the latest year. On startup all costs load once into allUnitTowBoatCosts. Picking
 * a year only filters that list; it does not reload. Inline edits change the list item in place:
 * BackupItem snapshots the cost when editing starts, ResetItemToOriginalValues puts it back on
 * cancel, and Save sends the row to the API. After a successful add from the dialog,
 * InitializeVars reloads everything and uses newUnitTowBoatCostId to choose the success or failure
 * banner.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Pages.Cost.DialogService;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Security.Claims;

namespace CostStandards.Client.Pages.Cost;

[Route("/UnitTowBoat")]
[Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
public class CmpUnitTowBoatCost : ComponentBase
{
#pragma warning disable CS0649
#pragma warning disable CS0169
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private UserState State { get; set; }
    [Inject] private ApiManagerService api { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState> authenticationState { get; set; }

    private List<UnitTowBoatCost> allUnitTowBoatCosts = new List<UnitTowBoatCost>();
    private List<UnitTowBoatCost> filteredUnitTowBoatCosts = new List<UnitTowBoatCost>();
    private bool _loading;
    /// <summary>
    /// This is the row being edited, and it also holds the showSavedSuccess and showSavedFailure
    /// flags that pick the banner. It starts as an empty instance so the banner checks in
    /// BuildRenderTree have an object to read before any row is chosen.
    /// </summary>
    private UnitTowBoatCost rowToEdit = new UnitTowBoatCost();
    /// <summary>
    /// Only cost is copied here, because boat class cannot be edited in the editing template.
    /// </summary>
    private UnitTowBoatCost elementBeforeEdit;
    private string selectedYear { get; set; }
    private List<string> years = new List<string>();
    private string maxYear { get; set; }
    /// <summary>
    /// Set by BackupItem, ResetItemToOriginalValues, Save and SelectedYearChange.
    /// </summary>
    private bool isAddDisabled = true;
    private bool _canUsrEdit;
    /// <summary>
    /// There are three states. Null means no add happened. Guid.Empty makes InitializeVars show the
    /// failure banner. Any other value is the id of the row to highlight as saved.
    /// </summary>
    private Guid? newUnitTowBoatCostId;
    private ClaimsPrincipal user = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

        builder.OpenComponent<PageTitleHeader>(1);
        builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.DirectionsBoatFilled);
        builder.AddAttribute(3, "Title", "Unit Tow Boat Cost");
        builder.AddAttribute(4, "HasYearSelection", true);
        builder.AddAttribute(5, "SelectedYear", selectedYear);
        builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, (string year) => SelectedYearChange(year)));
        builder.AddAttribute(7, "Years", years);
        builder.AddAttribute(8, "HasRightIcon", true);
        builder.AddAttribute(9, "RightIconTooltipText", "View Unit Tow Boat Audit");
        builder.AddAttribute(10, "RightIconHrefValue", "/AuditUnitTowBoat");
        builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
        builder.CloseComponent();

        // Only one banner shows at a time. It names the boat class of rowToEdit, so changing
        // rowToEdit changes which row the message is about.
        if (rowToEdit.showSavedSuccess)
        {
            builder.OpenComponent<MudAlert>(12);
            builder.AddAttribute(13, "Severity", Severity.Success);
            builder.AddAttribute(14, "Dense", true);
            builder.AddAttribute(15, "ContentAlignment", HorizontalAlignment.Center);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddContent(17, rowToEdit.boatClassDesc);
                alert.AddMarkupContent(18, " Cost Saved Successfully\r\n    ");
            }));
            builder.CloseComponent();
        }
        else if (rowToEdit.showSavedFailure)
        {
            builder.OpenComponent<MudAlert>(19);
            builder.AddAttribute(20, "Severity", Severity.Error);
            builder.AddAttribute(21, "Dense", true);
            builder.AddAttribute(22, "ContentAlignment", HorizontalAlignment.Center);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddContent(24, rowToEdit.boatClassDesc);
                alert.AddMarkupContent(25, " Cost Save Failed\r\n    ");
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudTable<UnitTowBoatCost>>(26);
        builder.AddAttribute(27, "SortLabel", "Sort By");
        builder.AddAttribute(28, "Items", filteredUnitTowBoatCosts);
        builder.AddAttribute(29, "Hover", true);
        builder.AddAttribute(30, "Breakpoint", Breakpoint.Sm);
        builder.AddAttribute(31, "Elevation", 3);
        // Editing is possible only when _canUsrEdit is true, which needs an admin role and the
        // latest year to be selected.
        builder.AddAttribute(32, "ReadOnly", !_canUsrEdit);
        builder.AddAttribute(33, "Loading", _loading);
        builder.AddAttribute(34, "LoadingProgressColor", Color.Info);
        builder.AddAttribute(35, "CanCancelEdit", true);
        builder.AddAttribute(36, "CommitEditTooltip", "Commit Edit");
        builder.AddAttribute(37, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
        // rowToEdit was set by BackupItem when editing began, so the row being committed is the
        // one saved.
        builder.AddAttribute(38, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
        builder.AddAttribute(39, "RowEditPreview", new Action<object>(BackupItem));
        builder.AddAttribute(40, "EditTrigger", TableEditTrigger.EditButton);
        // Switching rows is blocked while one is being edited, so the single elementBeforeEdit
        // snapshot is enough.
        builder.AddAttribute(41, "IsEditRowSwitchingBlocked", true);
        builder.AddAttribute(42, "Dense", true);
        builder.AddAttribute(43, "SelectedItem", rowToEdit);
        builder.AddAttribute(44, "SelectedItemChanged", EventCallback.Factory.Create<UnitTowBoatCost>(this, (UnitTowBoatCost value) => rowToEdit = value));
        builder.AddAttribute(45, "HeaderContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudTh>(46);
            header.AddAttribute(47, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTableSortLabel<UnitTowBoatCost>>(48);
                cell.AddAttribute(49, "SortBy", new Func<UnitTowBoatCost, object>(x => x.boatClassDesc));
                cell.AddAttribute(50, "ChildContent", (RenderFragment)(label => label.AddContent(51, "Boat Class")));
                cell.CloseComponent();
            }));
            header.CloseComponent();
            header.AddMarkupContent(52, "\r\n        ");
            header.OpenComponent<MudTh>(53);
            header.AddAttribute(54, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTableSortLabel<UnitTowBoatCost>>(55);
                cell.AddAttribute(56, "SortBy", new Func<UnitTowBoatCost, object>(x => x.cost));
                cell.AddAttribute(57, "ChildContent", (RenderFragment)(label => label.AddContent(58, "Cost")));
                cell.CloseComponent();
            }));
            header.CloseComponent();
        }));
        builder.AddAttribute(59, "RowTemplate", (RenderFragment<UnitTowBoatCost>)(context => row =>
        {
            row.OpenComponent<MudTd>(60);
            row.AddAttribute(61, "DataLabel", "Boat Class");
            row.AddAttribute(62, "ChildContent", (RenderFragment)(cell => cell.AddContent(63, context?.boatClassDesc)));
            row.CloseComponent();
            row.AddMarkupContent(64, "\r\n            ");
            row.OpenComponent<MudTd>(65);
            row.AddAttribute(66, "DataLabel", "Cost");
            // C2 formats the cost as currency with two decimals using the current culture. A null
            // cost shows an empty cell.
            row.AddAttribute(67, "ChildContent", (RenderFragment)(cell => cell.AddContent(68, context?.cost?.ToString("C2"))));
            row.CloseComponent();
        }));
        builder.AddAttribute(69, "RowEditingTemplate", (RenderFragment<UnitTowBoatCost>)(context => row =>
        {
            row.OpenComponent<MudTd>(70);
            row.AddAttribute(71, "Style", "background:" + Colors.Blue.Lighten5 + ";");
            row.AddAttribute(72, "DataLabel", "Boat Class");
            row.AddAttribute(73, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTextField<string>>(74);
                // The boat class field is read-only and disabled, so cost is the only value a user
                // can change.
                cell.AddAttribute(75, "ReadOnly", true);
                cell.AddAttribute(76, "Disabled", true);
                cell.AddAttribute(77, "Value", context.boatClassDesc);
                cell.AddAttribute(78, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => context.boatClassDesc = value));
                cell.CloseComponent();
            }));
            row.CloseComponent();
            row.AddMarkupContent(79, "\r\n            ");
            row.OpenComponent<MudTd>(80);
            row.AddAttribute(81, "Style", "background:" + Colors.Blue.Lighten5 + ";");
            row.AddAttribute(82, "DataLabel", "Cost");
            row.AddAttribute(83, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTextField<decimal?>>(84);
                cell.AddAttribute(85, "Value", context.cost);
                // The new value is written straight into the list item. This is why cancelling
                // needs ResetItemToOriginalValues to restore it.
                cell.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (decimal? value) => context.cost = value));
                cell.CloseComponent();
            }));
            row.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(87, "\r\n\r\n");

        builder.OpenComponent<AuthorizeView>(88);
        builder.AddAttribute(89, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
        builder.AddAttribute(90, "ChildContent", (RenderFragment<AuthenticationState>)(context => authorized =>
        {
            authorized.OpenComponent<MudFab>(91);
            authorized.AddAttribute(92, "Disabled", isAddDisabled);
            authorized.AddAttribute(93, "Title", "Add New Cost");
            authorized.AddAttribute(94, "Style", "position:fixed; bottom:70px;right:20px");
            authorized.AddAttribute(95, "Color", Color.Secondary);
            authorized.AddAttribute(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDialog));
            authorized.AddAttribute(97, "StartIcon", Icons.Material.Filled.Add);
            authorized.AddAttribute(98, "Size", Size.Small);
            authorized.CloseComponent();
        }));
        builder.CloseComponent();

        // The export is left out while loading, so it only gets the filtered rows once the load is
        // done.
        if (!_loading)
        {
            builder.OpenComponent<CmpExportData<UnitTowBoatCost>>(99);
            builder.AddAttribute(100, "FileName", "Unit Tow Boat Cost");
            builder.AddAttribute(101, "Data", filteredUnitTowBoatCosts);
            builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await authenticationState;
        user = authState?.User;

        if (user != null)
        {
            if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
            {
                // At this point InitializeVars has not run yet, so selectedYear and maxYear are
                // both null. The comparison is therefore true for an admin.
                _canUsrEdit = this.selectedYear == maxYear;
            }
        }

        // InitializeVars is async void and is not awaited. It returns at its first await, so this
        // StateHasChanged renders the page with _loading true, and InitializeVars re-renders on
        // its own when the data arrives.
        InitializeVars();
        StateHasChanged();
    }

    private async void InitializeVars()
    {
        _loading = true;
        allUnitTowBoatCosts = await GetAllUnitTowBoatCosts();
        // Years are compared as strings. For example, rows for 2022, 2024, 2024 and 2023 give
        // ["2024","2023","2022"]. This matches numeric order as long as all years have the same
        // number of digits.
        years = allUnitTowBoatCosts?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString()).ToList();
        maxYear = allUnitTowBoatCosts?.Max(x => x.year.ToString());
        // Each reload resets the view to the latest year, even if the user had picked another one.
        selectedYear = maxYear;
        filteredUnitTowBoatCosts = allUnitTowBoatCosts?.Where(x => x.year.ToString() == maxYear).ToList();

        if (this.newUnitTowBoatCostId != Guid.Empty && this.newUnitTowBoatCostId != null)
        {
            // After an add, the new row is looked up by id among the latest year's rows and marked
            // as saved.
            rowToEdit = filteredUnitTowBoatCosts.Where(x => x.id == this.newUnitTowBoatCostId).FirstOrDefault();
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = true;
        }

        if (this.newUnitTowBoatCostId == Guid.Empty)
        {
            // Boat class is cleared so the failure banner shows no class name.
            rowToEdit.showSavedFailure = true;
            rowToEdit.showSavedSuccess = false;
            rowToEdit.boatClassDesc = null;
        }

        // The id is cleared so a later reload does not show the banner again.
        this.newUnitTowBoatCostId = null;

        _loading = false;
        StateHasChanged();
    }

    private void BackupItem(object element)
    {
        rowToEdit = (UnitTowBoatCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
        rowToEdit.showSavedFailure = false;
        rowToEdit.showSavedSuccess = false;

        elementBeforeEdit = new()
        {
            cost = ((UnitTowBoatCost)element).cost
        };

        // Adding is blocked while a row is being edited.
        isAddDisabled = true;

        StateHasChanged();
    }

    private void ResetItemToOriginalValues(object element)
    {
        ((UnitTowBoatCost)element).cost = elementBeforeEdit?.cost;

        // Editing only happens when the latest year is selected, so adding can be turned back on
        // here without checking the year.
        isAddDisabled = false;
    }

    private async Task Save(UnitTowBoatCost obj)
    {
        // A row with no id keeps whatever action it already had. Only existing rows are marked as
        // UPDATE.
        if (obj.id != Guid.Empty)
        {
            obj.action = "UPDATE";
        }

        obj.userEmail = State?.GetCurrentUser()?.email;

        var result = await api.UpsertUnitTowBoatCost(obj);

        // The banner flags are set on rowToEdit. That is the same object as obj when Save is
        // called from the commit button.
        rowToEdit.showSavedFailure = !result;
        rowToEdit.showSavedSuccess = result;
        isAddDisabled = false;
        StateHasChanged();
    }

    private async Task<List<UnitTowBoatCost>> GetAllUnitTowBoatCosts()
    {
        List<UnitTowBoatCost> result = new List<UnitTowBoatCost>();

        try
        {
            // If the call throws, the user sees a snackbar and the method returns an empty list,
            // so the page shows an empty table instead of failing.
            result = await api.GetAllUnitTowBoatCosts();
        }
        catch (Exception e)
        {
            Snackbar.Add($"Loading the unit tow boat costs failed: {e.Message}", Severity.Error);
        }

        return result;
    }

    private void SelectedYearChange(string year)
    {
        this.selectedYear = year;
        // Edit rights are cleared first, so only an admin looking at the latest year gets them
        // back.
        _canUsrEdit = false;

        this.filteredUnitTowBoatCosts = allUnitTowBoatCosts?.Where(x => x.year.ToString() == year).ToList();

        if (user != null)
        {
            if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
            {
                _canUsrEdit = this.selectedYear == maxYear;
            }
        }

        // For example, with maxYear "2024", choosing "2023" shows only the 2023 rows, makes the
        // table read-only and disables adding.
        this.isAddDisabled = (this.selectedYear != maxYear);
    }

    private async Task OpenDialog()
    {
        var parameters = new DialogParameters<CmpAddUnitTowBoatCost>();
        // The dialog gets the selected year, which is always the latest year, because adding is
        // disabled for any other year.
        parameters.Add(x => x.selectedYear, selectedYear);

        var options = new DialogOptions()
        {
            CloseOnEscapeKey = false,
            BackdropClick = false,
            NoHeader = false,
            FullWidth = true,
            MaxWidth = MaxWidth.Medium,
        };

        var dialog = await this.DialogService.ShowAsync<CmpAddUnitTowBoatCost>("Add new unit tow boat cost", parameters, options);

        var result = await dialog.Result;

        if (!result.Canceled)
        {
            // Guid.Parse throws if the dialog's returned data is not GUID text. Guid.Empty is
            // passed on as a value so InitializeVars can show the failure banner.
            this.newUnitTowBoatCostId = Guid.Parse(((Object)result.Data).ToString());
            InitializeVars();
        }
    }
#pragma warning restore CS0649
#pragma warning restore CS0169
}
