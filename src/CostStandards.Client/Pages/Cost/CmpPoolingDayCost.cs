/*
 * Renders a page listing hold-for-loading-day costs, filtered by year and river, with inline
 * editing of the cost value and a dialog for adding new entries. OnInitializedAsync reads the
 * signed-in user's roles to decide whether rows can be edited, then InitializeVars loads all
 * costs, barge types and rivers, builds the year list and shows the latest year. The year selector
 * and the river selector each rebuild poolingDayCostFilter from the full poolingDayCost list.
 * Editing a row runs BackupItem first, then either Save on commit or ResetItemToOriginalValues on
 * cancel. The add dialog returns the new row's id, which triggers a full reload and a success or
 * failure banner carried on rowToEdit.
 */
using CostStandards.Client.Pages.Cost.DialogService;
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Security.Claims;

namespace CostStandards.Client.Pages.Cost
{
    /// <summary>
    /// Any of these three roles can open the page; the edit and add rights are narrowed further in
    /// code to the two admin roles.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/HoldForLoadingDay")]
    public class CmpPoolingDayCost : ComponentBase
    {
        /// <summary>
        /// Awaited once in OnInitializedAsync to get the user whose roles decide edit rights.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }


        #region Variables

        /// <summary>
        /// Every cost row for every year as returned by the API; all filters are recomputed from
        /// this list rather than from the filtered one.
        /// </summary>
        private List<CostStandards.Client.Models.Cost.PoolingDayCost> poolingDayCost = new();
        /// <summary>
        /// The subset bound to the table and to the export component, so both show the same rows.
        /// </summary>
        private List<CostStandards.Client.Models.Cost.PoolingDayCost> poolingDayCostFilter = new();
        bool _loading;
        /// <summary>
        /// The row chosen for editing; its showSavedSuccess and showSavedFailure flags also drive
        /// the banner above the table, and the empty initial instance keeps both flags false.
        /// </summary>
        private CostStandards.Client.Models.Cost.PoolingDayCost rowToEdit = new CostStandards.Client.Models.Cost.PoolingDayCost();
        private CostStandards.Client.Models.Cost.PoolingDayCost rowToEditAudit = new CostStandards.Client.Models.Cost.PoolingDayCost();
        private CostStandards.Client.Models.Cost.PoolingDayCost selectedModelForEdit = new CostStandards.Client.Models.Cost.PoolingDayCost();
        /// <summary>
        /// Bound inverted to the table's ReadOnly, so false hides the row edit buttons.
        /// </summary>
        bool _canUsrEdit = false;
        /// <summary>
        /// Years as strings, newest first, fed to the header's year selector.
        /// </summary>
        private List<string> years = new List<string>();
        /// <summary>
        /// Holds either the sentinel "AllRivers" or a riverCode, matching the values of the river
        /// select items.
        /// </summary>
        private string selectedRiver { get; set; }
        private string selectedYear { get; set; }
        /// <summary>
        /// Latest year in the data; only this year can be edited or added to.
        /// </summary>
        private string maxYear { get; set; }
        /// <summary>
        /// Snapshot taken before an edit; it only carries cost because cost is the one editable
        /// column.
        /// </summary>
        private PoolingDayCost elementBeforeEdit;
        /// <summary>
        /// Starts true so the add button stays disabled until loading and an edit cycle or year
        /// selection enable it.
        /// </summary>
        private bool isAddDisabled = true;
        private List<BargeType> bargeTypes = new List<BargeType>();
        private List<RiverMaster> rivers = new List<RiverMaster>();
        [Inject] private IDialogService DialogService {  get; set; }
        [Inject] private UserState State { get; set; }
        /// <summary>
        /// Set from the add dialog's result: a real id selects the new row for the success banner,
        /// Guid.Empty shows the failure banner, and null means nothing has been added yet.
        /// </summary>
        Guid? newPoolingDayCostId;
        [Inject] private ApiManagerService api { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        /// <summary>
        /// Kept from initialization so SelectedYearChange can recheck roles without awaiting the
        /// authentication state again.
        /// </summary>
        System.Security.Claims.ClaimsPrincipal user;
        #endregion


        #region Layout

        /// <summary>
        /// Render tree built by hand; each sequence number is a fixed constant tied to its
        /// position, which Blazor's diffing relies on, so new elements need new unique numbers
        /// rather than reused or computed ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page-local style that gives the table header row a grey background.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");
            // Header bar with the year selector; choosing a year calls SelectedYearChange.
            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.AccessTimeFilled);
            builder.AddAttribute(3, "Title", "Hold For Loading Day Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, (string year) => SelectedYearChange(year)));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Hold For Loading Day Audit");
            // The right-hand icon links to the audit page for these costs.
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditHoldForLoadingDay");
            builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
            builder.CloseComponent();
            builder.AddMarkupContent(12, "\r\n\r\n");

