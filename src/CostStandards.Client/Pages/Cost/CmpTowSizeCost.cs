/*
 * Shows tow size cost rows for one year in an editable MudBlazor table and saves single-row edits
 * through the API service. On initialization it loads all rows once, derives the distinct year
 * list and the latest year, and filters the table to that year. Picking a year in the header
 * refilters the in-memory list without another fetch. Editing is granted only to the two admin
 * roles and only for the latest year. Row edits go through three table callbacks: preview
 * snapshots the editable values, cancel restores them, and commit upserts the selected row, whose
 * status flags drive the banner above the table.
 */
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using CostStandards.Client.Models.Cost;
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

namespace CostStandards.Client.Pages.Cost
{
    /// <summary>
    /// The view role can open the page, but only the two admin roles are ever given edit rights in
    /// the code below.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/TowSize")]
    public class CmpTowSizeCost : ComponentBase
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Holds every year's rows as fetched once at initialization; year changes filter this list
        /// rather than calling the API again.
        /// </summary>
        private List<TowSizeCost> allTowSizeCosts = new List<TowSizeCost>();
        /// <summary>
        /// The subset of allTowSizeCosts for selectedYear, bound as the table's Items.
        /// </summary>
        private List<TowSizeCost> filteredTowSizeCosts = new List<TowSizeCost>();
        /// <summary>
        /// The row being edited or last saved; its showSavedSuccess and showSavedFailure flags
        /// decide which alert renders above the table.
        /// </summary>
        private TowSizeCost rowToEdit = new TowSizeCost();
        private TowSizeCost rowToEditAudit = new TowSizeCost();
        /// <summary>
        /// Distinct years as strings, newest first, passed to the header's year picker.
        /// </summary>
        private List<string> years = new List<string>();
        private string selectedYear { get; set; }
        /// <summary>
        /// The latest year in the data; edits are allowed only while selectedYear equals it.
        /// </summary>
        private string maxYear { get; set; }
        private bool _loading;
        /// <summary>
        /// Snapshot of the editable values taken when a row edit starts, used to undo a cancelled
        /// edit.
        /// </summary>
        private TowSizeCost elementBeforeEdit;
        /// <summary>
        /// Bound inverted to the table's ReadOnly, so false hides the row edit controls.
        /// </summary>
        private bool _canUsrEdit;
        private ClaimsPrincipal user;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers in this builder are fixed per call site so Blazor's diffing can
            // match render tree frames between renders.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.GridView);
            builder.AddAttribute(3, "Title", "Tow Size Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            // The header reports year picks back through SelectedYearChange, which refilters the
            // rows and recomputes edit rights.
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, SelectedYearChange));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Tow Size Audit");
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditTowSize");
            builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
            builder.CloseComponent();

            // Only one alert shows at a time, with success checked first; both flags live on
            // rowToEdit, so selecting another row shows that row's flags instead.
            if (rowToEdit.showSavedSuccess)
            {
                builder.OpenComponent<MudAlert>(12);
                builder.AddAttribute(13, "Severity", Severity.Success);
                builder.AddAttribute(14, "Dense", true);
                builder.AddAttribute(15, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddMarkupContent(17, "District Number ");
                    alertBuilder.AddContent(18, rowToEdit.districtNumber);
                    alertBuilder.AddMarkupContent(19, " Tow Size Cost Saved Successfully");
                }));
                builder.CloseComponent();
            }
            else if (rowToEdit.showSavedFailure)
            {
                builder.OpenComponent<MudAlert>(20);
                builder.AddAttribute(21, "Severity", Severity.Error);
                builder.AddAttribute(22, "Dense", true);
                builder.AddAttribute(23, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddMarkupContent(25, "District Number ");
                    alertBuilder.AddContent(26, rowToEdit.districtNumber);
                    alertBuilder.AddMarkupContent(27, " Tow Size Cost Save Failed");
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTable<TowSizeCost>>(28);
            builder.AddAttribute(29, "SortLabel", "Sort By");
            builder.AddAttribute(30, "Items", filteredTowSizeCosts);
            builder.AddAttribute(31, "Hover", true);
            builder.AddAttribute(32, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(33, "Elevation", 3);
            // When editing is not allowed, the table renders without its edit buttons.
            builder.AddAttribute(34, "ReadOnly", !_canUsrEdit);
            builder.AddAttribute(35, "Loading", _loading);
            builder.AddAttribute(36, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(37, "CanCancelEdit", true);
            builder.AddAttribute(38, "CommitEditTooltip", "Commit Edit");
            // Cancel restores the snapshot made by BackupItem, and preview takes that snapshot
            // when a row enters edit mode.
            builder.AddAttribute(39, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
            // Commit always saves rowToEdit, which BackupItem and SelectedItemChanged keep
            // pointing at the row being edited.
            builder.AddAttribute(40, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
            builder.AddAttribute(41, "RowEditPreview", new Action<object>(BackupItem));
            builder.AddAttribute(42, "EditTrigger", TableEditTrigger.EditButton);
            builder.AddAttribute(43, "Dense", true);
            builder.AddAttribute(44, "Striped", true);
            builder.AddAttribute(45, "SelectedItem", rowToEdit);
            // Row selection replaces rowToEdit, which is also the object whose flags the alerts
            // read.
            builder.AddAttribute(46, "SelectedItemChanged", EventCallback.Factory.Create<TowSizeCost>(this, value => { rowToEdit = value; }));
            builder.AddAttribute(47, "HeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTh>(48);
                headerBuilder.AddAttribute(49, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<TowSizeCost>>(50);
                    thBuilder.AddAttribute(51, "SortBy", new Func<TowSizeCost, object>(x => x.districtNumber));
                    thBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(53, "District Number")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();

                headerBuilder.OpenComponent<MudTh>(55);
                headerBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<TowSizeCost>>(57);
                    thBuilder.AddAttribute(58, "SortBy", new Func<TowSizeCost, object>(x => x.avgSizeUp));
                    thBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(60, "Avg Size Up")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();

                headerBuilder.OpenComponent<MudTh>(62);
                headerBuilder.AddAttribute(63, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<TowSizeCost>>(64);
                    thBuilder.AddAttribute(65, "SortBy", new Func<TowSizeCost, object>(x => x.avgSizeDown));
                    thBuilder.AddAttribute(66, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(67, "Avg Size Down")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();

                headerBuilder.OpenComponent<MudTh>(69);
                headerBuilder.AddAttribute(70, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<TowSizeCost>>(71);
                    thBuilder.AddAttribute(72, "SortBy", new Func<TowSizeCost, object>(x => x.variableCost));
                    thBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(74, "Variable Cost")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(75, "RowTemplate", (RenderFragment<TowSizeCost>)(context => rowBuilder =>
            {
                rowBuilder.OpenComponent<MudTd>(76);
                rowBuilder.AddAttribute(77, "DataLabel", "District Number");
                // Null-conditional access keeps a null row from throwing; the cell then renders
                // empty.
                rowBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(79, context?.districtNumber)));
                rowBuilder.CloseComponent();

                rowBuilder.OpenComponent<MudTd>(81);
                rowBuilder.AddAttribute(82, "DataLabel", "Avg Size Up");
                rowBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(84, context?.avgSizeUp?.ToString())));
                rowBuilder.CloseComponent();

                rowBuilder.OpenComponent<MudTd>(86);
                rowBuilder.AddAttribute(87, "DataLabel", "Avg Size Down");
                rowBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(89, context?.avgSizeDown?.ToString())));
                rowBuilder.CloseComponent();

                rowBuilder.OpenComponent<MudTd>(91);
                rowBuilder.AddAttribute(92, "DataLabel", "Variable Cost");
                // "C4" formats as currency in the current culture with four decimal places, for
                // example 1.5 becomes $1.5000 in an en-US culture.
                rowBuilder.AddAttribute(93, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(94, context?.variableCost?.ToString("C4"))));
                rowBuilder.CloseComponent();
            }));
            // Edit fields write straight into the row object, so the list already holds the new
            // values before Save runs; cancelling relies on the snapshot to undo them.
            builder.AddAttribute(95, "RowEditingTemplate", (RenderFragment<TowSizeCost>)(context => editBuilder =>
            {
                editBuilder.OpenComponent<MudTd>(96);
                editBuilder.AddAttribute(97, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(98, "DataLabel", "District Number");
                editBuilder.AddAttribute(99, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    // The district number is shown but locked, which is why BackupItem and
                    // ResetItemToOriginalValues leave it out.
                    cellBuilder.OpenComponent<MudTextField<int?>>(100);
                    cellBuilder.AddAttribute(101, "ReadOnly", true);
                    cellBuilder.AddAttribute(102, "Disabled", true);
                    cellBuilder.AddAttribute(103, "Value", context.districtNumber);
                    cellBuilder.AddAttribute(104, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { context.districtNumber = value; }));
                    cellBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();

                editBuilder.OpenComponent<MudTd>(106);
                editBuilder.AddAttribute(107, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(108, "DataLabel", "Avg Size Up");
                editBuilder.AddAttribute(109, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTextField<decimal?>>(110);
                    cellBuilder.AddAttribute(111, "Value", context.avgSizeUp);
                    cellBuilder.AddAttribute(112, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { context.avgSizeUp = value; }));
                    cellBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();

                editBuilder.OpenComponent<MudTd>(114);
                editBuilder.AddAttribute(115, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(116, "DataLabel", "Avg Size Down");
                editBuilder.AddAttribute(117, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTextField<decimal?>>(118);
                    cellBuilder.AddAttribute(119, "Value", context.avgSizeDown);
                    cellBuilder.AddAttribute(120, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { context.avgSizeDown = value; }));
                    cellBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();

                editBuilder.OpenComponent<MudTd>(122);
                editBuilder.AddAttribute(123, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(124, "DataLabel", "Variable Cost");
                editBuilder.AddAttribute(125, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTextField<decimal?>>(126);
                    cellBuilder.AddAttribute(127, "Value", context.variableCost);
                    cellBuilder.AddAttribute(128, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { context.variableCost = value; }));
                    cellBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads data and sets up the year list and edit rights before the first full render;
        /// _loading drives the table's progress indicator meanwhile.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _loading = true;
            var authState = await authenticationState;
            user = authState?.User;

            if (user != null)
            {
                // A user with only the view role never reaches this assignment, so _canUsrEdit
                // stays false.
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            // On any load error this yields an empty list, so the year and filter steps below
            // still run.
            allTowSizeCosts = await GetAllTowSizeCosts();

            // Years are compared as strings; equal-length digit strings sort like numbers, so
            // 2024, 2022 and 2023 come out as "2024", "2023", "2022".
            years = allTowSizeCosts?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString()).ToList();
            // Max over strings returns null for an empty list instead of throwing, leaving maxYear
            // and selectedYear null and the table empty.
            maxYear = allTowSizeCosts?.Max(x => x.year.ToString());
            selectedYear = maxYear;

            filteredTowSizeCosts = allTowSizeCosts?.Where(x => x.year.ToString() == maxYear).ToList();

            StateHasChanged();
            _loading = false;

        }

        /// <summary>
        /// Runs when a row enters edit mode: it makes the row current, clears any earlier save
        /// banner, and records the three editable values for a possible cancel.
        /// </summary>
        private void BackupItem(object element)
        {
            rowToEdit = (TowSizeCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;

            // The copied values are nullable decimals, so the snapshot holds values and keeps its
            // contents while the live row is edited.
            elementBeforeEdit = new TowSizeCost
            {
                avgSizeUp = ((TowSizeCost)element).avgSizeUp,
                avgSizeDown = ((TowSizeCost)element).avgSizeDown,
                variableCost = ((TowSizeCost)element).variableCost
            };

            StateHasChanged();
        }

        /// <summary>
        /// Puts back the values recorded by BackupItem; if no snapshot exists, the three fields are
        /// set to null.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((TowSizeCost)element).avgSizeUp = elementBeforeEdit?.avgSizeUp;
            ((TowSizeCost)element).avgSizeDown = elementBeforeEdit?.avgSizeDown;
            ((TowSizeCost)element).variableCost = elementBeforeEdit?.variableCost;
        }
        /// <summary>
        /// Marks rows that already have an id as updates, stamps the current user's email, and
        /// sends the row to the upsert API; the boolean result picks the banner.
        /// </summary>
        private async Task Save(TowSizeCost obj)
        {
            // A row with an empty id keeps whatever action it already carries.
            if (obj.id != Guid.Empty)
            {
                obj.action = "UPDATE";
            }

            obj.userEmail = State?.GetCurrentUser()?.email;
            var result = await api.UpsertTowSizeCost(obj);
            // The flags are set on rowToEdit rather than obj; both are the same row when called
            // from the commit button.
            rowToEdit.showSavedFailure = !result;
            rowToEdit.showSavedSuccess = result;
            StateHasChanged();
        }

        /// <summary>
        /// Turns a failed fetch into a snackbar error and an empty list, so initialization does not
        /// fail.
        /// </summary>
        private async Task<List<TowSizeCost>> GetAllTowSizeCosts()
        {
            var tsCosts = new List<TowSizeCost>();
            try
            {
                tsCosts = await api.GetAllTowSizeCosts();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Loading the tow size costs failed: {ex.Message}", Severity.Error);
            }

            return tsCosts;
        }

        /// <summary>
        /// Clears the current banner, shows only rows whose year string matches the pick, and
        /// grants editing only when the pick is the latest year and the user has an admin role.
        /// </summary>
        private void SelectedYearChange(string year)
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            selectedYear = year;
            // Editing is reset first so a non-admin or an older year always ends up read-only, for
            // example picking "2023" when maxYear is "2024".
            _canUsrEdit = false;
            filteredTowSizeCosts = allTowSizeCosts?.Where(x => x.year.ToString() == year).ToList();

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
