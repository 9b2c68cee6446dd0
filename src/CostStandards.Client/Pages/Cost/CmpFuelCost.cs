/*
 * Shows a fuel cost table for one year at a time, lets editor roles change the newest year's rows
 * inline, and offers an export of the rows shown. On init it loads every record, builds the year
 * list and selects the newest year; picking a year in the header re-filters the same in-memory
 * list without another call. Editing goes through the table's callbacks: preview takes a snapshot,
 * cancel restores it, and commit sends the row to the API. The save outcome is stored as flags on
 * the selected row, and the page alert reads those flags.
 */
using CostStandards.Client.Models.Cost;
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

namespace CostStandards.Client.Pages.Cost
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/Fuel")]
    public class CmpFuelCost : ComponentBase
    {
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }

        [Inject] private UserState State { get; set; }

        [Inject] private ApiManagerService api { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        private List<FuelCost> allFuelCosts = new();
        /// <summary>
        /// Snapshot of the three values of the row being edited, set when editing starts; cancel
        /// copies it back.
        /// </summary>
        private FuelCost? elementBeforeEdit;

        private List<FuelCost> filteredFuelCosts = new List<FuelCost>();
        /// <summary>
        /// The row the table reports as selected or being edited; commit saves this object, and the
        /// success or failure alert is read from its flags.
        /// </summary>
        private FuelCost rowToEdit = new FuelCost();
        private FuelCost rowToEditAudit = new FuelCost();
        private bool _loading;
        /// <summary>
        /// Drives the table's ReadOnly; true only for editor roles while the newest year is shown.
        /// </summary>
        private bool _canUsrEdit;
        private string? selectedYear { get; set; }
        private string? maxYear { get; set; }
        private List<string?> years = new();
        private ClaimsPrincipal? user;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Regions in the helpers below give each nested fragment its own sequence numbers, so
            // the helpers can restart at 0 without clashing with these.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.LocalGasStation);
            builder.AddAttribute(3, "Title", "Fuel Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, year => SelectedYearChange(year)));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Fuel Audit");
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditFuel");
            builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
            builder.CloseComponent();

            // Only one alert shows; success wins if both flags were ever set, though Save always
            // sets them to opposite values.
            if (rowToEdit.showSavedSuccess)
            {
                AddAlert(builder, 12, Severity.Success, "Fuel Cost Saved Successfully");
            }
            else if (rowToEdit.showSavedFailure)
            {
                AddAlert(builder, 13, Severity.Error, "Fuel Cost Save Failed");
            }

            builder.OpenComponent<MudTable<FuelCost>>(14);
            builder.AddAttribute(15, "SortLabel", "Sort By");
            builder.AddAttribute(16, "Items", filteredFuelCosts);
            builder.AddAttribute(17, "Hover", true);
            builder.AddAttribute(18, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(19, "Elevation", 3);
            builder.AddAttribute(20, "ReadOnly", !_canUsrEdit);
            builder.AddAttribute(21, "Loading", _loading);
            builder.AddAttribute(22, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(23, "CanCancelEdit", true);
            builder.AddAttribute(24, "CommitEditTooltip", "Commit Edit");
            builder.AddAttribute(25, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
            // The lambda reads rowToEdit when clicked, not when rendered, so it saves whichever
            // row is selected then.
            builder.AddAttribute(26, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
            builder.AddAttribute(27, "RowEditPreview", new Action<object>(BackupItem));
            builder.AddAttribute(28, "EditTrigger", TableEditTrigger.EditButton);
            builder.AddAttribute(29, "Dense", true);
            builder.AddAttribute(30, "Striped", true);
            builder.AddAttribute(31, "SelectedItem", rowToEdit);
            // Selecting another row also switches the alert to that row's flags.
            builder.AddAttribute(32, "SelectedItemChanged", EventCallback.Factory.Create<FuelCost>(this, value => rowToEdit = value));
            builder.AddAttribute(33, "HeaderContent", (RenderFragment)(header =>
            {
                AddSortHeader(header, 0, "Cost", x => x.fuelCost);
                AddSortHeader(header, 1, "Tax 1", x => x.fuelTax1);
                AddSortHeader(header, 2, "Tax 2", x => x.fuelTax2);
            }));
            builder.AddAttribute(34, "RowTemplate", (RenderFragment<FuelCost>)(context => row =>
            {
                AddReadOnlyCell(row, 0, "Cost", context?.fuelCost);
                AddReadOnlyCell(row, 1, "Tax 1", context?.fuelTax1);
                AddReadOnlyCell(row, 2, "Tax 2", context?.fuelTax2);
            }));
            builder.AddAttribute(35, "RowEditingTemplate", (RenderFragment<FuelCost>)(context => row =>
            {
                AddEditCell(row, 0, "Cost", context.fuelCost, value => context.fuelCost = value);
                AddEditCell(row, 1, "Tax 1", context.fuelTax1, value => context.fuelTax1 = value);
                AddEditCell(row, 2, "Tax 2", context.fuelTax2, value => context.fuelTax2 = value);
            }));
            builder.CloseComponent();

            // The export gets the same filtered list as the table, so it holds only the selected
            // year.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<FuelCost>>(36);
                builder.AddAttribute(37, "FileName", "Fuel Cost");
                builder.AddAttribute(38, "Data", filteredFuelCosts);
                builder.CloseComponent();
            }
        }

        private static void AddAlert(RenderTreeBuilder builder, int sequence, Severity severity, string message)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudAlert>(0);
            builder.AddAttribute(1, "Severity", severity);
            builder.AddAttribute(2, "Dense", true);
            builder.AddAttribute(3, "ContentAlignment", HorizontalAlignment.Center);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, message)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Sorting uses the given selector on each FuelCost; the label is only the visible header
        /// text.
        /// </summary>
        private static void AddSortHeader(RenderTreeBuilder builder, int sequence, string label, Func<FuelCost, object> sortBy)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTh>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(th =>
            {
                th.OpenComponent<MudTableSortLabel<FuelCost>>(0);
                th.AddAttribute(1, "SortBy", sortBy);
                th.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, label)));
                th.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// "C4" is currency with four decimals, so 3.5 shows as $3.5000 under en-US; a null value
        /// leaves the cell empty.
        /// </summary>
        private static void AddReadOnlyCell(RenderTreeBuilder builder, int sequence, string label, decimal? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", label);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, value?.ToString("C4"))));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The text field's ValueChanged writes straight into the row through setValue, so edits
        /// change the live object before commit; cancel relies on the snapshot to undo this.
        /// </summary>
        private void AddEditCell(RenderTreeBuilder builder, int sequence, string label, decimal? value, Action<decimal?> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "Style", "background:" + Colors.Blue.Lighten5 + ";");
            builder.AddAttribute(2, "DataLabel", label);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTextField<decimal?>>(0);
                cell.AddAttribute(1, "Value", value);
                // Using this component as receiver re-renders the page after each value change.
                cell.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, setValue));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // The first render during the awaits below shows the table's loading bar.
            _loading = true;
            var authState = await authenticationState;
            user = authState?.User;
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    // Here selectedYear and maxYear are both still null, so editor roles start
                    // with editing on; selectedYear is set to maxYear below, which keeps that
                    // true.
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            allFuelCosts = await GetAllFuelCosts();
            // Years are compared and ordered as strings; for four-digit years this matches numeric
            // order, e.g. "2024" before "2023".
            years = allFuelCosts?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString())
                .ToList();
            // On an empty list Max returns null, so maxYear, selectedYear and the year list end up
            // empty and the table shows no rows.
            maxYear = allFuelCosts?.Max(x => x.year.ToString());
            selectedYear = maxYear;
            // Only the newest year's rows are shown at start, matching selectedYear.
            filteredFuelCosts = allFuelCosts?.Where(x => x.year.ToString() == maxYear).ToList();
            StateHasChanged();
            // The component renders again after this method completes, which shows the cleared
            // loading flag.
            _loading = false;
        }

        /// <summary>
        /// Called by the table's RowEditPreview before a row goes into edit mode; clearing both
        /// flags hides any earlier alert for this row.
        /// </summary>
        private void BackupItem(object element)
        {
            rowToEdit = (FuelCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            elementBeforeEdit = new FuelCost
            {
                fuelCost = ((FuelCost)element).fuelCost,
                fuelTax1 = ((FuelCost)element).fuelTax1,
                fuelTax2 = ((FuelCost)element).fuelTax2
            };
        }

        /// <summary>
        /// If no snapshot was taken, elementBeforeEdit is null and all three values are set to
        /// null.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((FuelCost)element).fuelCost = elementBeforeEdit?.fuelCost;
            ((FuelCost)element).fuelTax1 = elementBeforeEdit?.fuelTax1;
            ((FuelCost)element).fuelTax2 = elementBeforeEdit?.fuelTax2;
        }

        /// <summary>
        /// A row with an empty id keeps whatever action it already had; only rows with an id are
        /// marked as updates.
        /// </summary>
        private async Task Save(FuelCost fuelCost)
        {
            if (fuelCost.id != Guid.Empty)
            {
                fuelCost.action = "UPDATE";
            }

            // The editor's email is attached to the record, or null if no current user is known.
            fuelCost.userEmail = State?.GetCurrentUser()?.email;
            var result = await api.UpsertFuelCost(fuelCost);

            // Flags go on rowToEdit, not on the argument; they are the same object when called
            // from the commit button.
            rowToEdit.showSavedFailure = !result;
            rowToEdit.showSavedSuccess = result;
        }

        /// <summary>
        /// Any exception is shown in a snackbar and an empty list is returned, so initialisation
        /// continues with no years and no rows.
        /// </summary>
        private async Task<List<FuelCost>> GetAllFuelCosts()
        {
            var flCosts = new List<FuelCost>();
            try
            {
                flCosts = await api.GetAllFuelCosts();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Loading the fuel costs failed: {ex.Message}", Severity.Error);
            }

            return flCosts;
        }

        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            // Editing is turned off first so that viewers and older years always end read-only.
            _canUsrEdit = false;
            filteredFuelCosts = allFuelCosts?.Where(x => x.year.ToString() == year).ToList();
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    // Editors get editing back only when the newest year is chosen, e.g. "2024" of
                    // "2024" and "2023", but not "2023".
                    _canUsrEdit = selectedYear == maxYear;
                }
            }
        }
    }
}