            builder.OpenComponent<MudPaper>(13);
            builder.AddAttribute(14, "Class", "pa-4 mb-4");
            builder.AddAttribute(15, "Elevation", 3);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudGrid>(17);
                paperBuilder.AddAttribute(18, "Spacing", 2);
                paperBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(20);
                    gridBuilder.AddAttribute(21, "xs", 12);
                    gridBuilder.AddAttribute(22, "md", 4);
                    gridBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        // River filter: TextChanged runs the filtering in OnValueChanged, while
                        // ValueChanged only stores the selection.
                        itemBuilder.OpenComponent<MudSelect<string>>(24);
                        itemBuilder.AddAttribute(25, "Label", "Select River");
                        itemBuilder.AddAttribute(26, "Dense", true);
                        itemBuilder.AddAttribute(27, "Margin", Margin.Dense);
                        itemBuilder.AddAttribute(28, "AnchorOrigin", Origin.BottomCenter);
                        itemBuilder.AddAttribute(29, "Variant", Variant.Outlined);
                        itemBuilder.AddAttribute(30, "TextChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
                        itemBuilder.AddAttribute(31, "Value", selectedRiver);
                        itemBuilder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedRiver = value));
                        itemBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(selectBuilder =>
                        {
                            selectBuilder.OpenComponent<MudSelectItem<string>>(34);
                            // Sentinel value that OnValueChanged treats as no river filter.
                            selectBuilder.AddAttribute(35, "Value", "AllRivers");
                            selectBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(37, "ALL")));
                            selectBuilder.CloseComponent();
                            // Options come from the full list across all years, one per riverCode
                            // using the first row's waterwayName, sorted by name, so a river with
                            // rows only in other years is still offered.
                            foreach (var poolingDayRiver in poolingDayCost.DistinctBy(x => x.riverCode).OrderBy(x => x.waterwayName).ToList())
                            {
                                selectBuilder.OpenComponent<MudSelectItem<string>>(38);
                                selectBuilder.AddAttribute(39, "Value", poolingDayRiver.riverCode);
                                selectBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(41, poolingDayRiver.waterwayName)));
                                selectBuilder.CloseComponent();
                            }
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                paperBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Success is checked first, so if both flags were set only the success banner would
            // show.
            if (rowToEdit.showSavedSuccess)
            {
                builder.OpenComponent<MudAlert>(42);
                builder.AddAttribute(43, "Severity", Severity.Success);
                builder.AddAttribute(44, "Dense", true);
                builder.AddAttribute(45, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(46, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    // Save and InitializeVars set these flags on rowToEdit, so the banner names
                    // that row's barge type and river.
                    alertBuilder.AddContent(47, rowToEdit.bargeType);
                    alertBuilder.AddContent(48, " Pooling Day Cost For ");
                    alertBuilder.AddContent(49, rowToEdit.waterwayName);
                    alertBuilder.AddMarkupContent(50, " Saved Successfully\r\n    ");
                }));
                builder.CloseComponent();
            }
            else if (rowToEdit.showSavedFailure)
            {
                builder.OpenComponent<MudAlert>(51);
                builder.AddAttribute(52, "Severity", Severity.Error);
                builder.AddAttribute(53, "Dense", true);
                builder.AddAttribute(54, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(55, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddContent(56, rowToEdit.bargeType);
                    alertBuilder.AddContent(57, " Pooling Day Cost For ");
                    alertBuilder.AddContent(58, rowToEdit.waterwayName);
                    alertBuilder.AddMarkupContent(59, " Save Failed\r\n    ");
                }));
                builder.CloseComponent();
            }

            // Table of the filtered rows, up to 100 per page.
            builder.OpenComponent<MudTable<PoolingDayCost>>(60);
            builder.AddAttribute(61, "SortLabel", "Sort By");
            builder.AddAttribute(62, "Items", poolingDayCostFilter);
            builder.AddAttribute(63, "Hover", true);
            builder.AddAttribute(64, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(65, "Elevation", 2);
            builder.AddAttribute(66, "ReadOnly", !_canUsrEdit);
            builder.AddAttribute(67, "Loading", _loading);
            builder.AddAttribute(68, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(69, "CanCancelEdit", true);
            builder.AddAttribute(70, "CommitEditTooltip", "Commit Edit");
            // Cancelling an edit restores the cost captured by BackupItem.
            builder.AddAttribute(71, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
            // Saves rowToEdit, which BackupItem set to the row being edited when the edit began.
            builder.AddAttribute(72, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
            // Runs when a row enters edit mode, before any change is made.
            builder.AddAttribute(73, "RowEditPreview", new Action<object>(BackupItem));
            builder.AddAttribute(74, "EditTrigger", TableEditTrigger.EditButton);
            builder.AddAttribute(75, "Dense", true);
            builder.AddAttribute(76, "Striped", true);
            builder.AddAttribute(77, "RowsPerPage", 100);
            builder.AddAttribute(78, "SelectedItem", rowToEdit);
            builder.AddAttribute(79, "SelectedItemChanged", EventCallback.Factory.Create<PoolingDayCost>(this, (PoolingDayCost value) => rowToEdit = value));
            builder.AddAttribute(80, "HeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTh>(81);
                headerBuilder.AddAttribute(82, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<PoolingDayCost>>(83);
                    // Each header sorts by one column of PoolingDayCost.
                    thBuilder.AddAttribute(84, "SortBy", new Func<PoolingDayCost, object>(x => x.bargeType));
                    thBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(86, "Barge Type")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(87, "\r\n        ");
                headerBuilder.OpenComponent<MudTh>(88);
                headerBuilder.AddAttribute(89, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<PoolingDayCost>>(90);
                    thBuilder.AddAttribute(91, "SortBy", new Func<PoolingDayCost, object>(x => x.waterwayName));
                    thBuilder.AddAttribute(92, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(93, "River")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(94, "\r\n        ");
                headerBuilder.OpenComponent<MudTh>(95);
                headerBuilder.AddAttribute(96, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<PoolingDayCost>>(97);
                    thBuilder.AddAttribute(98, "SortBy", new Func<PoolingDayCost, object>(x => x.startMilePt));
                    thBuilder.AddAttribute(99, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(100, "Start mpt")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(101, "\r\n        ");
                headerBuilder.OpenComponent<MudTh>(102);
                headerBuilder.AddAttribute(103, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<PoolingDayCost>>(104);
                    thBuilder.AddAttribute(105, "SortBy", new Func<PoolingDayCost, object>(x => x.endMilePt));
                    thBuilder.AddAttribute(106, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(107, "End mpt")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(108, "\r\n        ");
                headerBuilder.OpenComponent<MudTh>(109);
                headerBuilder.AddAttribute(110, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<PoolingDayCost>>(111);
                    thBuilder.AddAttribute(112, "SortBy", new Func<PoolingDayCost, object>(x => x.cost));
                    thBuilder.AddAttribute(113, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(114, "Cost")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(115, "RowTemplate", (RenderFragment<PoolingDayCost>)(context => rowBuilder =>
            {
                rowBuilder.OpenComponent<MudTd>(116);
                rowBuilder.AddAttribute(117, "DataLabel", "Barge Type");
                rowBuilder.AddAttribute(118, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(119, context?.bargeType)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(120, "\r\n            ");
                rowBuilder.OpenComponent<MudTd>(121);
                rowBuilder.AddAttribute(122, "DataLabel", "River");
                rowBuilder.AddAttribute(123, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(124, context?.waterwayName)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(125, "\r\n            ");
                rowBuilder.OpenComponent<MudTd>(126);
                rowBuilder.AddAttribute(127, "DataLabel", "Start mpt");
                // Cast to object so the null-conditional result, which is null when context is
                // null, can be passed to AddContent.
                rowBuilder.AddAttribute(128, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(129, (object)context?.startMilePt)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(130, "\r\n            ");
                rowBuilder.OpenComponent<MudTd>(131);
                rowBuilder.AddAttribute(132, "DataLabel", "End mpt");
                rowBuilder.AddAttribute(133, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(134, (object)context?.endMilePt)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(135, "\r\n            ");
                rowBuilder.OpenComponent<MudTd>(136);
                rowBuilder.AddAttribute(137, "DataLabel", "Cost");
                // "C4" formats as currency with four decimals, e.g. 12.5 becomes "$12.5000" under
                // an en-US culture; a null cost renders nothing.
                rowBuilder.AddAttribute(138, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(139, context?.cost?.ToString("C4"))));
                rowBuilder.CloseComponent();
            }));
            builder.AddAttribute(140, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<MudTablePager>(141);
                pagerBuilder.CloseComponent();
            }));
            // Edit-mode row: every column but cost is read-only and disabled, so cost is the only
            // value Save can change.
            builder.AddAttribute(142, "RowEditingTemplate", (RenderFragment<PoolingDayCost>)(context => editBuilder =>
            {
                editBuilder.OpenComponent<MudTd>(143);
                editBuilder.AddAttribute(144, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(145, "DataLabel", "Barge Type");
                editBuilder.AddAttribute(146, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    tdBuilder.OpenComponent<MudTextField<string>>(147);
                    tdBuilder.AddAttribute(148, "ReadOnly", true);
                    tdBuilder.AddAttribute(149, "Disabled", true);
                    tdBuilder.AddAttribute(150, "Value", context.bargeType);
                    tdBuilder.AddAttribute(151, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => context.bargeType = value));
                    tdBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();
                editBuilder.AddMarkupContent(152, "\r\n         ");
                editBuilder.OpenComponent<MudTd>(153);
                editBuilder.AddAttribute(154, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(155, "DataLabel", "River");
                editBuilder.AddAttribute(156, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    tdBuilder.OpenComponent<MudTextField<string>>(157);
                    tdBuilder.AddAttribute(158, "ReadOnly", true);
                    tdBuilder.AddAttribute(159, "Disabled", true);
                    tdBuilder.AddAttribute(160, "Value", context.waterwayName);
                    tdBuilder.AddAttribute(161, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => context.waterwayName = value));
                    tdBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();
                editBuilder.AddMarkupContent(162, "\r\n         ");
                editBuilder.OpenComponent<MudTd>(163);
                editBuilder.AddAttribute(164, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(165, "DataLabel", "Start mpt");
                editBuilder.AddAttribute(166, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    tdBuilder.OpenComponent<MudTextField<decimal>>(167);
                    tdBuilder.AddAttribute(168, "ReadOnly", true);
                    tdBuilder.AddAttribute(169, "Disabled", true);
                    tdBuilder.AddAttribute(170, "Value", context.startMilePt);
                    tdBuilder.AddAttribute(171, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => context.startMilePt = value));
                    tdBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();
                editBuilder.AddMarkupContent(172, "\r\n         ");
                editBuilder.OpenComponent<MudTd>(173);
                editBuilder.AddAttribute(174, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(175, "DataLabel", "End mpt");
                editBuilder.AddAttribute(176, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    tdBuilder.OpenComponent<MudTextField<decimal?>>(177);
                    tdBuilder.AddAttribute(178, "ReadOnly", true);
                    tdBuilder.AddAttribute(179, "Disabled", true);
                    tdBuilder.AddAttribute(180, "Value", context.endMilePt);
                    tdBuilder.AddAttribute(181, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (decimal? value) => context.endMilePt = value));
                    tdBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();
                editBuilder.AddMarkupContent(182, "\r\n         ");
                editBuilder.OpenComponent<MudTd>(183);
                editBuilder.AddAttribute(184, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                editBuilder.AddAttribute(185, "DataLabel", "Cost");
                editBuilder.AddAttribute(186, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    // Editable cost field; changes are written straight into the row object, which
                    // is why cancel must restore from elementBeforeEdit.
                    tdBuilder.OpenComponent<MudTextField<decimal?>>(187);
                    tdBuilder.AddAttribute(188, "Value", context.cost);
                    tdBuilder.AddAttribute(189, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (decimal? value) => context.cost = value));
                    tdBuilder.CloseComponent();
                }));
                editBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(190, "\r\n ");

            // The add button is rendered only for the two admin roles; view-only users never see
            // it.
            builder.OpenComponent<AuthorizeView>(191);
            builder.AddAttribute(192, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
            builder.AddAttribute(193, "ChildContent", (RenderFragment<AuthenticationState>)(context => fabBuilder =>
            {
                fabBuilder.OpenComponent<MudFab>(194);
                fabBuilder.AddAttribute(195, "Disabled", isAddDisabled);
                fabBuilder.AddAttribute(196, "Title", "Add New Cost");
                fabBuilder.AddAttribute(197, "Style", "position:fixed; bottom:70px;right:20px");
                fabBuilder.AddAttribute(198, "Color", Color.Secondary);
                fabBuilder.AddAttribute(199, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDialog));
                fabBuilder.AddAttribute(200, "StartIcon", Icons.Material.Filled.Add);
                fabBuilder.AddAttribute(201, "Size", Size.Small);
                fabBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Export is hidden while loading and exports exactly the rows in the current filter.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<PoolingDayCost>>(202);
                builder.AddAttribute(203, "FileName", "Hold For Loading Day Cost");
                builder.AddAttribute(204, "Data", poolingDayCostFilter);
                builder.CloseComponent();
            }
        }
        #endregion


        #region Initialization


        /// <summary>
        /// Grants edit rights to the admin roles, then starts loading the data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState;
            user = authState?.User;
            if (user is not null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = true;
                }
            }
            // InitializeVars is async void, so this method returns before loading ends; the page
            // redraws when InitializeVars calls StateHasChanged itself.
            InitializeVars();
        }
        private async void InitializeVars()
        {
            try
            {
                _loading = true;
                // GetAllPoolingDayCosts catches its own errors and returns an empty list, so an
                // API failure there does not reach the catch below.
                poolingDayCost = await GetAllPoolingDayCosts();
                bargeTypes = await api.GetBargeTypes();
                rivers = await api.GetAllRivers();
                // Years are ordered as strings, which matches numeric order for equal-length
                // years, e.g. "2025" before "2024".
                years = poolingDayCost?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString()).ToList();
                maxYear = poolingDayCost?.Max(x => x.year.ToString());
                selectedYear = maxYear;
                selectedRiver = "AllRivers";
                // Initial view: latest year, all rivers, sorted by barge type, then river code,
                // then start mile point.
                poolingDayCostFilter = poolingDayCost?.Where(x => x.year.ToString() == maxYear).OrderBy(x => x.bargeType).ThenBy(x => x.riverCode).ThenBy(x => x.startMilePt).ToList();
                // After a successful add, the new row is located in the current year's rows and
                // marked to show the success banner.
                if ((newPoolingDayCostId != null) && (newPoolingDayCostId != Guid.Empty))
                {
                    rowToEdit = poolingDayCostFilter.Where(x => x.id == newPoolingDayCostId).FirstOrDefault();
                    rowToEdit.showSavedFailure = false;
                    rowToEdit.showSavedSuccess = true;
                }
                // An empty id from the dialog shows the failure banner, with barge type and river
                // cleared from rowToEdit.
                if(newPoolingDayCostId == Guid.Empty)
                {
                    rowToEdit.showSavedFailure=true;
                    rowToEdit.showSavedSuccess = false;
                    rowToEdit.bargeType = null;
                    rowToEdit.waterwayName = null;
                }
                _loading = false;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                _loading = false;
                Snackbar.Add($"Loading the hold for loading day costs failed: {ex.Message}", Severity.Error);
                StateHasChanged();
            }
        }
        #endregion


        /// <summary>
        /// Refilters on river within the selected year and clears any banner; unlike the year
        /// change, this filter keeps the list's existing order.
        /// </summary>
        private void OnValueChanged(string selected)
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            selectedRiver = selected;
            if (selectedRiver == "AllRivers")
            {
                poolingDayCostFilter = poolingDayCost?.Where(x => x.year.ToString() == selectedYear).ToList();
            }
            else
            {
                // Compares the river code as a string against the select value, which is a
                // riverCode or the "AllRivers" sentinel.
                poolingDayCostFilter = poolingDayCost?.Where(x => x.year.ToString() == selectedYear).Where(x => x.riverCode.ToString() == selectedRiver).ToList();
            }
        }


        /// <summary>
        /// Wraps the API call so a failure is reported in a snackbar and yields an empty list
        /// instead of an exception.
        /// </summary>
        private async Task<List<CostStandards.Client.Models.Cost.PoolingDayCost>> GetAllPoolingDayCosts()
        {
            List<CostStandards.Client.Models.Cost.PoolingDayCost> poolingDayCost = new List<CostStandards.Client.Models.Cost.PoolingDayCost>();
            try
            {
                poolingDayCost = await api.GetAllPoolingDayCosts();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Loading the hold for loading day costs failed: {ex.Message}", Severity.Error);
            }
            return poolingDayCost;
        }
        /// <summary>
        /// Called when a row enters edit mode; it makes that row rowToEdit, clears any banner,
        /// snapshots its cost and disables adding while the edit is open.
        /// </summary>
        private void BackupItem(object element)
        {
            rowToEdit = (PoolingDayCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            elementBeforeEdit = new()
            {
                cost = ((CostStandards.Client.Models.Cost.PoolingDayCost)element).cost,
            };
            isAddDisabled = true;
            StateHasChanged();
        }
        /// <summary>
        /// Called on cancel; restores only the cost, since no other column is editable, and
        /// re-enables the add button.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((CostStandards.Client.Models.Cost.PoolingDayCost)element).cost = elementBeforeEdit?.cost;
            isAddDisabled = false;
            StateHasChanged();
        }
        /// <summary>
        /// Marks rows that already have an id as an update, stamps the current user's email and
        /// upserts through the API; the returned success flag picks which banner rowToEdit shows.
        /// </summary>
        private async Task Save(CostStandards.Client.Models.Cost.PoolingDayCost obj)
        {
            if (obj.id != Guid.Empty)
            {
                obj.action = "UPDATE";
            }
            obj.userEmail = State?.GetCurrentUser()?.email;
            var isSaved = await api.UpsertPoolingDayCost(obj);
            rowToEdit.showSavedFailure = !isSaved;
            rowToEdit.showSavedSuccess = isSaved;
            isAddDisabled = false;
            StateHasChanged();
        }
        /// <summary>
        /// Switching year resets the river filter to all rivers and recomputes rights: admins may
        /// edit only when the latest year is selected, and adding is disabled for every other year.
        /// </summary>
        void SelectedYearChange(string year)
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            selectedYear = year;
            // Cleared before the role check so that non-admin users end with no edit rights.
            _canUsrEdit = false;
            selectedRiver = "AllRivers";
            poolingDayCostFilter = poolingDayCost?.Where(x => x.year.ToString() == year).OrderBy(x => x.bargeType).ThenBy(x => x.riverCode).ThenBy(x => x.startMilePt).ToList();
            if (user is not null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }
            isAddDisabled = selectedYear != maxYear;
        }

        // Dialog section
        private async Task OpenDialog()
        {
            // Passes the barge type and river lists loaded earlier, plus the selected year, into
            // the add dialog.
            DialogParameters<CmpAddPoolingDayCost> parameters = new()
            {
                { x => x.bargeTypeList, bargeTypes },
                { z => z.riverList, rivers },
                { x => x.selectedYear, selectedYear }
            };
            // Escape and backdrop clicks are disabled, so the dialog closes only through its own
            // actions.
            DialogOptions options = new()
            {
                CloseOnEscapeKey = false,
                BackdropClick = false,
                NoHeader = false,
                FullWidth = true,
                MaxWidth = MaxWidth.ExtraLarge
            };
            var dialog = await DialogService.ShowAsync<CmpAddPoolingDayCost>("Add new pooling day cost", parameters, options);
            var result = await dialog.Result;
            if (!result.Canceled)
            {
                // The dialog's result data is parsed as the new row's Guid; the page then reloads
                // everything, and InitializeVars uses this id to choose the banner.
                newPoolingDayCostId = Guid.Parse(result.Data.ToString());
                InitializeVars();
            }
        }


    }
}
