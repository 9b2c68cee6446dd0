/*
 * Shows one year of cleaning costs per commodity and river at a time, lets editor roles change a
 * row's cost inline and add new entries through a dialog. On initialization the user's roles set
 * the edit flag, then InitializeVars loads costs, commodities and rivers from the API service,
 * derives the year list and the latest year, and filters the table to that year. The full list
 * cleaningCost stays the source, and cleaningCostFilter is rebuilt from it whenever the year, the
 * river or a save changes. rowToEdit holds both the row being edited and the flags that pick the
 * success or failure alert, so each handler sets or clears those flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using System.Security.Claims;
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Pages.Cost.DialogService;
using System.Threading.Tasks;

namespace CostStandards.Client.Pages.Cost
{
    /// <summary>
    /// Viewers can open the page, but editing is further gated by _canUsrEdit, and the add button
    /// is wrapped in an AuthorizeView for the two editor roles.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/Cleaning")]
    public class CmpCleaningCost : ComponentBase
    {
        #region :: Page Variable Declaration Start
        /// <summary>
        /// Every cost loaded from the API for all years; it is never filtered in place, so every
        /// year or river filter starts from this list.
        /// </summary>
        List<Models.Cost.CleaningCost> cleaningCost = new List<Models.Cost.CleaningCost>();
        /// <summary>
        /// Rows bound to the table and to the export: a subset of cleaningCost for selectedYear
        /// and, optionally, one river. Where keeps the same object references, so inline edits
        /// change the objects in cleaningCost too.
        /// </summary>
        List<Models.Cost.CleaningCost> cleaningCostFilter = new List<Models.Cost.CleaningCost>();
        /// <summary>
        /// BuildRenderTree reads this object's showSavedSuccess and showSavedFailure flags
        /// directly, so it has to hold an instance whenever the page renders.
        /// </summary>
        Models.Cost.CleaningCost rowToEdit = new Models.Cost.CleaningCost();
        Models.Cost.CleaningCost rowToEditAudit = new Models.Cost.CleaningCost();
        /// <summary>
        /// Distinct years as strings, newest first, fed to the header's year picker.
        /// </summary>
        List<string> years = new List<string>();
        /// <summary>
        /// InitializeVars never changes this flag, so the add button stays disabled until a year is
        /// picked, an edit is cancelled or a save completes.
        /// </summary>
        bool isAddDisabled = true;
        List<Models.MasterData.Commodity> commodities = new List<Models.MasterData.Commodity>();
        List<Models.MasterData.RiverMaster> rivers = new List<Models.MasterData.RiverMaster>();


        /// <summary>
        /// _loading drives the table's progress bar and hides the export. _canUsrEdit turns off the
        /// table's ReadOnly mode, and only the admin roles can set it.
        /// </summary>
        private bool _loading, _canUsrEdit;
        /// <summary>
        /// Holds only the cost of the row as it was when editing began, which is the one field the
        /// edit template lets the user change.
        /// </summary>
        CleaningCost elementBeforeEdit;
        ClaimsPrincipal user;
        /// <summary>
        /// Id returned by the add dialog. InitializeVars uses it to flag the new row and treats
        /// Guid.Empty as a failed add, then resets it to null.
        /// </summary>
        Guid? newCleaningCostId;

        private const string CleaningIcon = Icons.Material.Filled.CleaningServices;
        private const string AuditIcon = Icons.Material.Outlined.LibraryAddCheck;
        private const string AddIcon = Icons.Material.Filled.Add;
        #endregion :: Page Variable Declaration End

        /// <summary>
        /// Supplied by the cascading authentication provider and awaited once in
        /// OnInitializedAsync.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }


        #region :: Load Service Start
        [Inject]
        IDialogService DialogService { get; set; }

        [Inject]
        UserState State { get; set; }

        [Inject]
        ApiManagerService api { get; set; }

        [Inject]
        ISnackbar Snackbar { get; set; }

        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        #endregion :: Load Service End


        #region :: Page Event START
       
        /// <summary>
        /// Holds either "AllRivers" or a riverCode taken from the river select.
        /// </summary>
        string selectedRiver { get; set; }

        string selectedYear { get; set; }
        /// <summary>
        /// Highest year in the data, found by string comparison. For example, "2023" and "2024"
        /// give "2024". Only this year can be edited or added to.
        /// </summary>
        string maxYear { get; set; }


        protected override async Task OnInitializedAsync()
        {

            // A null state leaves user null, which keeps editing off.
            var authState = await authenticationState;
            user = authState?.User;
            /* if user is logged in  */
            if (user != null)
            {
                // Either editor role unlocks editing. The view role leaves _canUsrEdit false, so
                // the table stays read-only.
                if ((user.IsInRole("COST_STANDARDS_ADMIN")) || (user.IsInRole("ADMINISTRATOR")))
                {
                    _canUsrEdit = true;
                }
            }
            // InitializeVars is async void and is not awaited, so initialization finishes at its
            // first await. The method calls StateHasChanged itself when the data arrives.
            InitializeVars();
            // _loading was already set true before InitializeVars' first await, so this render
            // shows the table's progress indicator.
            StateHasChanged();
        }

        private async void InitializeVars()
        {
            try
            {
                // Setting this before the first await is what makes the first render show the
                // loading state.
                _loading = true;
                /* to get all clening cost*/
                cleaningCost = await GetAllCleaningCosts();
                // These two calls are not wrapped, so their exceptions go to the catch below.
                commodities = await api.GetCommodities();
                rivers = await api.GetAllRivers();
                /* to get all year from clening cost */
                years = cleaningCost?.OrderByDescending(
                         x => x.year.ToString()).DistinctBy(x=>x.year.ToString()).Select(x => x.year.ToString()).ToList();
                // Max over strings returns null on an empty sequence. Selecting maxYear here is
                // also what SelectedYearChange compares against to grant editing.
                maxYear = cleaningCost?.Select(x => x.year.ToString()).Max();
                selectedYear = maxYear;
                

                /* data of max year*/
                cleaningCostFilter = cleaningCost?.Where(x => x.year.ToString() == maxYear).ToList();

                // After a successful add, the new row is looked up among the latest-year rows and
                // flagged so that the success alert shows its commodity name.
                if ((newCleaningCostId != Guid.Empty) && (newCleaningCostId != null))
                {
                    rowToEdit = cleaningCostFilter.Where(x => x.id == newCleaningCostId).FirstOrDefault();
                    rowToEdit.showSavedFailure = false;
                    rowToEdit.showSavedSuccess = true;
                }

                // A Guid.Empty id marks a failed add. The current rowToEdit gets the failure flag,
                // and its commodityName is cleared so the alert reads only "Cleaning Cost Save
                // Failed".
                if (newCleaningCostId == Guid.Empty)
                {
                    rowToEdit.showSavedFailure = true;
                    rowToEdit.showSavedSuccess = false;
                    rowToEdit.commodityName = null;
                }
                // Cleared so that a later reload does not show the same alert again.
                newCleaningCostId = null;
                // The river filter goes back to all rivers, matching the year-only filter just
                // built.
                selectedRiver = "AllRivers";
                _loading = false;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // On failure, the lists keep whatever was assigned before the exception, and the
                // loading indicator is turned off.
                _loading = false;
                Snackbar.Add($"Loading the cleaning costs failed: {ex.Message}", Severity.Error);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Bound to the select's TextChanged. It clears the alert and rebuilds the table from the
        /// full list by selectedYear, then by riverCode unless "AllRivers" is chosen.
        /// </summary>
        private void OnValueChanged(string selected)
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            selectedRiver = selected;
            if(selectedRiver != "AllRivers")
            {
                cleaningCostFilter = cleaningCost?.Where(x => x.year.ToString() == selectedYear).Where(x => x.riverCode.ToString() == selectedRiver).ToList();
            }
            else //get by all rivers
            {
                cleaningCostFilter = cleaningCost?.Where(x => x.year.ToString() == selectedYear).ToList();
            }
        }

        /// <summary>
        /// Wraps the API call. On an exception it shows a snackbar and returns the empty list
        /// created up front instead of throwing.
        /// </summary>
        private async Task<List<CleaningCost>> GetAllCleaningCosts()
        {
            List<CleaningCost> cleaningCost = new List<Models.Cost.CleaningCost>();
            try
            {
                cleaningCost = await api.GetAllCleaningCosts();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Loading the cleaning costs failed: {ex.Message}", Severity.Error);
            }
            return cleaningCost;
        }

        /// <summary>
        /// RowEditPreview handler. It makes the row being edited the current rowToEdit, clears the
        /// alert, copies only its cost into elementBeforeEdit and disables the add button while the
        /// edit is open.
        /// </summary>
        private void BackupItem(object element)
        {
            rowToEdit = (CleaningCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            elementBeforeEdit = new()
            {
                cost = ((CleaningCost)element).cost,
            };
            isAddDisabled = true;
            StateHasChanged();
        }
        /// <summary>
        /// RowEditCancel handler. It writes the saved cost back onto the row object. If no backup
        /// exists, cost becomes null. It also enables the add button again.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((CleaningCost)element).cost = elementBeforeEdit?.cost;
            isAddDisabled = false;
        }

        /// <summary>
        /// Commit handler. A row with a non-empty id is sent with action "UPDATE", and the current
        /// user's email is attached. The boolean result sets the alert flags. The table is then
        /// narrowed to the saved row's river within the selected year.
        /// </summary>
        private async Task Save(CleaningCost cst)
        {
            if (cst.id != Guid.Empty)
                cst.action = "UPDATE";

            cst.userEmail = State?.GetCurrentUser()?.email;
            var result = await api.UpsertCleaningCost(cst);
            rowToEdit.showSavedFailure = !result;
            rowToEdit.showSavedSuccess = result;
            cleaningCostFilter = cleaningCost?.Where(x => x.riverCode == cst.riverCode).Where(x => x.year.ToString() == selectedYear).ToList();
            isAddDisabled = false;
            StateHasChanged();
        }

        /// <summary>
        /// Year picker handler. It resets the river filter to all rivers, filters by year, clears
        /// the alert, and recomputes both the edit and add rights against maxYear. For example,
        /// with maxYear "2024", picking "2023" makes the table read-only and disables add, and
        /// picking "2024" again re-enables both for editors.
        /// </summary>
        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            _canUsrEdit = false;
            selectedRiver = "AllRivers";
            cleaningCostFilter = cleaningCost?.Where(x => x.year.ToString() == year).ToList();
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            /* if user is logged in  */
            if (user != null)
            {
                if ((user.IsInRole("COST_STANDARDS_ADMIN")) || (user.IsInRole("ADMINISTRATOR")))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
                
            }
            isAddDisabled = selectedYear != maxYear;
        }
        #endregion :: Page Event End

        /// <summary>
        /// Opens the add dialog with commodities, rivers, the latest-year rows (whatever year is
        /// selected) and selectedYear. Unless the dialog is cancelled, its result is parsed as the
        /// new row's Guid and the page reloads through InitializeVars, which flags that row.
        /// </summary>
        private async Task OpenDialog()
        {
            List<CleaningCost> data = new List<CleaningCost>();
            data = cleaningCost?.Where(x => x.year.ToString() == maxYear).ToList();


            var parameters = new DialogParameters<CmpAddCleaningCost>();
            parameters.Add(x => x.commodityList, commodities);
            parameters.Add(z => z.riverList, rivers);
            parameters.Add(y => y.cleaningCost, data);
            parameters.Add(x => x.selectedYear, selectedYear);
            // Escape and backdrop clicks are turned off, so the dialog closes only through its own
            // actions.
            var options = new DialogOptions
            {
                CloseOnEscapeKey = false,
                BackdropClick = false,
                NoHeader = false,
                FullWidth = true,
                MaxWidth = MaxWidth.Medium
            };
            var dialog = await DialogService.ShowAsync<CmpAddCleaningCost>("Add new cleaning cost",
                parameters, options);
            var result = await dialog.Result;
            if (!result.Canceled)
            {
                newCleaningCostId = Guid.Parse(result.Data.ToString());
                InitializeVars();
            }
        }

        #region :: Page Layout Start
        /// <summary>
        /// Light blue background that marks the cells of the row being edited.
        /// </summary>
        private static string EditCellStyle => "background:" + Colors.Blue.Lighten5 + ";";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page-wide style that gives the MudTable header row a grey background.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            /* page title with year selection and audit link */
            builder.OpenComponent<PageTitleHeader>(1);
            // The header carries the year picker, which is wired to SelectedYearChange, and an
            // icon link to the audit page.
            builder.AddAttribute(2, "LeftIcon", CleaningIcon);
            builder.AddAttribute(3, "Title", "Cleaning Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, SelectedYearChange));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Cleaning Audit");
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditCleaning");
            builder.AddAttribute(11, "RightIcon", AuditIcon);
            builder.CloseComponent();

            /* river filter */
            builder.OpenComponent<MudPaper>(12);
            builder.AddAttribute(13, "Class", "pa-4 mb-4");
            builder.AddAttribute(14, "Elevation", 3);
            // The river select is rendered inside a padded paper panel.
            builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderRiverFilter);
            builder.CloseComponent();

            /* save result */
            if (rowToEdit.showSavedSuccess)
            {
                // Success is checked first, so it wins if both flags are set. The commodity name
                // comes from whichever object rowToEdit holds at render time.
                builder.OpenComponent<MudAlert>(16);
                builder.AddAttribute(17, "Severity", Severity.Success);
                builder.AddAttribute(18, "Dense", true);
                builder.AddAttribute(19, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(20, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddContent(21, rowToEdit.commodityName);
                    alertBuilder.AddContent(22, " Cleaning Cost Saved Successfully");
                }));
                builder.CloseComponent();
            }
            else if (rowToEdit.showSavedFailure)
            {
                builder.OpenComponent<MudAlert>(23);
                builder.AddAttribute(24, "Severity", Severity.Error);
                builder.AddAttribute(25, "Dense", true);
                builder.AddAttribute(26, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddContent(28, rowToEdit.commodityName);
                    alertBuilder.AddContent(29, " Cleaning Cost Save Failed");
                }));
                builder.CloseComponent();
            }

            /* cost table */
            builder.OpenComponent<MudTable<CleaningCost>>(30);
            builder.AddAttribute(31, "SortLabel", "Sort By");
            // The table shows only the filtered rows, and it is read-only unless _canUsrEdit is
            // set.
            builder.AddAttribute(32, "Items", cleaningCostFilter);
            builder.AddAttribute(33, "Hover", true);
            builder.AddAttribute(34, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(35, "Elevation", 3);
            builder.AddAttribute(36, "ReadOnly", !_canUsrEdit);
            builder.AddAttribute(37, "Loading", _loading);
            builder.AddAttribute(38, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(39, "CanCancelEdit", true);
            builder.AddAttribute(40, "CommitEditTooltip", "Commit Edit");
            // Edit lifecycle: RowEditPreview backs up the row and sets rowToEdit, RowEditCancel
            // restores the cost, and the commit click saves rowToEdit. The save therefore depends
            // on BackupItem having run first.
            builder.AddAttribute(41, "RowEditCancel", (Action<object>)ResetItemToOriginalValues);
            builder.AddAttribute(42, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
            builder.AddAttribute(43, "RowEditPreview", (Action<object>)BackupItem);
            builder.AddAttribute(44, "EditTrigger", TableEditTrigger.EditButton);
            builder.AddAttribute(45, "Dense", true);
            builder.AddAttribute(46, "Striped", true);
            builder.AddAttribute(47, "RowsPerPage", 100);
            // Two-way binding with rowToEdit. Selecting another row replaces the object whose
            // flags drive the alert.
            builder.AddAttribute(48, "SelectedItem", rowToEdit);
            builder.AddAttribute(49, "SelectedItemChanged", EventCallback.Factory.Create<CleaningCost>(this, value => { rowToEdit = value; }));
            builder.AddAttribute(50, "HeaderContent", (RenderFragment)RenderHeaderContent);
            builder.AddAttribute(51, "RowTemplate", (RenderFragment<CleaningCost>)RenderRow);
            builder.AddAttribute(52, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<MudTablePager>(53);
                pagerBuilder.CloseComponent();
            }));
            builder.AddAttribute(54, "RowEditingTemplate", (RenderFragment<CleaningCost>)RenderEditRow);
            builder.CloseComponent();

            /* add button for editors */
            builder.OpenComponent<AuthorizeView>(55);
            // Only the editor roles see the add button. Its enabled state still comes from
            // isAddDisabled.
            builder.AddAttribute(56, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
            // The authentication state passed in is ignored, and the same button fragment is
            // returned.
            builder.AddAttribute(57, "ChildContent", (RenderFragment<AuthenticationState>)(context => RenderAddButton));
            builder.CloseComponent();

            // The export appears only after loading and uses the currently filtered rows.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<CleaningCost>>(58);
                builder.AddAttribute(59, "FileName", "Cleaning Cost");
                builder.AddAttribute(60, "Data", cleaningCostFilter);
                builder.CloseComponent();
            }
        }

        private void RenderRiverFilter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Spacing", 2);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(3);
                gridBuilder.AddAttribute(4, "xs", 12);
                gridBuilder.AddAttribute(5, "md", 4);
                gridBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudSelect<string>>(7);
                    itemBuilder.AddAttribute(8, "Label", "Select River");
                    itemBuilder.AddAttribute(9, "Dense", true);
                    itemBuilder.AddAttribute(10, "Margin", Margin.Dense);
                    itemBuilder.AddAttribute(11, "AnchorOrigin", Origin.BottomCenter);
                    itemBuilder.AddAttribute(12, "Variant", Variant.Outlined);
                    // TextChanged does the filtering through OnValueChanged. ValueChanged only
                    // stores the chosen value.
                    itemBuilder.AddAttribute(13, "TextChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
                    itemBuilder.AddAttribute(14, "Value", selectedRiver);
                    itemBuilder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { selectedRiver = value; }));
                    itemBuilder.AddAttribute(16, "ChildContent", (RenderFragment)RenderRiverOptions);
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderRiverOptions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelectItem<string>>(0);
            builder.AddAttribute(1, "Value", "AllRivers");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(3, "ALL")));
            builder.CloseComponent();

            // One option per distinct riverCode across all years, taken from the first row for
            // that code and ordered by waterwayName. It follows the fixed "ALL" option.
            foreach (var cleaningCostRiver in cleaningCost.DistinctBy(x => x.riverCode).OrderBy(x => x.waterwayName).ToList())
            {
                builder.OpenComponent<MudSelectItem<string>>(4);
                builder.AddAttribute(5, "Value", cleaningCostRiver.riverCode);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(7, cleaningCostRiver.waterwayName)));
                builder.CloseComponent();
            }
        }

        private void RenderHeaderContent(RenderTreeBuilder builder)
        {
            AddHeaderCell(builder, x => x.commodityGroupName, "Comodity Group");
            AddHeaderCell(builder, x => x.commodityName, "Commodity");
            AddHeaderCell(builder, x => x.waterwayName, "River Name");
            AddHeaderCell(builder, x => x.riverCode, "River Code");
            AddHeaderCell(builder, x => x.cost, "Cost");
        }

        /// <summary>
        /// Each header cell sorts the table by the given field through a sort label.
        /// </summary>
        private static void AddHeaderCell(RenderTreeBuilder builder, Func<CleaningCost, object> sortBy, string title)
        {
            builder.OpenComponent<MudTh>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(thBuilder =>
            {
                thBuilder.OpenComponent<MudTableSortLabel<CleaningCost>>(2);
                thBuilder.AddAttribute(3, "SortBy", sortBy);
                thBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(5, title)));
                thBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Display row. Cost uses the "C4" currency format of the current culture, so 1.5 shows as
        /// $1.5000 under en-US, and a null cost shows an empty cell.
        /// </summary>
        private RenderFragment RenderRow(CleaningCost context) => builder =>
        {
            AddTextCell(builder, "Commodity Group", context?.commodityGroupName);
            AddTextCell(builder, "Commodity", context?.commodityName);
            AddTextCell(builder, "Waterway", context?.waterwayName);
            AddTextCell(builder, "River Code", context?.riverCode);
            AddTextCell(builder, "Cost", context?.cost?.ToString("C4"));
        };

        private static void AddTextCell(RenderTreeBuilder builder, string label, string text)
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", label);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(3, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Edit row. Four text cells are disabled, and only the cost field writes straight onto the
        /// row object. This direct write is why BackupItem keeps a copy for cancel.
        /// </summary>
        private RenderFragment RenderEditRow(CleaningCost context) => builder =>
        {
            AddReadOnlyEditCell(builder, "Comodity Group", context.commodityGroupName, value => context.commodityGroupName = value);
            AddReadOnlyEditCell(builder, "Commodity", context.commodityName, value => context.commodityName = value);
            AddReadOnlyEditCell(builder, "Waterway", context.waterwayName, value => context.waterwayName = value);
            AddReadOnlyEditCell(builder, "River Code", context.riverCode, value => context.riverCode = value);

            /* only the cost is editable */
            builder.OpenComponent<MudTd>(10);
            builder.AddAttribute(11, "Style", EditCellStyle);
            builder.AddAttribute(12, "DataLabel", "Cost");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(tdBuilder =>
            {
                tdBuilder.OpenComponent<MudTextField<decimal?>>(14);
                tdBuilder.AddAttribute(15, "Value", context.cost);
                tdBuilder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { context.cost = value; }));
                tdBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The cell is both ReadOnly and Disabled, so setValue is bound but the user cannot trigger
        /// it.
        /// </summary>
        private void AddReadOnlyEditCell(RenderTreeBuilder builder, string label, string value, Action<string> setValue)
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "Style", EditCellStyle);
            builder.AddAttribute(2, "DataLabel", label);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(tdBuilder =>
            {
                tdBuilder.OpenComponent<MudTextField<string>>(4);
                tdBuilder.AddAttribute(5, "ReadOnly", true);
                tdBuilder.AddAttribute(6, "Disabled", true);
                tdBuilder.AddAttribute(7, "Value", value);
                tdBuilder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                tdBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Small floating button fixed at the bottom right. Its Disabled state follows
        /// isAddDisabled, and it opens the add dialog.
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
        #endregion :: Page Layout End
    }
}
