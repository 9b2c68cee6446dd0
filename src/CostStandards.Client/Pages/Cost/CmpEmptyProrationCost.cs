/*
 * Shows empty proration cost records for one year in an expandable MudTable and lets admin-role
 * users edit and save a record's cost values. OnInitializedAsync decides edit rights from the
 * user's roles, then InitializeVars loads every record from the API, builds the year list and
 * filters to the latest year. Clicking a row toggles its detail panel. The edit button copies the
 * record's values into elementBeforeEdit and makes it selectedModelForEdit. Text fields then write
 * parsed decimals straight into that record, Save upserts it through the API, and Cancel copies
 * the backup values back.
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
using System.Reflection;
using System.Security.Claims;
using System.Text.RegularExpressions;
namespace CostStandards.Client.Pages.Cost
{
    /// <summary>
    /// All three roles may open the page, but only COST_STANDARDS_ADMIN and ADMINISTRATOR are given
    /// edit rights in OnInitializedAsync and SelectedYearChange.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/EmptyProration")]
    public class CmpEmptyProrationCost : ComponentBase
    {
        [CascadingParameter] private Task<AuthenticationState>? authenticationState { get; set; }
        [Inject] private UserState State { get; set; } = default!;
        [Inject] private ApiManagerService api { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        /// <summary>
        /// Holds every record returned by the API across all years. It is null if the API returns
        /// null.
        /// </summary>
        private List<EmptyProrationCost>? emptyProrationCosts = new List<EmptyProrationCost>();
        /// <summary>
        /// Holds the records for the selected year. This list is what the table and the export
        /// component are bound to.
        /// </summary>
        private List<EmptyProrationCost> filterEmptyProrationCosts = new List<EmptyProrationCost>();
        /// <summary>
        /// Names of properties left out of the detail grid, taken from the model's static list in
        /// InitializeVars.
        /// </summary>
        private List<string> propertiesToHide = new List<string>();
        /// <summary>
        /// Distinct years as strings, newest first, feeding the year picker in the page header.
        /// </summary>
        private List<string> years = new List<string>();
        private string? selectedYear { get; set; }
        /// <summary>
        /// The largest year string in the data. Editing is allowed only while this year is
        /// selected.
        /// </summary>
        private string? maxYear { get; set; }
        /// <summary>
        /// Starts as a blank instance, so the Cancel call made by the first EditButtonClick has a
        /// harmless target.
        /// </summary>
        private EmptyProrationCost selectedModelForEdit = new EmptyProrationCost();
        private ClaimsPrincipal? user;
        private bool _loading;
        private bool _canUsrEdit;
        /// <summary>
        /// Snapshot of the edited record's cost values and id. It is null until the first edit and
        /// is used by Cancel and cleanUpDisplayGrid to restore values.
        /// </summary>
        private EmptyProrationCost? elementBeforeEdit;

        /// <summary>
        /// The render tree is built by hand. Each call site has a fixed sequence number so Blazor's
        /// diff can match frames between renders: 1–11 header, 13–22 table, 23–48 column headers,
        /// 49–92 rows, 93–181 child rows and details, 182–184 export.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");
            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.SwapVert);
            builder.AddAttribute(3, "Title", "Empty Proration Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            // A year picked in the header re-filters the table and recomputes edit rights through
            // SelectedYearChange.
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, year => SelectedYearChange(year)));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Empty Proration Audit");
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditEmptyProration");
            builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
            builder.CloseComponent();

            builder.OpenComponent<MudTable<EmptyProrationCost>>(13);
            builder.AddAttribute(14, "SortLabel", "Sort By");
            builder.AddAttribute(15, "Items", filterEmptyProrationCosts);
            builder.AddAttribute(16, "Hover", true);
            builder.AddAttribute(17, "Elevation", 3);
            builder.AddAttribute(18, "Loading", _loading);
            builder.AddAttribute(19, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(20, "Dense", true);
            builder.AddAttribute(21, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<EmptyProrationCost>>(this, RowClick));
            builder.AddAttribute(22, "HeaderContent", (RenderFragment)RenderHeader);
            // The lambda's first parameter is the record and the second is the render tree
            // builder, despite their names. RenderRow and RenderChildRow receive them in the order
            // builder, record.
            builder.AddAttribute(49, "RowTemplate", (RenderFragment<EmptyProrationCost>)(context => row => RenderRow(row, context)));
            builder.AddAttribute(93, "ChildRowContent", (RenderFragment<EmptyProrationCost>)(context => row => RenderChildRow(row, context)));
            builder.CloseComponent();

            // The export is left out while loading so it never receives the list before
            // InitializeVars fills it.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<EmptyProrationCost>>(182);
                builder.AddAttribute(183, "FileName", "Empty Proration Cost");
                builder.AddAttribute(184, "Data", filterEmptyProrationCosts);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Three sortable columns plus one empty header cell over the edit-button column, four
        /// columns in all. RenderChildRow's colspan depends on this count.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            RenderSortableHeader(builder, 23, x => x.districtNumber, "District Number");
            RenderSortableHeader(builder, 31, x => x.totalCostJOHUp, "Total Cost JOH Up");
            RenderSortableHeader(builder, 39, x => x.variableCostJOHUp, "Variable Cost JOH Up");
            builder.OpenComponent<MudTh>(47);
            builder.AddAttribute(48, "Style", "background-color:" + Colors.BlueGray.Lighten3 + ";");
            builder.CloseComponent();
        }

        /// <summary>
        /// Each call uses seven consecutive sequence numbers, from sequence to sequence + 6.
        /// Callers therefore space their starting numbers eight apart (23, 31, 39) so the ranges
        /// never overlap.
        /// </summary>
        private static void RenderSortableHeader(RenderTreeBuilder builder, int sequence, Func<EmptyProrationCost, object?> sortBy, string title)
        {
            builder.OpenComponent<MudTh>(sequence);
            builder.AddAttribute(sequence + 1, "Style", "background-color:" + Colors.BlueGray.Lighten3 + ";");
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(th =>
            {
                th.OpenComponent<MudTableSortLabel<EmptyProrationCost>>(sequence + 3);
                th.AddAttribute(sequence + 4, "SortBy", sortBy);
                th.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(label => label.AddContent(sequence + 6, title)));
                th.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderRow(RenderTreeBuilder builder, EmptyProrationCost context)
        {
            // The two branches differ in the arrow icon, a drop-down arrow when expanded and a
            // left arrow when collapsed. They use separate sequence ranges, so switching between
            // them replaces the cell rather than patching it.
            if (context.showDetails)
            {
                builder.OpenComponent<MudTd>(50);
                builder.AddAttribute(51, "Style", context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white");
                builder.AddAttribute(52, "DataLabel", "District Number");
                builder.AddAttribute(53, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudIcon>(54);
                    td.AddAttribute(55, "Icon", Icons.Material.Filled.ArrowDropDown);
                    td.AddAttribute(56, "Size", Size.Small);
                    td.AddAttribute(57, "Color", Color.Secondary);
                    td.CloseComponent();
                    td.AddContent(58, context.districtNumber);
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudTd>(59);
                builder.AddAttribute(60, "Style", context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white;");
                builder.AddAttribute(61, "DataLabel", "District Number");
                builder.AddAttribute(62, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudIcon>(63);
                    td.AddAttribute(64, "Icon", Icons.Material.Filled.ArrowLeft);
                    td.AddAttribute(65, "Size", Size.Small);
                    td.AddAttribute(66, "Color", Color.Primary);
                    td.CloseComponent();
                    td.AddContent(67, context.districtNumber);
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTd>(68);
            builder.AddAttribute(69, "Style", context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white;");
            builder.AddAttribute(70, "DataLabel", "Total Cost JOH Up");
            // Formats as currency with four decimals. A null value renders nothing because the
            // null-conditional yields null.
            builder.AddAttribute(71, "ChildContent", (RenderFragment)(td => td.AddContent(72, context.totalCostJOHUp?.ToString("C4"))));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(74);
            builder.AddAttribute(75, "Style", context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white;");
            builder.AddAttribute(76, "DataLabel", "Variable Cost JOH Up");
            builder.AddAttribute(77, "ChildContent", (RenderFragment)(td => td.AddContent(78, context.variableCostJOHUp?.ToString("C4"))));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(80);
            builder.AddAttribute(81, "Style", context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white;");
            builder.AddAttribute(82, "DataLabel", "");
            builder.AddAttribute(83, "ChildContent", (RenderFragment)(td =>
            {
                // The edit button appears only on an expanded row, for a user with edit rights,
                // and only while that row is not already in edit mode. This also keeps
                // EditButtonClick from being called on the record already being edited.
                if (context.showDetails && _canUsrEdit && !context.showEdit)
                {
                    td.OpenComponent<MudTooltip>(84);
                    td.AddAttribute(85, "Text", "Edit mode");
                    td.AddAttribute(86, "Arrow", true);
                    td.AddAttribute(87, "ChildContent", (RenderFragment)(tip =>
                    {
                        tip.OpenComponent<MudIconButton>(88);
                        tip.AddAttribute(89, "Icon", Icons.Material.Filled.Edit);
                        tip.AddAttribute(90, "Color", Color.Secondary);
                        tip.AddAttribute(91, "Size", Size.Small);
                        tip.AddAttribute(92, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditButtonClick(context)));
                        tip.CloseComponent();
                    }));
                    td.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders nothing for collapsed rows. The single cell spans the table's four columns.
        /// </summary>
        private void RenderChildRow(RenderTreeBuilder builder, EmptyProrationCost context)
        {
            if (!context.showDetails) return;
            builder.OpenComponent<MudTr>(94);
            builder.AddAttribute(95, "ChildContent", (RenderFragment)(tr =>
            {
                tr.OpenElement(96, "td");
                tr.AddAttribute(97, "colspan", "4");
                tr.OpenComponent<MudPaper>(98);
                tr.AddAttribute(99, "Class", "pa-4");
                tr.AddAttribute(100, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                tr.AddAttribute(101, "ChildContent", (RenderFragment)(paper => RenderDetails(paper, context)));
                tr.CloseComponent();
                tr.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A success alert takes precedence over a failure alert. Save sets both flags and Cancel
        /// clears them.
        /// </summary>
        private void RenderDetails(RenderTreeBuilder builder, EmptyProrationCost context)
        {
            if (context.showSavedSuccess)
            {
                builder.OpenComponent<MudAlert>(102);
                builder.AddAttribute(103, "Severity", Severity.Success);
                builder.AddAttribute(104, "Dense", true);
                builder.AddAttribute(105, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(106, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddContent(107, context.districtNumber);
                    alert.AddMarkupContent(108, " Empty Proration Cost Saved Successfully");
                }));
                builder.CloseComponent();
            }
            else if (context.showSavedFailure)
            {
                builder.OpenComponent<MudAlert>(109);
                builder.AddAttribute(110, "Severity", Severity.Error);
                builder.AddAttribute(111, "Dense", true);
                builder.AddAttribute(112, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(113, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddContent(114, context.districtNumber);
                    alert.AddMarkupContent(115, " Empty Proration Cost Save Failed");
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudGrid>(116);
            builder.AddAttribute(117, "Spacing", 1);
            builder.AddAttribute(118, "ChildContent", (RenderFragment)(grid => RenderProperties(grid, context)));
            builder.CloseComponent();

            // Save takes no argument and acts on selectedModelForEdit. That is the same object as
            // this row's record because EditButtonClick assigned the record itself when turning on
            // showEdit.
            if (context.showEdit && context.showDetails)
            {
                builder.OpenComponent<MudStack>(159);
                builder.AddAttribute(160, "AlignItems", AlignItems.End);
                builder.AddAttribute(161, "Spacing", 2);
                builder.AddAttribute(162, "Row", true);
                builder.AddAttribute(163, "Justify", Justify.FlexEnd);
                builder.AddAttribute(164, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudButton>(165);
                    stack.AddAttribute(166, "Variant", Variant.Filled);
                    stack.AddAttribute(167, "Size", Size.Small);
                    stack.AddAttribute(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel(context)));
                    stack.AddAttribute(169, "StartIcon", Icons.Material.Filled.Cancel);
                    stack.AddAttribute(170, "Color", Color.Secondary);
                    stack.AddAttribute(171, "ChildContent", (RenderFragment)(button => button.AddContent(172, "Cancel")));
                    stack.CloseComponent();

                    stack.OpenComponent<MudButton>(174);
                    stack.AddAttribute(175, "Variant", Variant.Filled);
                    stack.AddAttribute(176, "Size", Size.Small);
                    stack.AddAttribute(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save()));
                    stack.AddAttribute(178, "StartIcon", Icons.Material.Filled.Save);
                    stack.AddAttribute(179, "Color", Color.Secondary);
                    stack.AddAttribute(180, "ChildContent", (RenderFragment)(button => button.AddContent(181, "Save")));
                    stack.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Reflection lists every public property of the record's runtime type except the hidden
        /// names. Each property becomes a half-width cell on larger screens and a full-width cell
        /// on extra-small screens. In edit mode the cell holds a text field; otherwise it holds a
        /// label and a formatted value.
        /// </summary>
        private void RenderProperties(RenderTreeBuilder builder, EmptyProrationCost context)
        {
            foreach (PropertyInfo prop in context.GetType().GetProperties())
            {
                if (!propertiesToHide.Contains(prop.Name))
                {
                    // Read once per property per render. GetPropValue gives an empty string for
                    // null or missing values.
                    string? propValue = GetPropValue(context, prop.Name);
                    builder.OpenComponent<MudItem>(119);
                    builder.AddAttribute(120, "lg", 6);
                    builder.AddAttribute(121, "md", 6);
                    builder.AddAttribute(122, "sm", 6);
                    builder.AddAttribute(123, "xs", 12);
                    builder.AddAttribute(124, "ChildContent", (RenderFragment)(item =>
                    {
                        if (context.showEdit && context.showDetails)
                        {
                            item.OpenComponent<MudGrid>(125);
                            item.AddAttribute(126, "Spacing", 0);
                            item.AddAttribute(127, "ChildContent", (RenderFragment)(grid =>
                            {
                                grid.OpenComponent<MudItem>(128);
                                grid.AddAttribute(129, "xs", 8);
                                grid.AddAttribute(130, "ChildContent", (RenderFragment)(field =>
                                {
                                    field.OpenComponent<MudTextField<string>>(131);
                                    field.AddAttribute(132, "Label", GetFriendlyName(prop.Name));
                                    field.AddAttribute(133, "Margin", Margin.Dense);
                                    field.AddAttribute(134, "Variant", Variant.Text);
                                    // With Immediate set, each change reaches OnTextChangeHandler,
                                    // which writes into selectedModelForEdit rather than the row's
                                    // own record. The two are the same object while the row is in
                                    // edit mode.
                                    field.AddAttribute(135, "TextChanged", EventCallback.Factory.Create<string>(this, newText => OnTextChangeHandler(newText, prop)));
                                    field.AddAttribute(136, "Immediate", true);
                                    field.AddAttribute(137, "Value", propValue);
                                    // This updates only the captured local. On the next render,
                                    // propValue is read again from the model, so the field shows
                                    // what OnTextChangeHandler stored.
                                    field.AddAttribute(138, "ValueChanged", EventCallback.Factory.Create<string>(this, value => propValue = value));
                                    field.CloseComponent();
                                }));
                                grid.CloseComponent();
                            }));
                            item.CloseComponent();
                            return;
                        }
                        item.OpenComponent<MudGrid>(139);
                        item.AddAttribute(140, "Spacing", 0);
                        item.AddAttribute(141, "ChildContent", (RenderFragment)(grid =>
                        {
                            grid.OpenComponent<MudItem>(142);
                            grid.AddAttribute(143, "xs", 8);
                            grid.AddAttribute(144, "ChildContent", (RenderFragment)(label =>
                            {
                                label.OpenComponent<MudText>(145);
                                label.AddAttribute(146, "Typo", Typo.body1);
                                label.AddAttribute(147, "ChildContent", (RenderFragment)(text =>
                                {
                                    text.AddContent(148, GetFriendlyName(prop.Name));
                                    text.AddContent(149, ":");
                                }));
                                label.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(151);
                            grid.AddAttribute(152, "xs", 3);
                            grid.AddAttribute(153, "ChildContent", (RenderFragment)(value =>
                            {
                                value.OpenComponent<MudText>(154);
                                value.AddAttribute(155, "Typo", Typo.body1);
                                value.AddAttribute(156, "Align", Align.Right);
                                // Non-numeric values such as the id or a flag show as "-". Numeric
                                // values show as currency.
                                value.AddAttribute(157, "ChildContent", (RenderFragment)(text => text.AddContent(158, FormatPropertyValue(prop?.GetValue(context)))));
                                value.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Awaits the cascading authentication state, which the null-forgiving operator assumes is
        /// present. Edit rights start as true for the two admin roles, which matches the latest
        /// year that InitializeVars selects.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState!;
            user = authState?.User;
            if(user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = true;
                }
            }
            // InitializeVars is async void, so this call is not awaited. The StateHasChanged below
            // renders the loading state, and InitializeVars calls StateHasChanged again once the
            // data has arrived.
            InitializeVars();
            
            StateHasChanged();
        }
        /// <summary>
        /// Restores the given record from the backup, then clears the flags on
        /// selectedModelForEdit. That is the same record when called from EditButtonClick or the
        /// Cancel button, but not necessarily from cleanUpDisplayGrid.
        /// </summary>
        private void Cancel(EmptyProrationCost canceledRecord)
        {
            ResetItemToOriginalValues(canceledRecord);
            selectedModelForEdit!.showSavedFailure = false;
            selectedModelForEdit.showSavedSuccess = false;
            selectedModelForEdit!.showEdit = false;
        }
        /// <summary>
        /// Convert.ToDecimal parses with the current culture. For example "12.5" stores 12.5m in an
        /// en-US culture, while "" or "abc" throws and the property is set to null. The value is
        /// written by reflection into selectedModelForEdit.
        /// </summary>
        public void OnTextChangeHandler(string value, PropertyInfo prop)
        {
            try
            {
                prop!.SetValue(selectedModelForEdit, Convert.ToDecimal(value));
            }
            catch (Exception)
            {
                prop!.SetValue(selectedModelForEdit, null);
            }
            StateHasChanged();
        }
        /// <summary>
        /// An empty id leaves action unchanged, so only records that already have an id are marked
        /// UPDATE. On success, elementBeforeEdit becomes a reference to the saved record itself, so
        /// a later Cancel copies its own values back and the saved values stay.
        /// </summary>
        private async Task Save()
        {
            if(selectedModelForEdit.id != Guid.Empty)
            {
                selectedModelForEdit.action = "UPDATE";
            }
            selectedModelForEdit.userEmail = State?.GetCurrentUser()?.email;
            var success = await api.UpsertEmptyProrationCost(selectedModelForEdit);
            selectedModelForEdit.showSavedFailure = !success;
            selectedModelForEdit.showSavedSuccess = success;
            selectedModelForEdit!.showEdit = false;
            selectedModelForEdit!.showDetails = true;
            if (success) elementBeforeEdit = selectedModelForEdit;
            StateHasChanged();
        }
        /// <summary>
        /// Exceptions from the API call are caught inside GetAllEmptyProrationCosts, so this async
        /// void method is not expected to throw there. For an empty list, Max over strings returns
        /// null, the filter matches nothing, and the table shows no rows.
        /// </summary>
        private async void InitializeVars()
        {
            _loading = true;
            propertiesToHide = EmptyProrationCost.propertiesToHide;
            emptyProrationCosts = await GetAllEmptyProrationCosts();
            // For example, records for 2022, 2023 and 2023 give ["2023", "2022"].
            years = emptyProrationCosts?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString()).ToList()!;
            maxYear = emptyProrationCosts?.Max(x => x.year.ToString());
            selectedYear = maxYear!;
            filterEmptyProrationCosts = emptyProrationCosts?.Where(x => x.year.ToString() == maxYear).ToList()!;
            _loading = false;
            StateHasChanged();
        }
        /// <summary>
        /// Finds the property by name, ignoring case, and returns its value's ToString(). It
        /// returns "" when the property is missing, the value is null, or reading it throws.
        /// </summary>
        public string GetPropValue(object source, string propertyName)
        {
            try
            {
                var propInfo = source.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
                if (propInfo != null && propInfo.GetValue(source) != null) return propInfo?.GetValue(source)?.ToString();
            }
            catch (Exception)
            {
                return "";
            }
            return "";
        }
        /// <summary>
        /// Returns the API result, which may be null, or an empty list if the call throws. In that
        /// case the error message is also shown in a snackbar.
        /// </summary>
        private async Task<List<EmptyProrationCost>?> GetAllEmptyProrationCosts()
        {
            List<EmptyProrationCost>? emptyProrationCosts = new List<EmptyProrationCost>();
            try
            {
                emptyProrationCosts = await api.GetAllEmptyProrationCosts();
            }
            catch (Exception e)
            {
                Snackbar.Add($"Loading the empty proration costs failed: {e.Message}", Severity.Error);
            }
            return emptyProrationCosts;
        }

        /// <summary>
        /// The order matters. Cancel first restores the previously edited record while
        /// elementBeforeEdit still holds that record's values. Then the clicked record becomes the
        /// selection with showEdit on, and BackupItem snapshots its values before any typing
        /// changes them. On the first click, Cancel only writes nulls into the blank starting
        /// instance.
        /// </summary>
        private void EditButtonClick(EmptyProrationCost clickedRecord)
        {
            Cancel(selectedModelForEdit);
            selectedModelForEdit!.showEdit = false;
            selectedModelForEdit = clickedRecord;
            selectedModelForEdit!.showEdit = !selectedModelForEdit!.showEdit;
            BackupItem(clickedRecord);
        }
        /// <summary>
        /// Toggles the clicked row's detail panel. A click with no item does nothing.
        /// </summary>
        private void RowClick(TableRowClickEventArgs<EmptyProrationCost> clickedRecord)
        {
            if(clickedRecord?.Item != null)
            {
                try
                {
                    clickedRecord.Item.showDetails = !clickedRecord.Item.showDetails;
                }
                catch (Exception)
                {
                }

            }
        }
        /// <summary>
        /// Any value whose string parses as a double is shown as currency with four decimals, for
        /// example 1.5m becomes "$1.5000" in an en-US culture. Null and non-numeric values, such as
        /// "True", become "-".
        /// </summary>
        private string FormatPropertyValue(object? propValue)
        {
            if (!Double.TryParse(propValue?.ToString(), out double numPropValue)) return "-";
            return numPropValue.ToString("C4");
        }
        /// <summary>
        /// The regex puts a space before each capitalized word, uppercase run or digit run that is
        /// not at the start of the name. Tracing "totalCostJOHUp" gives "total Cost JOH Up", which
        /// becomes "Total Cost JOH Up". "JOHU" backtracks to "JOH" because the lookahead needs "Up"
        /// to follow.
        /// </summary>
        private string GetFriendlyName(string propName)
        {
            string str = "";
            str = Regex.Replace(propName, "(?<a>(?<!^)((?:[A-Z][a-z])|(?:(?<!^[A-Z]+)[A-Z0-9]+(?:(?=[A-Z][a-z])|$))|(?:[0-9]+)))", " ${a}");
            str = ToUpperCase(str);
            return str ?? "";
        }
        /// <summary>
        /// Only the first character is upper-cased; the rest is left as it is. Null or empty input
        /// gives an empty string.
        /// </summary>
        public string ToUpperCase(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            char[] chars = s.ToCharArray();
            chars[0] = char.ToUpper(chars[0]);
            return new string(chars);
        }
        /// <summary>
        /// Copies the eight cost values and the id into a new instance. No other field is copied,
        /// and the cast throws for any other type.
        /// </summary>
        private void BackupItem(object element)
        {
            elementBeforeEdit = new EmptyProrationCost
            {
                totalCostJOHUp = ((EmptyProrationCost)element).totalCostJOHUp,
                totalCostJOHDown = ((EmptyProrationCost)element).totalCostJOHDown,
                totalCostJCHUp = ((EmptyProrationCost)element).totalCostJCHUp,
                totalCostJCHDown = ((EmptyProrationCost)element).totalCostJCHDown,
                variableCostJOHUp = ((EmptyProrationCost)element).variableCostJOHUp,
                variableCostJOHDown = ((EmptyProrationCost)element).variableCostJOHDown,
                variableCostJCHUp = ((EmptyProrationCost)element).variableCostJCHUp,
                variableCostJCHDown = ((EmptyProrationCost)element).variableCostJCHDown,
                id = ((EmptyProrationCost)element).id
            };
        }
        /// <summary>
        /// Writes the eight cost values back from the backup; the id is not touched. If no backup
        /// exists yet, all eight values become null.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
                ((EmptyProrationCost)element).totalCostJOHUp = elementBeforeEdit?.totalCostJOHUp;
                ((EmptyProrationCost)element).totalCostJOHDown = elementBeforeEdit?.totalCostJOHDown;
                ((EmptyProrationCost)element).totalCostJCHUp = elementBeforeEdit?.totalCostJCHUp;
                ((EmptyProrationCost)element).totalCostJCHDown = elementBeforeEdit?.totalCostJCHDown;
                ((EmptyProrationCost)element).variableCostJOHUp = elementBeforeEdit?.variableCostJOHUp;
                ((EmptyProrationCost)element).variableCostJOHDown = elementBeforeEdit?.variableCostJOHDown;
                ((EmptyProrationCost)element).variableCostJCHUp = elementBeforeEdit?.variableCostJCHUp;
                ((EmptyProrationCost)element).variableCostJCHDown = elementBeforeEdit?.variableCostJCHDown;                
        }
        /// <summary>
        /// Edit rights are recomputed on every change. For example, with maxYear "2023", choosing
        /// "2022" leaves _canUsrEdit false even for an administrator.
        /// </summary>
        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            _canUsrEdit = false;
            filterEmptyProrationCosts = emptyProrationCosts?.Where(x => x.year.ToString() == year).ToList()!;
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }
            // Runs over the newly filtered list, so only the new year's rows are collapsed and
            // reset.
            cleanUpDisplayGrid();           
        }

        /// <summary>
        /// Collapses every row and leaves edit mode. A row whose id matches the backup is restored
        /// from it, undoing unsaved typing before the row is shown again.
        /// </summary>
        private void cleanUpDisplayGrid()
        {
            foreach (EmptyProrationCost prorationCost in filterEmptyProrationCosts)
            {
                prorationCost.showDetails = false;
                prorationCost.showEdit = false;
                if (prorationCost.id == elementBeforeEdit?.id)
                {
                    Cancel(prorationCost);
                }
            }
        }
    }
}
