/*
 * Renders the Await Pickup Day page. It loads every await-pickup-day record and shows one year's
 * records in a MudBlazor table. Users can narrow that table by origin, destination or barge type,
 * edit the day count and add new records. OnInitializedAsync calls InitializeVars, which fills
 * allAwaitPickupDays, builds the year list, picks the highest year and copies that year's rows
 * into filteredAwaitPickupDays, the list that both the table and the export show. Each filter and
 * each year change rebuilds filteredAwaitPickupDays from allAwaitPickupDays, so a new filter
 * replaces the previous one. An edit runs BackupItem and then either ResetItemToOriginalValues or
 * Save, and the save flags on rowToEdit decide which alert appears above the table.
 */
using System.Linq.Expressions;
using System.Security.Claims;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Models.Operational;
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

namespace CostStandards.Client.Pages.Operational;

/// <summary>
/// Any of these three roles may open the page. Editing and adding are further limited to the two
/// admin roles, by OnInitializedAsync, SelectedYearChange and the AuthorizeView around the add
/// button.
/// </summary>
[Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
[Route("/AwaitPickupDay")]
public class CmpAwaitPickUpDay : ComponentBase
{
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private UserState State { get; set; }
    [Inject] private ApiManagerService api { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    /// <summary>
    /// Awaited once in OnInitializedAsync to get the user, whose roles are checked again on every
    /// year change.
    /// </summary>
    [CascadingParameter]
    private Task<AuthenticationState> authenticationState { get; set; }

    private bool _loading;
    /// <summary>
    /// Every record of every year as loaded. It is never filtered in place, so each filter starts
    /// again from this list.
    /// </summary>
    private List<AwaitPickupDay> allAwaitPickupDays = new();
    /// <summary>
    /// The rows of selectedYear, narrowed by the last filter applied; the table and the export both
    /// show this list.
    /// </summary>
    private List<AwaitPickupDay> filteredAwaitPickupDays = new();
    /// <summary>
    /// The row being edited, which also carries the save flags that pick the success or failure
    /// alert. It starts as an empty record so those flags can be read before any row is chosen.
    /// </summary>
    private AwaitPickupDay rowToEdit = new();
    /// <summary>
    /// Holds only nbrOfdays, the one field the edit row lets a user change, so that a cancelled
    /// edit can put it back.
    /// </summary>
    private AwaitPickupDay elementBeforeEdit;
    /// <summary>
    /// Distinct years as text, highest first, for the year selector in the header.
    /// </summary>
    private List<string> years = new();
    /// <summary>
    /// Starts true. Only SelectedYearChange, Save and ResetItemToOriginalValues set it to false,
    /// and BackupItem sets it to true again while a row is being edited.
    /// </summary>
    private bool isAddDisabled = true;
    /// <summary>
    /// The whole record picked in the origin autocomplete; the filter uses only its
    /// originLocationId. The destination field below works the same way with destinationLocationId.
    /// </summary>
    private AwaitPickupDay selectedOriginLocation ;
    private AwaitPickupDay selectedDestinationLocation ;
    private List<Location> locations = new();
    private List<BargeType> bargeTypes = new();
    /// <summary>
    /// The barge type text chosen in the select, or the AllBarges sentinel. ClearSelection empties
    /// it.
    /// </summary>
    private string selectedBarge { get; set; }
    /// <summary>
    /// True only for the two admin roles while the latest year is selected; when it is false the
    /// table is read-only.
    /// </summary>
    private bool _canUsrEdit;
    private string? selectedYear { get; set; }
    /// <summary>
    /// The highest year in the data, as text. InitializeVars sets it, and edit and add rights are
    /// decided against it.
    /// </summary>
    private string? maxYear { get; set; }
    private ClaimsPrincipal? user;
    /// <summary>
    /// The result of the add dialog. Null means no dialog has just closed, Guid.Empty makes
    /// InitializeVars show the failure alert, and any other value marks that new row as saved. It
    /// is reset to null at the end of InitializeVars.
    /// </summary>
    private Guid? newAwaitPickUpDayId;

    private const string PageIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.5 14.2l2.9 1.7-.8 1.3L13 15v-5h1.5v4.2zM22 14c0 4.41-3.59 8-8 8-2.02 0-3.86-.76-5.27-2H4c-1.15 0-2-.85-2-2V9c0-1.12.89-1.96 2-2v-.5C4 4.010 6.01 2 8.5 2c2.34 0 4.24 1.79 4.46 4.08.34-.05.69-.08 1.04-.08 4.41 0 8 3.59 8 8zM6 7h5v-.74C10.88 4.99 9.8 4 8.5 4 7.12 4 6 5.12 6 6.5V7zm14 7c0-3.31-2.69-6-6-6s-6 2.69-6 6 2.69 6 6 6 6-2.69 6-6z\"/>";
    private const string AuditIcon = Icons.Material.Outlined.LibraryAddCheck;
    private const string SearchIcon = Icons.Material.Filled.Search;
    private const string FilterIcon = Icons.Material.Filled.FilterAlt;
    private const string AddIcon = Icons.Material.Filled.Add;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Raw style block that recolours the header row of every MudTable on the page.
        builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

        builder.OpenComponent<PageTitleHeader>(1);
        builder.AddAttribute(2, "LeftIcon", PageIcon);
        builder.AddAttribute(3, "Title", "Await Pickup Day");
        builder.AddAttribute(4, "HasYearSelection", true);
        builder.AddAttribute(5, "SelectedYear", selectedYear);
        // The year picked in the header goes to SelectedYearChange, which refilters the table and
        // recomputes edit and add rights.
        builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, year => SelectedYearChange(year)));
        builder.AddAttribute(7, "Years", years);
        builder.AddAttribute(8, "HasRightIcon", true);
        builder.AddAttribute(9, "RightIconTooltipText", "View Await Pickup Day Audit");
        builder.AddAttribute(10, "RightIconHrefValue", "/AuditAwaitPickupDay");
        builder.AddAttribute(11, "RightIcon", AuditIcon);
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(12);
        builder.AddAttribute(13, "Class", "pa-4 mb-4");
        builder.AddAttribute(14, "Elevation", 3);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudGrid>(16);
            paper.AddAttribute(17, "Spacing", 2);
            paper.AddAttribute(18, "ChildContent", (RenderFragment)(grid =>
            {
                // Origin and destination each get an autocomplete, a Filter button and an OR
                // label. The display lambda maps a null record to null and a record without a name
                // to an empty string.
                AddFilterItem(grid, stack => AddLocationSearch(stack, "Origin", SearchOriginLocation,
                    e => e == null ? null : e.originLocation ?? "",
                    selectedOriginLocation, value => selectedOriginLocation = value, FilterGridByOriginLocation));

                AddFilterItem(grid, stack => AddLocationSearch(stack, "Destination", SearchDestinationLocation,
                    e => e == null ? null : e.destinationLocation ?? "",
                    selectedDestinationLocation, value => selectedDestinationLocation = value, FilterGridByDestinationLocation));

                AddFilterItem(grid, stack =>
                {
                    stack.OpenComponent<MudSelect<string>>(0);
                    stack.AddAttribute(1, "Label", "Select Barge");
                    stack.AddAttribute(2, "Dense", true);
                    stack.AddAttribute(3, "Margin", Margin.Dense);
                    stack.AddAttribute(4, "AnchorOrigin", Origin.BottomCenter);
                    stack.AddAttribute(5, "Variant", Variant.Outlined);
                    stack.AddAttribute(6, "Value", selectedBarge);
                    stack.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedBarge = value));
                    stack.AddAttribute(8, "ChildContent", (RenderFragment)(select =>
                    {
                        AddSelectItem(select, "AllBarges", "All");
                        // The options come from all years, one per barge type, sorted by name.
                        // AllBarges is the sentinel that FilterGridByBarge treats as no barge
                        // filter.
                        foreach (var barge in allAwaitPickupDays.DistinctBy(x => x.bargeType).OrderBy(x => x.bargeType).ToList())
                        {
                            AddSelectItem(select, barge.bargeType, barge.bargeType);
                        }
                    }));
                    stack.CloseComponent();
                    AddFilterButton(stack, FilterGridByBarge);
                });
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();

        // Success wins over failure. Only the flags of the current rowToEdit are read; the filters
        // clear them, and InitializeVars sets them on the new row after an add.
        if (rowToEdit.showSavedSuccess)
        {
            AddSaveAlert(builder, Severity.Success, " Await Pick Up Days Saved Successfully");
        }
        else if (rowToEdit.showSavedFailure)
        {
            AddSaveAlert(builder, Severity.Error, " Await Pick Up Days Save Failed");
        }

        builder.OpenComponent<MudTable<AwaitPickupDay>>(30);
        builder.AddAttribute(31, "SortLabel", "Sort By");
        builder.AddAttribute(32, "Items", filteredAwaitPickupDays);
        builder.AddAttribute(33, "Hover", true);
        builder.AddAttribute(34, "Breakpoint", Breakpoint.Sm);
        builder.AddAttribute(35, "Elevation", 3);
        // Rows can be put into edit only when _canUsrEdit is true, that is, when an admin is
        // viewing the latest year.
        builder.AddAttribute(36, "ReadOnly", !_canUsrEdit);
        builder.AddAttribute(37, "Loading", _loading);
        builder.AddAttribute(38, "LoadingProgressColor", Color.Info);
        builder.AddAttribute(39, "CanCancelEdit", true);
        builder.AddAttribute(40, "CommitEditTooltip", "Commit Edit");
        // MudTable calls RowEditPreview when editing starts, then either RowEditCancel or the
        // commit handler. BackupItem runs first so that elementBeforeEdit holds the value to
        // restore.
        builder.AddAttribute(41, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
        // Commit saves rowToEdit, which BackupItem has already pointed at the row being edited.
        builder.AddAttribute(42, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
        builder.AddAttribute(43, "RowEditPreview", new Action<object>(BackupItem));
        builder.AddAttribute(44, "EditTrigger", TableEditTrigger.EditButton);
        builder.AddAttribute(45, "Dense", true);
        builder.AddAttribute(46, "Striped", true);
        builder.AddAttribute(47, "RowsPerPage", 100);
        builder.AddAttribute(48, "SelectedItem", rowToEdit);
        // Keeps rowToEdit on the clicked row, so the alert and the save both refer to that row.
        builder.AddAttribute(49, "SelectedItemChanged", EventCallback.Factory.Create<AwaitPickupDay>(this, value => rowToEdit = value));
        builder.AddAttribute(50, "HeaderContent", (RenderFragment)(header =>
        {
            AddSortHeader(header, x => x.originLocation, "Origin Location");
            AddSortHeader(header, x => x.destinationLocation, "Destination Location");
            AddSortHeader(header, x => x.bargeType, "Barge Type");
            AddSortHeader(header, x => x.nbrOfdays, "Days");
        }));
        builder.AddAttribute(51, "RowTemplate", (RenderFragment<AwaitPickupDay>)BuildRow);
        builder.AddAttribute(52, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudTablePager>(0);
            pager.CloseComponent();
        }));
        builder.AddAttribute(53, "RowEditingTemplate", (RenderFragment<AwaitPickupDay>)BuildEditRow);
        builder.CloseComponent();

        // The add button is rendered only for the two admin roles and is disabled whenever
        // isAddDisabled is true.
        builder.OpenComponent<AuthorizeView>(60);
        builder.AddAttribute(61, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
        builder.AddAttribute(62, "ChildContent", (RenderFragment<AuthenticationState>)(authState => view =>
        {
            view.OpenComponent<MudFab>(0);
            view.AddAttribute(1, "Disabled", isAddDisabled);
            view.AddAttribute(2, "Title", "Add New Cost");
            view.AddAttribute(3, "Style", "position:fixed; bottom:70px;right:20px");
            view.AddAttribute(4, "Color", Color.Secondary);
            view.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDialog));
            view.AddAttribute(6, "StartIcon", AddIcon);
            view.AddAttribute(7, "Size", Size.Small);
            view.CloseComponent();
        }));
        builder.CloseComponent();

        // The export is left out while loading; otherwise it gets the filtered rows, so it matches
        // what the filters show.
        if (!_loading)
        {
            builder.OpenComponent<CmpExportData<AwaitPickupDay>>(70);
            builder.AddAttribute(71, "FileName", "Await Pick Up Day");
            builder.AddAttribute(72, "Data", filteredAwaitPickupDays);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Wraps one filter group in a grid item that spans the full width on extra-small screens, 8 of
    /// 12 columns on small and medium, and 4 of 12 on large and wider, with its contents laid out
    /// as a centred row.
    /// </summary>
    private static void AddFilterItem(RenderTreeBuilder builder, RenderFragment content)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 12);
        builder.AddAttribute(2, "sm", 8);
        builder.AddAttribute(3, "md", 8);
        builder.AddAttribute(4, "lg", 4);
        builder.AddAttribute(5, "xl", 4);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudStack>(7);
            item.AddAttribute(8, "Justify", Justify.Center);
            item.AddAttribute(9, "Row", true);
            item.AddAttribute(10, "Spacing", 3);
            item.AddAttribute(11, "AlignItems", AlignItems.Center);
            item.AddAttribute(12, "ChildContent", content);
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits an autocomplete that offers at most 20 matches from search, then a Filter button that
    /// runs filter, then an OR label. A chosen value goes back through setValue into the caller's
    /// field, and nothing is filtered until the button is pressed.
    /// </summary>
    private void AddLocationSearch(RenderTreeBuilder builder, string name,
        Func<string, CancellationToken, Task<IEnumerable<AwaitPickupDay>>> search, Func<AwaitPickupDay, string> toText,
        AwaitPickupDay value, Action<AwaitPickupDay> setValue, Action filter)
    {
        builder.OpenComponent<MudAutocomplete<AwaitPickupDay>>(0);
        builder.AddAttribute(1, "Variant", Variant.Outlined);
        builder.AddAttribute(2, "AdornmentIcon", SearchIcon);
        builder.AddAttribute(3, "AdornmentColor", Color.Secondary);
        builder.AddAttribute(4, "Margin", Margin.Dense);
        builder.AddAttribute(5, "MaxItems", 20);
        builder.AddAttribute(6, "Placeholder", name);
        builder.AddAttribute(7, "SelectValueOnTab", true);
        builder.AddAttribute(8, "Label", "Search " + name);
        builder.AddAttribute(9, "SearchFunc", search);
        builder.AddAttribute(10, "ToStringFunc", toText);
        builder.AddAttribute(11, "Value", value);
        builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<AwaitPickupDay>(this, setValue));
        builder.CloseComponent();

        AddFilterButton(builder, filter);

        builder.OpenComponent<MudText>(20);
        builder.AddAttribute(21, "Typo", Typo.body1);
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, " OR ")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers 13 to 19 follow the autocomplete's 0 to 12 and come before the OR label's
    /// 20 to 23, so they stay increasing within the same frame.
    /// </summary>
    private void AddFilterButton(RenderTreeBuilder builder, Action filter)
    {
        builder.OpenComponent<MudButton>(13);
        builder.AddAttribute(14, "Variant", Variant.Outlined);
        builder.AddAttribute(15, "Size", Size.Small);
        builder.AddAttribute(16, "Color", Color.Primary);
        builder.AddAttribute(17, "EndIcon", FilterIcon);
        builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, filter));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Filter")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds one option whose stored value and shown text may differ, as with AllBarges shown as
    /// All.
    /// </summary>
    private static void AddSelectItem(RenderTreeBuilder builder, string value, string text)
    {
        builder.OpenComponent<MudSelectItem<string>>(0);
        builder.AddAttribute(1, "Value", value);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item => item.AddContent(3, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws an alert whose text is the edited row's origin location followed by message. Its
    /// sequence numbers 20 to 26 fall between the filter paper and the table in the page frame.
    /// </summary>
    private void AddSaveAlert(RenderTreeBuilder builder, Severity severity, string message)
    {
        builder.OpenComponent<MudAlert>(20);
        builder.AddAttribute(21, "Severity", severity);
        builder.AddAttribute(22, "Dense", true);
        builder.AddAttribute(23, "ContentAlignment", HorizontalAlignment.Center);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(alert =>
        {
            alert.AddContent(25, rowToEdit.originLocation);
            alert.AddContent(26, message);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a sortable column header; MudTable sorts its items by the value that sortBy returns.
    /// </summary>
    private static void AddSortHeader(RenderTreeBuilder builder, Func<AwaitPickupDay, object> sortBy, string title)
    {
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(th =>
        {
            th.OpenComponent<MudTableSortLabel<AwaitPickupDay>>(2);
            th.AddAttribute(3, "SortBy", sortBy);
            th.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddContent(5, title)));
            th.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Read-only row with one labelled cell per column; each cell gets null when context is null.
    /// </summary>
    private static RenderFragment BuildRow(AwaitPickupDay context) => row =>
    {
        AddCell(row, "Origin", context?.originLocation);
        AddCell(row, "Destination", context?.destinationLocation);
        AddCell(row, "Barge", context?.bargeType);
        AddCell(row, "Days", context?.nbrOfdays);
    };

    /// <summary>
    /// DataLabel names the column when the table stacks its cells below the Sm breakpoint.
    /// </summary>
    private static void AddCell(RenderTreeBuilder builder, string dataLabel, object value)
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "DataLabel", dataLabel);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(3, value)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Edit row in which origin, destination and barge stay disabled and only Days can change. The
    /// new value is written straight into the record, so the edit changes the same object held in
    /// allAwaitPickupDays, and only ResetItemToOriginalValues undoes it.
    /// </summary>
    private RenderFragment BuildEditRow(AwaitPickupDay context) => row =>
    {
        AddEditCell(row, "Origin Location", cell => AddReadOnlyTextField(cell, context.originLocation, value => context.originLocation = value));
        AddEditCell(row, "Destination Location", cell => AddReadOnlyTextField(cell, context.destinationLocation, value => context.destinationLocation = value));
        AddEditCell(row, "Barge Type", cell => AddReadOnlyTextField(cell, context.bargeType, value => context.bargeType = value));
        AddEditCell(row, "Days", cell =>
        {
            cell.OpenComponent<MudTextField<decimal?>>(9);
            cell.AddAttribute(10, "Value", context.nbrOfdays);
            cell.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => context.nbrOfdays = value));
            cell.CloseComponent();
        });
    };

    /// <summary>
    /// Edit cells get a light blue background so the row being edited stands out.
    /// </summary>
    private static void AddEditCell(RenderTreeBuilder builder, string dataLabel, RenderFragment content)
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "Style", $"background:{Colors.Blue.Lighten5};");
        builder.AddAttribute(2, "DataLabel", dataLabel);
        builder.AddAttribute(3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// The field is read-only and disabled, so setValue is wired up but the user cannot trigger it.
    /// </summary>
    private void AddReadOnlyTextField(RenderTreeBuilder builder, string value, Action<string> setValue)
    {
        builder.OpenComponent<MudTextField<string>>(4);
        builder.AddAttribute(5, "ReadOnly", true);
        builder.AddAttribute(6, "Disabled", true);
        builder.AddAttribute(7, "Value", value);
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    { 
        var state = await authenticationState;
        user = state?.User;
            
        if (user != null)
        {
            // At this point selectedYear and maxYear are both still null, so admins start with
            // editing on. InitializeVars then sets selectedYear to maxYear, which keeps the
            // comparison true.
            if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
            {
                _canUsrEdit = selectedYear == maxYear;
            }
        }

        await InitializeVars();
        StateHasChanged();
    }

    /// <summary>
    /// Reloads all data and resets the view to the latest year. It runs on first load and again
    /// from OpenDialog after an add, where newAwaitPickUpDayId decides which alert to show.
    /// </summary>
    private async Task InitializeVars()
    {
        // Shows the table's progress bar and hides the export until all three loads finish.
        _loading = true;
        allAwaitPickupDays = await GetAllAwaitPickupDays();
        locations = await api.GetLocations();
        bargeTypes = await api.GetBargeTypes();
        // Years are compared as text; with four-digit years this matches numeric order, so 2023,
        // 2025, 2024 lists as 2025, 2024, 2023.
        years = (allAwaitPickupDays?.DistinctBy(x => x.year.ToString())
            .OrderByDescending(x => x.year.ToString())
            .Select(x => x.year.ToString()))?.ToList();

        // The maximum is taken on the same text basis. For an empty list it is null, which leaves
        // selectedYear null and the table empty.
        maxYear = allAwaitPickupDays?.Max(x => x.year.ToString());

        selectedYear = maxYear;

        filteredAwaitPickupDays = allAwaitPickupDays?.Where(x => x.year.ToString() == maxYear).ToList();
        // After a successful add, the new row is selected and flagged so that the success alert
        // names it.
        if (newAwaitPickUpDayId != Guid.Empty && newAwaitPickUpDayId != null)
        {
            rowToEdit = filteredAwaitPickupDays.Where(x => x.id == newAwaitPickUpDayId).FirstOrDefault();
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = true;
        }

        // Guid.Empty from the dialog shows the failure alert. Clearing originLocation removes the
        // name the alert would put before its message.
        if (newAwaitPickUpDayId == Guid.Empty)
        {
            rowToEdit.showSavedFailure = true;
            rowToEdit.showSavedSuccess = false;
            rowToEdit.originLocation = null;
        }
        
        // Reset so that later reloads do not repeat the alert.
        newAwaitPickUpDayId = null;
        _loading = false;
        // "Year" matches none of the filter names, so all three filter inputs are emptied.
        ClearSelection("Year");
        StateHasChanged();
    }

    /// <summary>
    /// Autocomplete source with one record per distinct origin name within selectedYear, keeping
    /// the first such record. An empty query returns all of them; otherwise only names containing
    /// the query, ignoring case, so "ort" matches "Port A".
    /// </summary>
    private async Task<IEnumerable<AwaitPickupDay>> SearchOriginLocation(string value, CancellationToken token)
    {
        if (string.IsNullOrEmpty(value))
        {
            var yearDays = allAwaitPickupDays.Where(x => x.year.ToString() == selectedYear);
            return yearDays.DistinctBy(x => x.originLocation).AsEnumerable();
        }

        var selectedYearDays = allAwaitPickupDays.Where(x => x.year.ToString() == selectedYear);
        return selectedYearDays.DistinctBy(x => x.originLocation)
            .Where(x => x.originLocation.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Same as SearchOriginLocation, but keyed on destination names.
    /// </summary>
    private async Task<IEnumerable<AwaitPickupDay>> SearchDestinationLocation(string value, CancellationToken token)
    {
        if (string.IsNullOrEmpty(value))
        {
            var yearDays = allAwaitPickupDays.Where(x => x.year.ToString() == selectedYear);
            return yearDays.DistinctBy(x => x.destinationLocation).AsEnumerable();
        }

        var selectedYearDays = allAwaitPickupDays.Where(x => x.year.ToString() == selectedYear);
        return selectedYearDays.DistinctBy(x => x.destinationLocation)
            .Where(x => x.destinationLocation.Contains(value, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Does nothing until an origin is chosen. It then rebuilds the table from all rows of
    /// selectedYear that have the chosen originLocationId, dropping any destination or barge
    /// filter; the ids are compared as text.
    /// </summary>
    private void FilterGridByOriginLocation()
    {
        if (selectedOriginLocation != null)
        {
            // Applying a filter hides any save alert.
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            filteredAwaitPickupDays = allAwaitPickupDays?
                .Where(x => x.year.ToString() == selectedYear)
                .Where(x => x.originLocationId.ToString() == selectedOriginLocation.originLocationId.ToString())
                .ToList();
            // Empties the other two filter inputs but keeps the origin choice shown.
            ClearSelection("Origin");
        }
    }

    /// <summary>
    /// Mirror of FilterGridByOriginLocation, using destinationLocationId.
    /// </summary>
    private void FilterGridByDestinationLocation()
    {
        if (selectedDestinationLocation != null)
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            filteredAwaitPickupDays = allAwaitPickupDays?
                .Where(x => x.year.ToString() == selectedYear)
                .Where(x => x.destinationLocationId.ToString() == selectedDestinationLocation.destinationLocationId.ToString())
                .ToList();
            ClearSelection("Destination");
        }
    }

    /// <summary>
    /// Ignores an empty choice. AllBarges restores all rows of selectedYear, and any other value
    /// keeps only rows whose bargeType equals it exactly.
    /// </summary>
    private void FilterGridByBarge()
    {
        if (!string.IsNullOrEmpty(selectedBarge))
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;

            if (selectedBarge != "AllBarges")
            {
                filteredAwaitPickupDays = allAwaitPickupDays?
                    .Where(x => x.year.ToString() == selectedYear)
                    .Where(x => x.bargeType.ToString() == selectedBarge).ToList();
            }
            else
            {
                filteredAwaitPickupDays = allAwaitPickupDays?
                    .Where(x => x.year.ToString() == selectedYear).ToList();
            }

            ClearSelection("Barge");
        }
    }

    /// <summary>
    /// Runs when a row enters edit: it selects the row, hides earlier alerts, copies nbrOfdays for
    /// a later cancel and disables Add until the edit ends.
    /// </summary>
    private void BackupItem(object element)
    {
        rowToEdit = (AwaitPickupDay)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
        rowToEdit.showSavedFailure = false;
        rowToEdit.showSavedSuccess = false;

        elementBeforeEdit = new()
        {
            nbrOfdays = ((AwaitPickupDay)element).nbrOfdays
        };

        isAddDisabled = true;
        StateHasChanged();
    }

    /// <summary>
    /// Cancel writes the saved nbrOfdays back into the record, or null if no backup exists.
    /// </summary>
    private void ResetItemToOriginalValues(object element)
    {
        ((AwaitPickupDay)element).nbrOfdays = elementBeforeEdit?.nbrOfdays;

        isAddDisabled = false;
        StateHasChanged();
    }

    /// <summary>
    /// A record with a non-empty id is marked UPDATE; otherwise its action is left as it came. The
    /// user's email is attached, and the boolean result of the upsert sets the flags on rowToEdit,
    /// not on obj, to choose the alert.
    /// </summary>
    private async Task Save(AwaitPickupDay obj)
    {
        if (obj.id != Guid.Empty)
            obj.action = "UPDATE";
        obj.userEmail = State?.GetCurrentUser()?.email;
        var response = await api.UpsertAwaitPickupDays(obj);
        rowToEdit.showSavedFailure = !response;
        rowToEdit.showSavedSuccess = response;
        isAddDisabled = false;
        StateHasChanged();
    }

    /// <summary>
    /// Any exception is reported in a snackbar and an empty list is returned, so InitializeVars
    /// continues with no records.
    /// </summary>
    private async Task<List<AwaitPickupDay>> GetAllAwaitPickupDays()
    {
        var awaitPickupDays = new List<AwaitPickupDay>();
        try
        {
            awaitPickupDays = await api.GetAllAwaitPickupDays();
        }
        catch (Exception e)
        {
            Snackbar.Add($"Loading the await pickup days failed: {e.Message}", Severity.Error);
        }

        return awaitPickupDays;
    }

    /// <summary>
    /// Shows all rows of the picked year and drops every filter. Edit rights are cleared first and
    /// given back only to admins viewing maxYear, and Add is enabled only for maxYear.
    /// </summary>
    private void SelectedYearChange(string year)
    {
        selectedYear = year;
        filteredAwaitPickupDays = allAwaitPickupDays?.Where(x => x.year.ToString() == year).ToList();
        _canUsrEdit = false;
        if (user != null)
        {
            if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
            {
                _canUsrEdit = selectedYear == maxYear;
            }
        }
        
        ClearSelection("Year");
        isAddDisabled = selectedYear != maxYear;
    }

    /// <summary>
    /// Empties every filter input except the one named; "Year", or any other text, clears all
    /// three.
    /// </summary>
    private void ClearSelection(string selectedValue)
    {
        if (selectedValue != "Origin" && selectedOriginLocation != null)
        {
            selectedOriginLocation = null;
        }

        if (selectedValue != "Destination" && selectedDestinationLocation != null)
        {
            selectedDestinationLocation = null;
        }

        if (selectedValue != "Barge")
        {
            selectedBarge = string.Empty;
        }
    }

    /// <summary>
    /// Opens the add dialog with the locations, the barge types, the latest year's rows and the
    /// selected year.
    /// </summary>
    private async Task OpenDialog()
    {
        List<AwaitPickupDay> maxYearAwaitPickupDays = new();
        maxYearAwaitPickupDays = allAwaitPickupDays?.Where(x => x.year.ToString() == maxYear).ToList();
        var parameters = new DialogParameters<CmpAddAwaitPickUpDay>
        {
            { x => x.locationList, locations },
            { x => x.bargeTypeList, bargeTypes },
            { x => x.awaitPickupDays, maxYearAwaitPickupDays },
            { x => x.selectedYear, selectedYear }
        };

        // Escape and backdrop clicks cannot close the dialog, so it ends only through its own
        // actions.
        var options = new DialogOptions
        {
            CloseOnEscapeKey = false, BackdropClick = false, NoHeader = false, FullWidth = true,
            MaxWidth = MaxWidth.Medium
        };

        var result = await DialogService.ShowAsync<CmpAddAwaitPickUpDay>("Add new await pick up day", parameters,
            options);
        var state = await result.Result;
        // The dialog's result data must be text that Guid.Parse accepts, or Guid.Parse throws. The
        // parsed value becomes newAwaitPickUpDayId, and the reload then shows success, or failure
        // for Guid.Empty.
        if (!state.Canceled)
        {
            newAwaitPickUpDayId = Guid.Parse(state.Data.ToString());
            await InitializeVars();
        }
    }
}
