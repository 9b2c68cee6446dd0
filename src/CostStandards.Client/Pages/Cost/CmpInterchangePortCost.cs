/*
 * Shows a table of interchange port costs for one year at a time, behind role-based authorization.
 * On initialization the component loads every cost record through the API service, builds the
 * header's year list in descending order and shows only the latest year's rows. Choosing another
 * year in the header filters the cached full list again. It also turns editing off unless the
 * chosen year is the latest and the user holds an editing role. Table edits run in a fixed order:
 * the edit preview backs up the row's costs, cancel restores them, and commit sends the row to the
 * API and stores the outcome on the row so a success or failure alert renders.
 */
namespace CostStandards.Client.Pages.Cost
{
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
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;
    using System.Threading.Tasks;

    /// <summary>
    /// All three roles can open the page, but only COST_STANDARDS_ADMIN and ADMINISTRATOR can get
    /// _canUsrEdit set, so COST_STANDARDS_VIEW users see the table read-only.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/InterchangePort")]
    public class CmpInterchangePortCost : ComponentBase
    {
        /// <summary>
        /// Every record for all years as loaded; a year change filters this list again without
        /// another API call.
        /// </summary>
        private List<InterchangePortCost> interchangePortCosts = new List<InterchangePortCost>();
        /// <summary>
        /// Rows of the selected year only; both the table and the export component read this list.
        /// </summary>
        private List<InterchangePortCost> filterInterchangePortCosts = new List<InterchangePortCost>();
        /// <summary>
        /// Starts as an empty instance so the alert checks in BuildRenderTree can read its flags
        /// before any edit; later it is the row being edited, and commit saves it.
        /// </summary>
        private InterchangePortCost rowToEdit = new();
        private InterchangePortCost rowToEditAudit = new();
        private List<string> years = new List<string>();
        private bool _loading;
        /// <summary>
        /// Holds only the two cost values copied when editing begins; the port name is read-only in
        /// the editor and needs no backup.
        /// </summary>
        private InterchangePortCost elementBeforeEdit;
        /// <summary>
        /// Feeds the table's ReadOnly flag; true only for an editing role viewing the latest year.
        /// </summary>
        private bool _canUsrEdit;
        private ClaimsPrincipal user;

        [Inject]
        private UserState State { get; set; }

        [Inject]
        private ApiManagerService api { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }
        /// <summary>
        /// Both hold year strings, and their equality decides whether editing is allowed.
        /// </summary>
        private string selectedYear { get; set; }
        private string maxYear { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each builder call has a fixed sequence number so the renderer can diff frames; a new
            // attribute needs its own unused number.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.AltRoute);
            builder.AddAttribute(3, "Title", "Interchange Port Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            // The header reports year changes through this callback, which filters the rows again
            // and recomputes edit rights.
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, year => { SelectedYearChange(year); }));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Interchange Port Audit");
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditInterchangePort");
            builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
            builder.CloseComponent();

