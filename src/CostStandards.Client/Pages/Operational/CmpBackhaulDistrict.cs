/*
 * Razor-built page that loads every backhaul district record once from the API service and shows
 * it in a sortable, paged table with a district dropdown filter and an export button.
 * OnInitializedAsync fetches through GetAllBackhaulDistricts, which reports failures in a snackbar
 * and then returns an empty list. The result is kept in allBackhaulDistricts, and
 * filteredBackhaulDistricts starts as a copy of it. Choosing a dropdown entry runs OnValueChanged,
 * which rebuilds the filtered list from the full list. The table and the export component both
 * read that filtered list on the next render.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.Operational;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Extensions;
using MudBlazor.Utilities;
using System.Net.Http.Json;
using System.Security.Claims;
using Formatting = Newtonsoft.Json.Formatting;

namespace CostStandards.Client.Pages.Operational
{
    /// <summary>
    /// The comma-separated Roles value lets a user holding any one of the three roles open the
    /// page.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/BackhaulDistrict")]
    public class CmpBackhaulDistrict : ComponentBase
    {

        [Inject]
        private UserState State { get; set; }

        [Inject]
        private ApiManagerService api { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Stays true for the whole initial load: the table shows its progress bar and the export
        /// component is hidden.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Holds the complete fetch and is never narrowed. Filtering always starts from this list,
        /// so choosing "ALL" again after a narrow filter brings every row back.
        /// </summary>
        private List<BackhaulDistrict>? allBackhaulDistricts = new List<BackhaulDistrict>();
        private List<BackhaulDistrict>? filteredBackhaulDistricts = new List<BackhaulDistrict>();
        /// <summary>
        /// Written by both the select's ValueChanged and TextChanged callbacks, and passed back to
        /// the select as its Text.
        /// </summary>
        string selectedDistrict;
        private UnitTowBoatCost rowToEdit = new UnitTowBoatCost();
        private UnitTowBoatCost elementBeforeEdit;
        private ClaimsPrincipal user;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sets a grey background on the header row of every MudTable on the page.
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");
            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M3,11c0,2.45,1.76,4.47,4.08,4.91l-1.49-1.49L7,13l4,4.01L7,21l-1.41-1.41l1.58-1.58l0-0.06C3.7,17.54,1,14.58,1,11 c0-3.870,3.13-7,7-7h3v2H8C5.24,6,3,8.24,3,11z\"/><path d=\"M22,11V4h-9v7H22z M20,9h-5V6h5V9z\"/><rect height=\"7\" width=\"9\" x=\"13\" y=\"13\"/></g></g>".Replace("3.870", "3.87"));
            builder.AddAttribute(3, "Title", "Backhaul District");
            builder.AddAttribute(4, "HasYearSelection", false);
            builder.AddAttribute(5, "HasRightIcon", false);
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n\r\n\r\n");

            builder.OpenComponent<MudPaper>(7);
            builder.AddAttribute(8, "Class", "pa-4 mb-4");
            builder.AddAttribute(9, "Elevation", 3);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudGrid>(11);
                paperBuilder.AddAttribute(12, "Spacing", 2);
                paperBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(14);
                    gridBuilder.AddAttribute(15, "xs", 12);
                    gridBuilder.AddAttribute(16, "md", 4);
                    gridBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudSelect<string>>(18);
                        itemBuilder.AddAttribute(19, "Label", "Select District");
                        itemBuilder.AddAttribute(20, "Dense", true);
                        itemBuilder.AddAttribute(21, "Margin", Margin.Dense);
                        itemBuilder.AddAttribute(22, "AnchorOrigin", Origin.BottomCenter);
                        itemBuilder.AddAttribute(23, "Variant", Variant.Outlined);
                        // Blazor re-renders this component after the callback, so the table picks
                        // up the new filtered list without an explicit StateHasChanged.
                        itemBuilder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
                        itemBuilder.AddAttribute(25, "Text", selectedDistrict);
                        // Keeps the displayed text in selectedDistrict so the select shows the
                        // last chosen label after a re-render.
                        itemBuilder.AddAttribute(26, "TextChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedDistrict = value));
                        itemBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(selectBuilder =>
                        {
                            selectBuilder.OpenComponent<MudSelectItem<string>>(28);
                            // The option OnValueChanged uses to mean no filter; its visible label
                            // is "ALL".
                            selectBuilder.AddAttribute(29, "Value", "AllDistricts");
                            selectBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(optionBuilder => optionBuilder.AddContent(31, "ALL")));
                            selectBuilder.CloseComponent();

                            // One option per distinct districtNumber, sorted by number. DistinctBy
                            // keeps the first row for each number. If rows with ids 5 and 9 both
                            // have number "12", only value "5" is offered, and selecting it shows
                            // only the id 5 rows.
                            foreach (var district in allBackhaulDistricts.DistinctBy(x => x.districtNumber).OrderBy(x => x.districtNumber).ToList())
                            {
                                selectBuilder.OpenComponent<MudSelectItem<string>>(32);
                                // The option value is the district id as a string, not the number
                                // shown to the user. OnValueChanged matches on this string.
                                selectBuilder.AddAttribute(33, "Value", district.districtId.ToString());
                                selectBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(optionBuilder => optionBuilder.AddContent(35, district.districtNumber)));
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
            builder.AddMarkupContent(36, "\r\n");

            // The table receives the filtered list by reference. OnValueChanged assigns a new list
            // rather than changing this one, so each render passes whichever list is current.
            builder.OpenComponent<MudTable<BackhaulDistrict>>(37);
            builder.AddAttribute(38, "SortLabel", "Sort By");
            builder.AddAttribute(39, "Items", filteredBackhaulDistricts);
            builder.AddAttribute(40, "Hover", true);
            // Below the small breakpoint, MudBlazor shows each row as a stacked card and labels
            // each cell with its DataLabel.
            builder.AddAttribute(41, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(42, "Elevation", 3);
            builder.AddAttribute(43, "Dense", true);
            builder.AddAttribute(44, "Loading", _loading);
            builder.AddAttribute(45, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(46, "Striped", true);
            builder.AddAttribute(47, "Bordered", true);
            // With the pager below, 100 rows are shown per page of the current filtered list.
            builder.AddAttribute(48, "RowsPerPage", 100);
            builder.AddAttribute(49, "HeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTh>(50);
                headerBuilder.AddAttribute(51, "Style", "text-align:center");
                headerBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTableSortLabel<BackhaulDistrict>>(53);
                    // Sorting happens client-side on the loaded rows with these selector
                    // functions; clicking a header reorders only the current page source.
                    cellBuilder.AddAttribute(54, "SortBy", new Func<BackhaulDistrict, object>(x => x.districtNumber));
                    cellBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(56, "District Number")));
                    cellBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(57, "\r\n        ");

                headerBuilder.OpenComponent<MudTh>(58);
                headerBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTableSortLabel<BackhaulDistrict>>(60);
                    cellBuilder.AddAttribute(61, "SortBy", new Func<BackhaulDistrict, object>(x => x.bargeType));
                    cellBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(63, "Barge Type")));
                    cellBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(64, "\r\n        ");

                headerBuilder.OpenComponent<MudTh>(65);
                headerBuilder.AddAttribute(66, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTableSortLabel<BackhaulDistrict>>(67);
                    cellBuilder.AddAttribute(68, "SortBy", new Func<BackhaulDistrict, object>(x => x.direction));
                    cellBuilder.AddAttribute(69, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(70, "Direction")));
                    cellBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(71, "\r\n        ");

                headerBuilder.OpenComponent<MudTh>(72);
                headerBuilder.AddAttribute(73, "Style", "text-align:center");
                headerBuilder.AddAttribute(74, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    cellBuilder.OpenComponent<MudTableSortLabel<BackhaulDistrict>>(75);
                    cellBuilder.AddAttribute(76, "SortBy", new Func<BackhaulDistrict, object>(x => x.backhaul));
                    cellBuilder.AddAttribute(77, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(78, "Backhaul")));
                    cellBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
            }));
            // Each cell reads one field of the row passed in as context. The Backhaul column
            // renders an icon instead of text.
            builder.AddAttribute(79, "RowTemplate", (RenderFragment<BackhaulDistrict>)(context => rowBuilder =>
            {
                rowBuilder.OpenComponent<MudTd>(80);
                rowBuilder.AddAttribute(81, "Style", "text-align:center");
                rowBuilder.AddAttribute(82, "DataLabel", "District Number");
                rowBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(84, context?.districtNumber)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(85, "\r\n            ");

                rowBuilder.OpenComponent<MudTd>(86);
                rowBuilder.AddAttribute(87, "DataLabel", "Barge Type");
                rowBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(89, context?.bargeType)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(90, "\r\n            ");

                rowBuilder.OpenComponent<MudTd>(91);
                rowBuilder.AddAttribute(92, "DataLabel", "Direction");
                rowBuilder.AddAttribute(93, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(94, context?.direction)));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(95, "\r\n       \r\n            ");

                rowBuilder.OpenComponent<MudTd>(96);
                rowBuilder.AddAttribute(97, "Style", "text-align:center");
                rowBuilder.AddAttribute(98, "DataLabel", "Backhaul");
                rowBuilder.AddAttribute(99, "ChildContent", (RenderFragment)(cellBuilder =>
                {
                    // A tick icon appears only for true values, and false leaves the cell empty,
                    // so the export is the only place the raw flag appears.
                    if (context.backhaul)
                    {
                        cellBuilder.OpenComponent<MudIcon>(100);
                        cellBuilder.AddAttribute(101, "Size", Size.Small);
                        cellBuilder.AddAttribute(102, "Icon", Icons.Material.Filled.Check);
                        cellBuilder.CloseComponent();
                    }
                }));
                rowBuilder.CloseComponent();
            }));
            builder.AddAttribute(103, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<MudTablePager>(104);
                pagerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // The export is omitted while loading. It gets the same filtered list as the table, so
            // an export contains only the currently selected district's rows.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<BackhaulDistrict>>(105);
                builder.AddAttribute(106, "FileName", "Backhaul District");
                builder.AddAttribute(107, "Data", filteredBackhaulDistricts);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Supplied by a cascading authentication state provider higher in the component tree.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        protected async override Task OnInitializedAsync()
        {
            // Set before the first await, so the render Blazor performs during the await already
            // shows the table's loading indicator.
            _loading = true;
            var authState = await authenticationState;
            // The null-conditional leaves user null if the awaited state is null.
            user = authState?.User;

            // A failed call still yields a list (empty) because GetAllBackhaulDistricts catches
            // the exception, so the page renders with no rows rather than throwing.
            allBackhaulDistricts = await GetAllBackhaulDistricts();
            // ToList makes a separate list, so later filtering never replaces
            // allBackhaulDistricts.
            filteredBackhaulDistricts = allBackhaulDistricts?.ToList();
            // This render still sees _loading as true. The automatic render after
            // OnInitializedAsync completes shows _loading false and adds the export component.
            StateHasChanged();
            _loading = false;
        }
        #region Get Data

        private async Task<List<BackhaulDistrict>?> GetAllBackhaulDistricts()
        {
            // Starts as an empty list, so on an exception the caller receives empty rather than
            // null.
            List<BackhaulDistrict>? result = new List<BackhaulDistrict>();
            try
            {
                // Whatever the service returns, including null, replaces the empty default.
                result = await api.GetAllBackhaulDistricts();

            }
            catch (Exception ex)
            {
                // The exception message goes to the user as an error snackbar, and no exception
                // reaches the caller.
                Snackbar.Add($"Loading the backhaul districts failed: {ex.Message}", Severity.Error);
            }
            return result;
        }
        private void OnValueChanged(string selected)
        {
            selectedDistrict = selected;

            // Any value other than the "AllDistricts" sentinel is treated as a district id string.
            if (selectedDistrict != "AllDistricts")
            {
                // Compares ids as strings: id 7 becomes "7" and matches the option value "7". All
                // rows for that id are kept, whatever their barge type or direction.
                filteredBackhaulDistricts = allBackhaulDistricts?.Where(p => p.districtId.ToString() == selected).ToList();
            }
            else
            {
                // The "ALL" choice restores a fresh copy of the full list.
                filteredBackhaulDistricts = allBackhaulDistricts?.ToList();
            }

        }
        #endregion
    }
}
