/*
 * Shows one year's commodity costs in an editable table, and lets administrators change cleaning
 * and insurance in place or add a row through the CmpAddCommodityCost dialog. InitializeVars loads
 * all costs and commodities, derives the year list and shows the newest year. Picking another year
 * in the header refilters the cached list and turns editing and adding off unless the newest year
 * is chosen. Row edits go through MudTable callbacks: BackupItem keeps the two editable values,
 * ResetItemToOriginalValues restores them on cancel, and Save sends the row and sets the flags
 * that drive the alert above the table. After a dialog add, the returned id is kept so the reload
 * can point that alert at the new row.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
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

namespace CostStandards.Client.Pages.Cost
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/Commodity")]
    public class CmpCommodityCost : ComponentBase
    {
        /// <summary>
        /// Every year's rows as loaded from the API; commodityCostFilter below is the shown year's
        /// subset, which both the table and the export read.
        /// </summary>
        List<CommodityCost> commodityCost = new List<CommodityCost>();
        List<CommodityCost> commodityCostFilter = new List<CommodityCost>();
        /// <summary>
        /// The row being edited or last selected; it also carries the alert flags. It starts as an
        /// empty CommodityCost so BuildRenderTree can read the flags before any row is picked.
        /// </summary>
        CommodityCost rowToEdit = new CommodityCost();
        /// <summary>
        /// Copy of cleaning and insurance taken by BackupItem. It is null until the first edit, and
        /// a cancel before any backup sets both fields to null through the ?. reads.
        /// </summary>
        CommodityCost elementBeforeEdit;
        List<string> years = new List<string>();
        List<Commodity> commodities = new List<Commodity>();
        /// <summary>
        /// Starts true, so the add button stays disabled after the first load until a save, a
        /// cancel or a year change clears it; SelectedYearChange sets it to whether the chosen year
        /// is not the newest.
        /// </summary>
        bool isAddDisabled = true;
        private bool _loading, _canUsrEdit;
        ClaimsPrincipal user;
        /// <summary>
        /// Set from the dialog's result just before the reload. Guid.Empty means the dialog
        /// reported a failed save, any other id a success, and null means no alert.
        /// </summary>
        Guid? newCommodityCostId;
        string selectedYear { get; set; }
        /// <summary>
        /// The first entry of the descending year list, i.e. the newest year, or null when there
        /// are no costs. Years are compared as text, which follows numeric order while they all
        /// have the same number of digits.
        /// </summary>
        string maxYear { get; set; }

        private const string CommodityIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H4c-1 0-2 .9-2 2v3.01c0 .72.43 1.34 1 1.69V20c0 1.1 1.1 2 2 2h14c.9 0 2-.9 2-2V8.7c.57-.35 1-.97 1-1.69V4c0-1.1-1-2-2-2zm-5 12H9v-2h6v2zm5-7H4V4l16-.02V7z\"/>";
        private const string AddIcon = Icons.Material.Filled.Add;
        private static string EditCellStyle => "background:" + Colors.Blue.Lighten5 + ";";

        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        [Inject] IDialogService DialogService { get; set; }
        [Inject] UserState State { get; set; }
        [Inject] ApiManagerService api { get; set; }

        protected override async Task OnInitializedAsync()
        {
            user = (await authenticationState)?.User;
            // Only the two admin roles may edit; COST_STANDARDS_VIEW users pass the page's
            // Authorize attribute but get a read-only table.
            _canUsrEdit = user != null && (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"));
            await InitializeVars();
        }

        private async Task InitializeVars()
        {
            _loading = true;
            commodityCost = await api.GetAllCommodityCosts();
            commodities = await api.GetCommodities();
            // Distinct year strings, newest first, which also feed the header's year picker.
            years = commodityCost.Select(x => x.year.ToString()).Distinct().OrderByDescending(x => x).ToList();
            maxYear = years.FirstOrDefault();
            selectedYear = maxYear;
            // Filters by maxYear, not by the previous selection, so every reload (including after
            // an add) returns to the newest year; selectedYear is reset to match on the line
            // above.
            commodityCostFilter = commodityCost.Where(x => x.year.ToString() == maxYear).ToList();

            if (newCommodityCostId != null)
            {
                // Looks for the new row in the shown year. When it is missing (for example, the
                // dialog returned Guid.Empty), a blank CommodityCost carries the flag instead, so
                // the alert still appears, with an empty commodity name. Example: an empty id
                // leaves showSavedFailure true and the alert reads " Commodity Cost Save Failed".
                rowToEdit = commodityCostFilter.FirstOrDefault(x => x.id == newCommodityCostId) ?? new CommodityCost();
                rowToEdit.showSavedSuccess = newCommodityCostId != Guid.Empty;
                rowToEdit.showSavedFailure = newCommodityCostId == Guid.Empty;
            }
            // Cleared so that a later reload that does not come from the dialog shows no alert.
            newCommodityCostId = null;
            _loading = false;
        }

        /// <summary>
        /// RowEditPreview handler, run when a row's edit button opens it. The edit cells write
        /// straight into the row object, so the backup taken here is the only way a cancel can undo
        /// typed changes. Clearing the flags hides any earlier alert.
        /// </summary>
        private void BackupItem(object element)
        {
            rowToEdit = (CommodityCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            // Only these two fields are copied because they are the only inputs in RenderEditRow.
            elementBeforeEdit = new() { cleaning = ((CommodityCost)element).cleaning, insurance = ((CommodityCost)element).insurance };
            // Adding is blocked while a row is in edit mode; a cancel or a save enables it again.
            isAddDisabled = true;
            StateHasChanged();
        }

        /// <summary>
        /// RowEditCancel handler. It restores from whatever BackupItem last stored, so it relies on
        /// BackupItem having run for this same row.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((CommodityCost)element).cleaning = elementBeforeEdit?.cleaning;
            ((CommodityCost)element).insurance = elementBeforeEdit?.insurance;
            isAddDisabled = false;
        }

        /// <summary>
        /// Called on commit with rowToEdit rather than a row passed by the table. A row with a
        /// non-empty id is marked UPDATE; otherwise action keeps whatever value it already had. The
        /// boolean result sets exactly one of the two flags, so the alert turns green on true and
        /// red on false.
        /// </summary>
        private async Task Save(CommodityCost cst)
        {
            if (cst.id != Guid.Empty)
                cst.action = "UPDATE";

            // The current user's email, or null when there is no state or no user.
            cst.userEmail = State?.GetCurrentUser()?.email;
            var result = await api.UpsertCommodityCost(cst);
            rowToEdit.showSavedFailure = !result;
            rowToEdit.showSavedSuccess = result;
            isAddDisabled = false;
        }

        /// <summary>
        /// Refilters the list that is already loaded, without an API call. Choosing any year other
        /// than maxYear makes the table read-only and disables adding, even for administrators;
        /// choosing maxYear again restores both for them.
        /// </summary>
        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            commodityCostFilter = commodityCost.Where(x => x.year.ToString() == year).ToList();
            // Clears the current row's flags so that an old alert does not stay above another
            // year's table.
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            _canUsrEdit = user != null && (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR")) && selectedYear == maxYear;
            isAddDisabled = selectedYear != maxYear;
        }

        /// <summary>
        /// Passes the commodity list and the shown year to the dialog.
        /// </summary>
        private async Task OpenDialog()
        {
            var parameters = new DialogParameters<CmpAddCommodityCost>();
            parameters.Add(x => x.commodityList, commodities);
            parameters.Add(x => x.selectedYear, selectedYear);
            // Escape and backdrop clicks do not close the dialog, so it ends only through its own
            // buttons.
            var options = new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, NoHeader = false, FullWidth = true, MaxWidth = MaxWidth.Medium };
            var dialog = await DialogService.ShowAsync<CmpAddCommodityCost>("Add new commodity cost", parameters, options);
            var result = await dialog.Result;
            // A cancelled dialog leaves the list and the alert as they are.
            if (!result.Canceled)
            {
                // Expects the dialog's data to be a Guid or its text; Guid.Parse throws for
                // anything else. The id then decides the success or failure alert in
                // InitializeVars.
                newCommodityCostId = Guid.Parse(result.Data.ToString());
                await InitializeVars();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Render-tree sequence numbers are fixed per call site so Blazor's diff can match
            // frames between renders; a new element needs a number not already used in this
            // method.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", CommodityIcon);
            builder.AddAttribute(3, "Title", "Commodity Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, SelectedYearChange));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", false);
            builder.CloseComponent();

            // The alert appears only while one of rowToEdit's flags is set, and names that row's
            // commodity.
            if (rowToEdit.showSavedSuccess || rowToEdit.showSavedFailure)
            {
                builder.OpenComponent<MudAlert>(9);
                builder.AddAttribute(10, "Severity", rowToEdit.showSavedSuccess ? Severity.Success : Severity.Error);
                builder.AddAttribute(11, "Dense", true);
                builder.AddAttribute(12, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddContent(14, rowToEdit.commodityName);
                    alertBuilder.AddContent(15, rowToEdit.showSavedSuccess ? " Commodity Cost Saved Successfully" : " Commodity Cost Save Failed");
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTable<CommodityCost>>(16);
            builder.AddAttribute(17, "SortLabel", "Sort By");
            builder.AddAttribute(18, "Items", commodityCostFilter);
            builder.AddAttribute(19, "Hover", true);
            builder.AddAttribute(20, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(21, "Elevation", 3);
            // Users who may not edit get no edit buttons; editors lose them too on any year except
            // the newest.
            builder.AddAttribute(22, "ReadOnly", !_canUsrEdit);
            builder.AddAttribute(23, "Loading", _loading);
            builder.AddAttribute(24, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(25, "CanCancelEdit", true);
            builder.AddAttribute(26, "CommitEditTooltip", "Commit Edit");
            builder.AddAttribute(27, "RowEditCancel", (Action<object>)ResetItemToOriginalValues);
            // Commits save rowToEdit, which BackupItem and SelectedItemChanged keep pointing at
            // the row being edited.
            builder.AddAttribute(28, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
            builder.AddAttribute(29, "RowEditPreview", (Action<object>)BackupItem);
            builder.AddAttribute(30, "EditTrigger", TableEditTrigger.EditButton);
            builder.AddAttribute(31, "Dense", true);
            builder.AddAttribute(32, "Striped", true);
            builder.AddAttribute(33, "RowsPerPage", 100);
            builder.AddAttribute(34, "SelectedItem", rowToEdit);
            // Clicking a row makes it current, so the alert follows that row's flags from then on.
            builder.AddAttribute(35, "SelectedItemChanged", EventCallback.Factory.Create<CommodityCost>(this, value => { rowToEdit = value; }));
            builder.AddAttribute(36, "HeaderContent", (RenderFragment)RenderHeaderContent);
            builder.AddAttribute(37, "RowTemplate", (RenderFragment<CommodityCost>)RenderRow);
            builder.AddAttribute(38, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<MudTablePager>(39);
                pagerBuilder.CloseComponent();
            }));
            builder.AddAttribute(40, "RowEditingTemplate", (RenderFragment<CommodityCost>)RenderEditRow);
            builder.CloseComponent();

            // Only the two admin roles see the add button; the authentication context is not used.
            builder.OpenComponent<AuthorizeView>(41);
            builder.AddAttribute(42, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
            builder.AddAttribute(43, "ChildContent", (RenderFragment<AuthenticationState>)(context => RenderAddButton));
            builder.CloseComponent();

            // Export appears only after loading and writes the shown year's rows.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<CommodityCost>>(44);
                builder.AddAttribute(45, "FileName", "Commodity Cost");
                builder.AddAttribute(46, "Data", commodityCostFilter);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Header order must match RenderRow and RenderEditRow so that the titles line up with the
        /// cells; each title sorts by its own field.
        /// </summary>
        private void RenderHeaderContent(RenderTreeBuilder builder)
        {
            AddHeaderCell(builder, x => x.commodityGroupName, "Commodity Group");
            AddHeaderCell(builder, x => x.commodityName, "Commodity");
            AddHeaderCell(builder, x => x.cleaning, "Cleaning");
            AddHeaderCell(builder, x => x.insurance, "Insurance");
            AddHeaderCell(builder, x => x.notes, "Notes");
            AddHeaderCell(builder, x => x.MACCCommodityCategory, "MACC Category");
        }

        private static void AddHeaderCell(RenderTreeBuilder builder, Func<CommodityCost, object> sortBy, string title)
        {
            builder.OpenComponent<MudTh>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(thBuilder =>
            {
                thBuilder.OpenComponent<MudTableSortLabel<CommodityCost>>(2);
                thBuilder.AddAttribute(3, "SortBy", sortBy);
                thBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(5, title)));
                thBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Null-safe on every field. Costs use the "C4" format: currency with four decimals in the
        /// current culture, so 12.5 shows as $12.5000 under en-US; a null cost gives an empty cell.
        /// </summary>
        private RenderFragment RenderRow(CommodityCost context) => builder =>
        {
            AddTextCell(builder, "Commodity Group", context?.commodityGroupName);
            AddTextCell(builder, "Commodity", context?.commodityName);
            AddTextCell(builder, "Cleaning", context?.cleaning?.ToString("C4"));
            AddTextCell(builder, "Insurance", context?.insurance?.ToString("C4"));
            AddTextCell(builder, "Notes", context?.notes);
            AddTextCell(builder, "MACC Category", context?.MACCCommodityCategory);
        };

        private static void AddTextCell(RenderTreeBuilder builder, string label, string text)
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", label);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(3, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// In edit mode only cleaning and insurance become inputs. Their setters write into the row
        /// itself, which is why BackupItem keeps copies.
        /// </summary>
        private RenderFragment RenderEditRow(CommodityCost context) => builder =>
        {
            AddTextCell(builder, "Commodity Group", context.commodityGroupName);
            AddTextCell(builder, "Commodity", context.commodityName);
            AddEditCell(builder, "Cleaning", context.cleaning, value => context.cleaning = value);
            AddEditCell(builder, "Insurance", context.insurance, value => context.insurance = value);
            AddTextCell(builder, "Notes", context.notes);
            AddTextCell(builder, "MACC Category", context.MACCCommodityCategory);
        };

        /// <summary>
        /// The field starts from the value read at render time, and each change calls setValue,
        /// which assigns the row's field directly.
        /// </summary>
        private void AddEditCell(RenderTreeBuilder builder, string label, decimal? value, Action<decimal?> setValue)
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "Style", EditCellStyle);
            builder.AddAttribute(2, "DataLabel", label);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(tdBuilder =>
            {
                tdBuilder.OpenComponent<MudTextField<decimal?>>(4);
                tdBuilder.AddAttribute(5, "Value", value);
                tdBuilder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, setValue));
                tdBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A small floating button fixed at the bottom right that opens the add dialog; it follows
        /// isAddDisabled.
        /// </summary>
        private void RenderAddButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFab>(0);
            builder.AddAttribute(1, "Disabled", isAddDisabled);
            builder.AddAttribute(2, "Title", "Add New Cost");
            builder.AddAttribute(3, "Style", "position:fixed; bottom:70px;right:20px");
            builder.AddAttribute(4, "Color", Color.Secondary);
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDialog));
            builder.AddAttribute(6, "StartIcon", AddIcon);
            builder.AddAttribute(7, "Size", Size.Small);
            builder.CloseComponent();
        }
    }
}