            // Success is checked first, so at most one alert shows; both flags live on the current
            // row and are cleared when the next edit starts.
            if (rowToEdit.showSavedSuccess)
            {
                builder.OpenComponent<MudAlert>(12);
                builder.AddAttribute(13, "Severity", Severity.Success);
                builder.AddAttribute(14, "Dense", true);
                builder.AddAttribute(15, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddMarkupContent(0, "\r\n        Interchange ");
                    alert.AddContent(1, rowToEdit.portName);
                    alert.AddMarkupContent(2, " Port Cost Saved Successfully\r\n    ");
                }));
                builder.CloseComponent();
            }
            else if (rowToEdit.showSavedFailure)
            {
                builder.OpenComponent<MudAlert>(17);
                builder.AddAttribute(18, "Severity", Severity.Error);
                builder.AddAttribute(19, "Dense", true);
                builder.AddAttribute(20, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddMarkupContent(0, "\r\n        Interchange ");
                    alert.AddContent(1, rowToEdit.portName);
                    alert.AddMarkupContent(2, " Port Cost Save Failed\r\n    ");
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTable<InterchangePortCost>>(22);
            builder.AddAttribute(23, "SortLabel", "Sort By");
            builder.AddAttribute(24, "Items", filterInterchangePortCosts);
            builder.AddAttribute(25, "Hover", true);
            builder.AddAttribute(26, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(27, "Elevation", 2);
            builder.AddAttribute(28, "ReadOnly", !_canUsrEdit);
            builder.AddAttribute(29, "Loading", _loading);
            builder.AddAttribute(30, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(31, "CanCancelEdit", true);
            builder.AddAttribute(32, "CommitEditTooltip", "Commit Edit");
            // Preview (BackupItem) runs when the edit button is pressed, cancel restores the
            // backup, and commit saves rowToEdit instead of an item passed by the table.
            builder.AddAttribute(33, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
            builder.AddAttribute(34, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
            builder.AddAttribute(35, "RowEditPreview", new Action<object>(BackupItem));
            builder.AddAttribute(36, "EditTrigger", TableEditTrigger.EditButton);
            builder.AddAttribute(37, "Dense", true);
            builder.AddAttribute(38, "Striped", true);
            builder.AddAttribute(39, "SelectedItem", rowToEdit);
            builder.AddAttribute(40, "SelectedItemChanged", EventCallback.Factory.Create<InterchangePortCost>(this, value => { rowToEdit = value; }));
            builder.AddAttribute(41, "HeaderContent", (RenderFragment)BuildHeaderContent);
            builder.AddAttribute(42, "RowTemplate", (RenderFragment<InterchangePortCost>)(context => row => BuildRowTemplate(row, context)));
            builder.AddAttribute(43, "RowEditingTemplate", (RenderFragment<InterchangePortCost>)(context => row => BuildRowEditingTemplate(row, context)));
            builder.CloseComponent();

            // The export is hidden while loading and exports only the selected year's rows.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<InterchangePortCost>>(44);
                builder.AddAttribute(45, "FileName", "Interchange Port Cost");
                builder.AddAttribute(46, "Data", filterInterchangePortCosts);
                builder.CloseComponent();
            }
        }

        private void BuildHeaderContent(RenderTreeBuilder header)
        {
            header.OpenComponent<MudTh>(0);
            header.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, "Port Name")));
            header.CloseComponent();
            header.AddMarkupContent(2, "\r\n        ");
            header.OpenComponent<MudTh>(3);
            header.AddAttribute(4, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, "Total Cost")));
            header.CloseComponent();
            header.AddMarkupContent(5, "\r\n        ");
            header.OpenComponent<MudTh>(6);
            header.AddAttribute(7, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, "Variable Cost")));
            header.CloseComponent();
        }

        private void BuildRowTemplate(RenderTreeBuilder row, InterchangePortCost context)
        {
            row.OpenComponent<MudTd>(0);
            row.AddAttribute(1, "DataLabel", "Port Name");
            row.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, context?.portName)));
            row.CloseComponent();
            row.AddMarkupContent(3, "\r\n            ");
            row.OpenComponent<MudTd>(4);
            row.AddAttribute(5, "DataLabel", "Total Cost");
            // "C4" uses the current culture's currency format with four decimals, so 12.5 shows as
            // 12.5000 with the currency symbol; a null cost gives an empty cell.
            row.AddAttribute(6, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, context?.totalCost?.ToString("C4"))));
            row.CloseComponent();
            row.AddMarkupContent(7, "\r\n            ");
            row.OpenComponent<MudTd>(8);
            row.AddAttribute(9, "DataLabel", "Variable Cost");
            row.AddAttribute(10, "ChildContent", (RenderFragment)(cell => cell.AddContent(0, context?.variableCost?.ToString("C4"))));
            row.CloseComponent();
        }

        private void BuildRowEditingTemplate(RenderTreeBuilder row, InterchangePortCost context)
        {
            // The same light-blue background marks every cell of the row being edited.
            var cellStyle = "background:" + Colors.Blue.Lighten5 + ";";

            row.OpenComponent<MudTd>(0);
            row.AddAttribute(1, "Style", cellStyle);
            row.AddAttribute(2, "DataLabel", "Port Name");
            row.AddAttribute(3, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTextField<string>>(0);
                cell.AddAttribute(1, "Required", true);
                // The name is shown for context only; since the field is read-only, the
                // ValueChanged binding below has no way to change it.
                cell.AddAttribute(2, "ReadOnly", true);
                cell.AddAttribute(3, "Value", context.portName);
                cell.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { context.portName = value; }));
                cell.CloseComponent();
            }));
            row.CloseComponent();
            row.AddMarkupContent(4, "\r\n         ");
            row.OpenComponent<MudTd>(5);
            row.AddAttribute(6, "Style", cellStyle);
            row.AddAttribute(7, "DataLabel", "Total Cost");
            row.AddAttribute(8, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTextField<decimal?>>(0);
                cell.AddAttribute(1, "Required", true);
                // Typed values are written straight into the row object held in
                // interchangePortCosts, so a cancelled edit has to be undone by
                // ResetItemToOriginalValues.
                cell.AddAttribute(2, "Value", context.totalCost);
                cell.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { context.totalCost = value; }));
                cell.CloseComponent();
            }));
            row.CloseComponent();
            row.AddMarkupContent(9, "\r\n         ");
            row.OpenComponent<MudTd>(10);
            row.AddAttribute(11, "Style", cellStyle);
            row.AddAttribute(12, "DataLabel", "Variable Cost");
            row.AddAttribute(13, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudTextField<decimal?>>(0);
                cell.AddAttribute(1, "Required", true);
                cell.AddAttribute(2, "Value", context.variableCost);
                cell.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { context.variableCost = value; }));
                cell.CloseComponent();
            }));
            row.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            _loading = true;
            var authState = await authenticationState;
            user = authState?.User;

            if (user != null)
            {
                // This runs before data loads, when selectedYear and maxYear are both still null,
                // so the equality holds and editing-role users start with editing on; selectedYear
                // is set to maxYear below, which matches that result.
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            interchangePortCosts = await GetAllInterchangePortCosts();
            // Years are compared as strings; descending string order matches numeric order while
            // all years have the same digit count, giving for example 2024, 2023, 2022.
            years = interchangePortCosts?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString()).ToList();
            // Max over strings is a string comparison; on an empty list it yields null, so no row
            // matches and the table stays empty.
            maxYear = interchangePortCosts?.Max(x => x.year.ToString());
            selectedYear = maxYear;
            filterInterchangePortCosts = interchangePortCosts?.Where(x => x.year.ToString() == maxYear).ToList();
            // This render happens while _loading is still true; the render Blazor runs after this
            // method completes shows the table with loading off.
            StateHasChanged();
            _loading = false;
        }

        private void BackupItem(object element)
        {
            rowToEdit = (InterchangePortCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;

            // The values are copied instead of keeping the reference, because the editor changes
            // the row in place; this copy is what cancel restores from.
            elementBeforeEdit = new()
            {
                totalCost = ((InterchangePortCost)element).totalCost,
                variableCost = ((InterchangePortCost)element).variableCost,
            };
        }

        /// <summary>
        /// With no backup present, both costs are set to null.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((InterchangePortCost)element).totalCost = elementBeforeEdit?.totalCost;
            ((InterchangePortCost)element).variableCost = elementBeforeEdit?.variableCost;
        }

        private async Task Save(InterchangePortCost obj)
        {
            // A non-empty id marks an existing record, which is tagged UPDATE; for an empty id the
            // action field is left unchanged.
            if (obj.id != Guid.Empty)
            {
                obj.action = "UPDATE";
            }

            // The email is null when no current user is available.
            obj.userEmail = State?.GetCurrentUser()?.email;

            var result = await api.UpsertInterchangePortCost(obj);
            // The commit callback passes rowToEdit as obj, so the flags land on the saved row and
            // the next render shows the matching alert with its port name.
            rowToEdit.showSavedFailure = !result;
            rowToEdit.showSavedSuccess = result;
        }

        private async Task<List<InterchangePortCost>> GetAllInterchangePortCosts()
        {
            var interchangePortCosts = new List<InterchangePortCost>();
            try
            {
                interchangePortCosts = await api.GetAllInterchangePortCosts();
            }
            catch (Exception ex)
            {
                // A failure is reported through the snackbar and an empty list is returned, so the
                // page shows an empty table and year list instead of failing initialization.
                Snackbar.Add($"Loading the interchange port costs failed: {ex.Message}", Severity.Error);
            }

            return interchangePortCosts;
        }

        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            // Editing is cleared first so that any year other than the latest, or any user without
            // an editing role, ends up read-only.
            _canUsrEdit = false;
            // Filters the cached full list; the API is not called again.
            filterInterchangePortCosts = interchangePortCosts?.Where(x => x.year.ToString() == year).ToList();
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }
        }
    }
}
