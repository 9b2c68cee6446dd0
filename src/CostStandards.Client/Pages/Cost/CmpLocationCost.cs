/*
 * Renders the location cost page as a hand-built Blazor render tree: a year selector, a filter
 * panel, a MudTable of the selected year's records with expandable detail rows, and an add button
 * that opens a dialog. OnInitializedAsync decides whether the user may edit and then calls
 * InitializeVars, which loads every year's records through ApiManagerService, picks the newest
 * year and works out which locations still lack a cost for it. Editing is spread over several
 * methods: EditButtonClick snapshots a row with BackupItem, OnTextChangeHandler writes parsed
 * decimals into it by reflection, and Save upserts it. Cancel restores the row from that snapshot.
 * selectedModelForEdit and elementBeforeEdit carry the edit state between these methods, and every
 * filter or year change calls Cancel first so a half-edited row is reverted before the visible
 * list is replaced.
 */
using MudBlazor;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CostStandards.Client.Shared;
using CostStandards.Client.Models.Cost;
using System.Reflection;
using CostStandards.Client.StateManagement;
using static System.Net.Mime.MediaTypeNames;
using System.Text.RegularExpressions;
using MudBlazor.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Pages.Cost.DialogService;
using CostStandards.Client.Services;

namespace CostStandards.Client.Pages.Cost
{
    /// <summary>
    /// All three roles can open the page, but only the first two get _canUsrEdit in
    /// OnInitializedAsync and see the add button through the AuthorizeView further down.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/Location")]
    public class CmpLocationCost : ComponentBase
    {
        /// <summary>
        /// Awaited once in OnInitializedAsync to read the user's roles; the resulting principal is
        /// kept in user so SelectedYearChange can check roles again without awaiting.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }

        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Inject] IDialogService DialogService { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Every record for every year as returned by the API. The year list, the river options,
        /// the search and all filters are computed from this list, and it is replaced only by
        /// InitializeVars.
        /// </summary>
        private List<LocationCost> locationCosts = new List<LocationCost>();
        private List<Location> locations = new List<Location>();
        /// <summary>
        /// The rows the table and the export show. It is rebuilt with Where/ToList over
        /// locationCosts, so it holds the same LocationCost instances. Flags such as showDetails
        /// set on a visible row stay on that object after the filter changes.
        /// </summary>
        private List<LocationCost> filterLocationCosts = new List<LocationCost>();
        /// <summary>
        /// True while InitializeVars runs; the table shows its progress bar and the export
        /// component is left out of the tree.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Names of LocationCost properties that the detail grid skips; copied from
        /// LocationCost.propertiesToHide at load.
        /// </summary>
        private List<string> propertiesToHide = new();
        /// <summary>
        /// Distinct years as strings, newest first, feeding the header's year selector.
        /// </summary>
        private List<string> years = new();
        /// <summary>
        /// Either a riverCode or the sentinel "AllRivers" from the first select option; set to
        /// empty after a location filter or a year change.
        /// </summary>
        private string selectedRiver { get; set; }

        /// <summary>
        /// The row currently in edit mode. It starts as a blank LocationCost so that Cancel and the
        /// flag resets in the filter methods have an object to work on before any row has been
        /// edited.
        /// </summary>
        private LocationCost selectedModelForEdit = new();
        /// <summary>
        /// Year currently shown, compared as a string against record years and against maxYear.
        /// </summary>
        private string selectedYear { get; set; }
        /// <summary>
        /// Largest year string found at load; only this year may be edited or extended with new
        /// locations.
        /// </summary>
        private string maxYear { get; set; }
        /// <summary>
        /// True only for the two admin roles, and after a year change only while the newest year is
        /// selected; it gates the per-row edit button.
        /// </summary>
        private bool _canUsrEdit = false;
        private ClaimsPrincipal user;

        /// <summary>
        /// Value of the location autocomplete; the table changes only when its Filter button is
        /// pressed.
        /// </summary>
        private LocationCost selectedLocation;
        /// <summary>
        /// Snapshot of the seven cost fields and id of the row being edited, taken by BackupItem.
        /// Cancel copies these back. After a successful Save it points at the edited row itself, so
        /// a later Cancel copies the row's own values onto it and changes nothing.
        /// </summary>
        private LocationCost elementBeforeEdit;

        // Add new location dialog
        private List<Location> missinglocations = new();
        /// <summary>
        /// Starts true, so the add button stays disabled until Cancel, Save or a year change
        /// enables it. Starting an edit disables it again.
        /// </summary>
        private bool isAddDisabled = true;
        /// <summary>
        /// Text returned by the add dialog. The string "SAVEFAILED" marks a failed save; any other
        /// non-empty value is shown as the name in the success alert. ResetDisplaySaveAlert sets it
        /// back to null.
        /// </summary>
        private string newLocationCost;
        /// <summary>
        /// Nullable flags that are only ever tested with == true, so null and false both hide the
        /// alert.
        /// </summary>
        private bool? displayNewLocationSaveSuccess = false;
        private bool? displayNewLocationSaveFailure = false;

        /// <summary>
        /// Blazor diffs the tree by the sequence numbers passed to each builder call, so every call
        /// site keeps its own constant number. New markup needs new unique numbers rather than
        /// renumbering the existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            const string filterIcon = Icons.Material.Filled.FilterAlt;
            // Applied to each MudTh below; the inline style block sets the same header row to a
            // fixed colour through the table's CSS classes.
            var headerStyle = "background-color:" + Colors.BlueGray.Lighten3 + ";";

            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            // The shared header gets the year list and current year; a pick goes through
            // SelectedYearChange, which refilters the table. The right icon links to the audit
            // page.
            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.Place);
            builder.AddAttribute(3, "Title", "Location Cost");
            builder.AddAttribute(4, "HasYearSelection", true);
            builder.AddAttribute(5, "SelectedYear", selectedYear);
            builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, year => SelectedYearChange(year)));
            builder.AddAttribute(7, "Years", years);
            builder.AddAttribute(8, "HasRightIcon", true);
            builder.AddAttribute(9, "RightIconTooltipText", "View Location Audit");
            builder.AddAttribute(10, "RightIconHrefValue", "/AuditLocation");
            builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
            builder.CloseComponent();
            builder.AddMarkupContent(12, "\r\n\r\n");

            // Filter panel
            builder.OpenComponent<MudPaper>(13);
            builder.AddAttribute(14, "Class", "pa-4 mb-4");
            builder.AddAttribute(15, "Elevation", 3);
            // Two side-by-side filter groups, a location search and a river select, separated by
            // an "OR" label. Pressing either Filter button replaces the visible list and clears
            // the other group's selection.
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudGrid>(17);
                paperBuilder.AddAttribute(18, "Spacing", 2);
                paperBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(20);
                    gridBuilder.AddAttribute(21, "xs", 12);
                    gridBuilder.AddAttribute(22, "sm", 8);
                    gridBuilder.AddAttribute(23, "md", 8);
                    gridBuilder.AddAttribute(24, "lg", 4);
                    gridBuilder.AddAttribute(25, "xl", 4);
                    gridBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(locationItemBuilder =>
                    {
                        locationItemBuilder.OpenComponent<MudStack>(27);
                        locationItemBuilder.AddAttribute(28, "Justify", Justify.Center);
                        locationItemBuilder.AddAttribute(29, "Row", true);
                        locationItemBuilder.AddAttribute(30, "Spacing", 3);
                        locationItemBuilder.AddAttribute(31, "AlignItems", AlignItems.Center);
                        locationItemBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(locationStackBuilder =>
                        {
                            locationStackBuilder.OpenComponent<MudAutocomplete<LocationCost>>(33);
                            locationStackBuilder.AddAttribute(34, "Variant", Variant.Outlined);
                            locationStackBuilder.AddAttribute(35, "AdornmentIcon", Icons.Material.Filled.Search);
                            locationStackBuilder.AddAttribute(36, "AdornmentColor", Color.Secondary);
                            locationStackBuilder.AddAttribute(37, "Margin", Margin.Dense);
                            locationStackBuilder.AddAttribute(38, "MaxItems", 20);
                            locationStackBuilder.AddAttribute(39, "Placeholder", "Location");
                            locationStackBuilder.AddAttribute(40, "SelectValueOnTab", true);
                            locationStackBuilder.AddAttribute(41, "Label", "Search location name");
                            // SearchLocation only offers records of the selected year, and
                            // MaxItems caps the dropdown at 20 entries.
                            locationStackBuilder.AddAttribute(42, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LocationCost>>>(SearchLocation));
                            // A null item is shown as no text, and an item with a null
                            // locationName as an empty string.
                            locationStackBuilder.AddAttribute(43, "ToStringFunc", new Func<LocationCost, string>(e => e != null ? e.locationName ?? "" : null));
                            locationStackBuilder.AddAttribute(44, "Value", selectedLocation);
                            // Only stores the pick; FilterGridLocationByLocation applies it when
                            // the Filter button is clicked.
                            locationStackBuilder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<LocationCost>(this, value => selectedLocation = value));
                            locationStackBuilder.CloseComponent();
                            locationStackBuilder.AddMarkupContent(46, "\r\n                ");

                            locationStackBuilder.OpenComponent<MudButton>(47);
                            locationStackBuilder.AddAttribute(48, "Variant", Variant.Outlined);
                            locationStackBuilder.AddAttribute(49, "Size", Size.Small);
                            locationStackBuilder.AddAttribute(50, "Color", Color.Primary);
                            locationStackBuilder.AddAttribute(51, "EndIcon", filterIcon);
                            locationStackBuilder.AddAttribute(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FilterGridLocationByLocation()));
                            locationStackBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(54, "Filter");
                            }));
                            locationStackBuilder.CloseComponent();
                            locationStackBuilder.AddMarkupContent(55, "\r\n                ");

                            locationStackBuilder.OpenComponent<MudText>(56);
                            locationStackBuilder.AddAttribute(57, "Typo", Typo.body1);
                            locationStackBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(59, " OR ");
                            }));
                            locationStackBuilder.CloseComponent();
                        }));
                        locationItemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                    gridBuilder.AddMarkupContent(60, "\r\n        ");

                    gridBuilder.OpenComponent<MudItem>(61);
                    gridBuilder.AddAttribute(62, "xs", 12);
                    gridBuilder.AddAttribute(63, "sm", 8);
                    gridBuilder.AddAttribute(64, "md", 8);
                    gridBuilder.AddAttribute(65, "lg", 4);
                    gridBuilder.AddAttribute(66, "xl", 4);
                    gridBuilder.AddAttribute(67, "ChildContent", (RenderFragment)(riverItemBuilder =>
                    {
                        riverItemBuilder.OpenComponent<MudStack>(68);
                        riverItemBuilder.AddAttribute(69, "Justify", Justify.Center);
                        riverItemBuilder.AddAttribute(70, "Row", true);
                        riverItemBuilder.AddAttribute(71, "Spacing", 3);
                        riverItemBuilder.AddAttribute(72, "AlignItems", AlignItems.Center);
                        riverItemBuilder.AddAttribute(73, "ChildContent", (RenderFragment)(riverStackBuilder =>
                        {
                            riverStackBuilder.OpenComponent<MudSelect<string>>(74);
                            riverStackBuilder.AddAttribute(75, "Label", "Select River");
                            riverStackBuilder.AddAttribute(76, "Dense", true);
                            riverStackBuilder.AddAttribute(77, "Margin", Margin.Dense);
                            riverStackBuilder.AddAttribute(78, "AnchorOrigin", Origin.BottomCenter);
                            riverStackBuilder.AddAttribute(79, "Variant", Variant.Outlined);
                            riverStackBuilder.AddAttribute(80, "Value", selectedRiver);
                            // Only stores the chosen code; FilterGridLocationByRiver applies it
                            // when its Filter button is clicked.
                            riverStackBuilder.AddAttribute(81, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectedRiver = value));
                            riverStackBuilder.AddAttribute(82, "ChildContent", (RenderFragment)(selectBuilder =>
                            {
                                selectBuilder.OpenComponent<MudSelectItem<string>>(83);
                                // "AllRivers" is not a river code; FilterGridLocationByRiver
                                // treats it as "every river of the selected year".
                                selectBuilder.AddAttribute(84, "Value", "AllRivers");
                                selectBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(allItemBuilder =>
                                {
                                    allItemBuilder.AddContent(86, "All");
                                }));
                                selectBuilder.CloseComponent();

                                // Options come from all years, not just the selected one.
                                // DistinctBy keeps the first record per riverCode, and the option
                                // list is sorted by that record's waterwayName. For example, codes
                                // "A" (waterway Beta) and "B" (waterway Alpha) list as Alpha, then
                                // Beta.
                                foreach (var locationRiver in locationCosts.DistinctBy(x => x.riverCode).OrderBy(x => x.waterwayName).ToList())
                                {
                                    selectBuilder.OpenComponent<MudSelectItem<string>>(87);
                                    selectBuilder.AddAttribute(88, "Value", locationRiver.riverCode);
                                    selectBuilder.AddAttribute(89, "ChildContent", (RenderFragment)(riverOptionBuilder =>
                                    {
                                        riverOptionBuilder.AddContent(90, locationRiver.waterwayName);
                                    }));
                                    selectBuilder.CloseComponent();
                                }
                            }));
                            riverStackBuilder.CloseComponent();
                            riverStackBuilder.AddMarkupContent(91, "\r\n                ");

                            riverStackBuilder.OpenComponent<MudButton>(92);
                            riverStackBuilder.AddAttribute(93, "Variant", Variant.Outlined);
                            riverStackBuilder.AddAttribute(94, "Size", Size.Small);
                            riverStackBuilder.AddAttribute(95, "Color", Color.Primary);
                            riverStackBuilder.AddAttribute(96, "EndIcon", filterIcon);
                            riverStackBuilder.AddAttribute(97, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FilterGridLocationByRiver()));
                            riverStackBuilder.AddAttribute(98, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddContent(99, "Filter");
                            }));
                            riverStackBuilder.CloseComponent();
                        }));
                        riverItemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                paperBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Save result of the add dialog
            if (displayNewLocationSaveSuccess == true)
            {
                builder.OpenComponent<MudAlert>(100);
                builder.AddAttribute(101, "Severity", Severity.Success);
                builder.AddAttribute(102, "Dense", true);
                builder.AddAttribute(103, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(104, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddMarkupContent(105, "\r\n        New ");
                    alertBuilder.AddContent(106, newLocationCost);
                    alertBuilder.AddMarkupContent(107, " Location Cost Saved Successfully\r\n    ");
                }));
                builder.CloseComponent();
            }
            if (displayNewLocationSaveFailure == true)
            {
                builder.OpenComponent<MudAlert>(108);
                builder.AddAttribute(109, "Severity", Severity.Error);
                builder.AddAttribute(110, "Dense", true);
                builder.AddAttribute(111, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(112, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddMarkupContent(113, "\r\n        New Location Cost Save Failed\r\n    ");
                }));
                builder.CloseComponent();
            }

            // Location cost table
            builder.OpenComponent<MudTable<LocationCost>>(114);
            builder.AddAttribute(115, "SortLabel", "Sort By");
            builder.AddAttribute(116, "Items", filterLocationCosts);
            builder.AddAttribute(117, "Hover", true);
            builder.AddAttribute(118, "Elevation", 3);
            builder.AddAttribute(119, "FixedHeader", true);
            builder.AddAttribute(120, "Loading", _loading);
            builder.AddAttribute(121, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(122, "Dense", true);
            builder.AddAttribute(123, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<LocationCost>>(this, RowClick));
            builder.AddAttribute(124, "RowsPerPage", 100);
            // Three sortable headers plus an empty fourth one for the edit-button column. "River
            // Mile Point" sorts by riverCode only, so mile points within one river keep their list
            // order.
            builder.AddAttribute(125, "HeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTh>(126);
                headerBuilder.AddAttribute(127, "Style", headerStyle);
                headerBuilder.AddAttribute(128, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<LocationCost>>(129);
                    thBuilder.AddAttribute(130, "SortBy", new Func<LocationCost, object>(x => x.locationName));
                    thBuilder.AddAttribute(131, "ChildContent", (RenderFragment)(labelBuilder =>
                    {
                        labelBuilder.AddContent(132, "Location Name");
                    }));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(133, "\r\n        ");

                headerBuilder.OpenComponent<MudTh>(134);
                headerBuilder.AddAttribute(135, "Style", headerStyle);
                headerBuilder.AddAttribute(136, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<LocationCost>>(137);
                    thBuilder.AddAttribute(138, "SortBy", new Func<LocationCost, object>(x => x.riverCode));
                    thBuilder.AddAttribute(139, "ChildContent", (RenderFragment)(labelBuilder =>
                    {
                        labelBuilder.AddContent(140, "River Mile Point");
                    }));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(141, "\r\n        ");

                headerBuilder.OpenComponent<MudTh>(142);
                headerBuilder.AddAttribute(143, "Style", headerStyle);
                headerBuilder.AddAttribute(144, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<LocationCost>>(145);
                    thBuilder.AddAttribute(146, "SortBy", new Func<LocationCost, object>(x => x.districtNumber));
                    thBuilder.AddAttribute(147, "ChildContent", (RenderFragment)(labelBuilder =>
                    {
                        labelBuilder.AddContent(148, "District");
                    }));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(149, "\r\n        ");

                // Empty header cell so the header lines up with the fourth body cell that holds
                // the edit button.
                headerBuilder.OpenComponent<MudTh>(150);
                headerBuilder.AddAttribute(151, "Style", headerStyle);
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(152, "RowTemplate", (RenderFragment<LocationCost>)(context => rowBuilder =>
            {
                // An expanded row is shaded grey and bold. The location cell also switches its
                // icon: ArrowDropDown when expanded, ArrowLeft when collapsed.
                var cellStyle = context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white;";

                if (context.showDetails)
                {
                    rowBuilder.OpenComponent<MudTd>(153);
                    rowBuilder.AddAttribute(154, "Style", context.showDetails ? "background:lightgray;font-weight:bold;" : "background:white");
                    rowBuilder.AddAttribute(155, "DataLabel", "Location Name");
                    rowBuilder.AddAttribute(156, "ChildContent", (RenderFragment)(tdBuilder =>
                    {
                        tdBuilder.OpenComponent<MudIcon>(157);
                        tdBuilder.AddAttribute(158, "Icon", Icons.Material.Filled.ArrowDropDown);
                        tdBuilder.AddAttribute(159, "Size", Size.Small);
                        tdBuilder.AddAttribute(160, "Color", Color.Secondary);
                        tdBuilder.CloseComponent();
                        tdBuilder.AddContent(161, context.locationName);
                    }));
                    rowBuilder.CloseComponent();
                }
                else
                {
                    rowBuilder.OpenComponent<MudTd>(162);
                    rowBuilder.AddAttribute(163, "Style", cellStyle);
                    rowBuilder.AddAttribute(164, "DataLabel", "Location Name");
                    rowBuilder.AddAttribute(165, "ChildContent", (RenderFragment)(tdBuilder =>
                    {
                        tdBuilder.OpenComponent<MudIcon>(166);
                        tdBuilder.AddAttribute(167, "Icon", Icons.Material.Filled.ArrowLeft);
                        tdBuilder.AddAttribute(168, "Size", Size.Small);
                        tdBuilder.AddAttribute(169, "Color", Color.Primary);
                        tdBuilder.CloseComponent();
                        tdBuilder.AddContent(170, context.locationName);
                    }));
                    rowBuilder.CloseComponent();
                }

                rowBuilder.OpenComponent<MudTd>(171);
                rowBuilder.AddAttribute(172, "Style", cellStyle);
                rowBuilder.AddAttribute(173, "DataLabel", "River Mile Point");
                rowBuilder.AddAttribute(174, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    tdBuilder.AddContent(175, context.riverCode);
                    tdBuilder.AddContent(176, " ");
                    // Mile point padded to three integer digits and two decimals, e.g. 5.5 becomes
                    // "005.50" and 123.456 becomes "123.46", shown after the river code.
                    tdBuilder.AddContent(177, string.Format("{0:000.00}", context.milePt));
                }));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(178, "\r\n            ");

                rowBuilder.OpenComponent<MudTd>(179);
                rowBuilder.AddAttribute(180, "Style", cellStyle);
                rowBuilder.AddAttribute(181, "DataLabel", "District");
                rowBuilder.AddAttribute(182, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    tdBuilder.AddContent(183, (object)context.districtNumber);
                }));
                rowBuilder.CloseComponent();
                rowBuilder.AddMarkupContent(184, "\r\n            ");

                rowBuilder.OpenComponent<MudTd>(185);
                rowBuilder.AddAttribute(186, "Style", cellStyle);
                rowBuilder.AddAttribute(187, "DataLabel", "");
                rowBuilder.AddAttribute(188, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    // The edit button appears only on an expanded row, only while the user may
                    // edit (admin role and newest year), and disappears once that row is in edit
                    // mode.
                    if (context.showDetails && _canUsrEdit && !context.showEdit)
                    {
                        tdBuilder.OpenComponent<MudTooltip>(189);
                        tdBuilder.AddAttribute(190, "Text", "Edit mode");
                        tdBuilder.AddAttribute(191, "Arrow", true);
                        tdBuilder.AddAttribute(192, "ChildContent", (RenderFragment)(tooltipBuilder =>
                        {
                            tooltipBuilder.OpenComponent<MudIconButton>(193);
                            tooltipBuilder.AddAttribute(194, "Icon", Icons.Material.Filled.Edit);
                            tooltipBuilder.AddAttribute(195, "Color", Color.Secondary);
                            tooltipBuilder.AddAttribute(196, "Size", Size.Small);
                            tooltipBuilder.AddAttribute(197, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditButtonClick(context)));
                            tooltipBuilder.CloseComponent();
                        }));
                        tdBuilder.CloseComponent();
                    }
                }));
                rowBuilder.CloseComponent();
            }));
            builder.AddAttribute(198, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                pagerBuilder.OpenComponent<MudTablePager>(199);
                pagerBuilder.CloseComponent();
            }));
            // Rendered for every row but empty unless the row is expanded; the single cell spans
            // all four table columns.
            builder.AddAttribute(200, "ChildRowContent", (RenderFragment<LocationCost>)(context => childRowBuilder =>
            {
                if (!context.showDetails)
                {
                    return;
                }

                childRowBuilder.OpenComponent<MudTr>(201);
                childRowBuilder.AddAttribute(202, "ChildContent", (RenderFragment)(trBuilder =>
                {
                    trBuilder.OpenElement(203, "td");
                    trBuilder.AddAttribute(204, "colspan", "4");
                    trBuilder.OpenComponent<MudPaper>(205);
                    trBuilder.AddAttribute(206, "Class", "pa-4");
                    trBuilder.AddAttribute(207, "Style", "background:" + Colors.Blue.Lighten5 + ";");
                    trBuilder.AddAttribute(208, "ChildContent", (RenderFragment)(detailBuilder =>
                    {
                        // Per-row alerts set by Save. If both flags were ever true, the success
                        // branch wins.
                        if (context.showSavedSuccess)
                        {
                            detailBuilder.OpenComponent<MudAlert>(209);
                            detailBuilder.AddAttribute(210, "Severity", Severity.Success);
                            detailBuilder.AddAttribute(211, "Dense", true);
                            detailBuilder.AddAttribute(212, "ContentAlignment", HorizontalAlignment.Center);
                            detailBuilder.AddAttribute(213, "ChildContent", (RenderFragment)(alertBuilder =>
                            {
                                alertBuilder.AddContent(214, context.locationName);
                                alertBuilder.AddMarkupContent(215, " Cost Saved Successfully\r\n                            ");
                            }));
                            detailBuilder.CloseComponent();
                        }
                        else if (context.showSavedFailure)
                        {
                            detailBuilder.OpenComponent<MudAlert>(216);
                            detailBuilder.AddAttribute(217, "Severity", Severity.Error);
                            detailBuilder.AddAttribute(218, "Dense", true);
                            detailBuilder.AddAttribute(219, "ContentAlignment", HorizontalAlignment.Center);
                            detailBuilder.AddAttribute(220, "ChildContent", (RenderFragment)(alertBuilder =>
                            {
                                alertBuilder.AddContent(221, context.locationName);
                                alertBuilder.AddMarkupContent(222, " Cost Save Failed\r\n                            ");
                            }));
                            detailBuilder.CloseComponent();
                        }

                        detailBuilder.OpenComponent<MudGrid>(223);
                        detailBuilder.AddAttribute(224, "Spacing", 1);
                        detailBuilder.AddAttribute(225, "ChildContent", (RenderFragment)(propertyGridBuilder =>
                        {
                            // Every public property of the record's runtime type is listed by
                            // reflection, except the hidden names, each in a half-width cell on
                            // larger screens and full width on extra-small ones.
                            foreach (var prop in context.GetType().GetProperties())
                            {
                                if (propertiesToHide.Contains(prop.Name))
                                {
                                    continue;
                                }

                                // String form of the property, or "" when it is null; captured per
                                // loop iteration and used only as the text field's starting value.
                                var propValue = GetPropValue(context, prop.Name);

                                propertyGridBuilder.OpenComponent<MudItem>(226);
                                propertyGridBuilder.AddAttribute(227, "lg", 6);
                                propertyGridBuilder.AddAttribute(228, "md", 6);
                                propertyGridBuilder.AddAttribute(229, "sm", 6);
                                propertyGridBuilder.AddAttribute(230, "xs", 12);
                                propertyGridBuilder.AddAttribute(231, "ChildContent", (RenderFragment)(propertyItemBuilder =>
                                {
                                    // In edit mode every listed property becomes a text field.
                                    // Because Immediate is set, each keystroke raises TextChanged
                                    // into OnTextChangeHandler, which writes into
                                    // selectedModelForEdit. That is the same object as context,
                                    // because EditButtonClick set it to this row.
                                    if (context.showEdit && context.showDetails)
                                    {
                                        propertyItemBuilder.OpenComponent<MudGrid>(232);
                                        propertyItemBuilder.AddAttribute(233, "Spacing", 0);
                                        propertyItemBuilder.AddAttribute(234, "ChildContent", (RenderFragment)(editGridBuilder =>
                                        {
                                            editGridBuilder.OpenComponent<MudItem>(235);
                                            editGridBuilder.AddAttribute(236, "xs", 8);
                                            editGridBuilder.AddAttribute(237, "ChildContent", (RenderFragment)(editItemBuilder =>
                                            {
                                                editItemBuilder.OpenComponent<MudTextField<string>>(238);
                                                editItemBuilder.AddAttribute(239, "Label", GetFriendlyName(prop.Name));
                                                editItemBuilder.AddAttribute(240, "Margin", Margin.Dense);
                                                editItemBuilder.AddAttribute(241, "Variant", Variant.Text);
                                                editItemBuilder.AddAttribute(242, "TextChanged", EventCallback.Factory.Create<string>(this, newText => OnTextChangeHandler(newText, prop)));
                                                editItemBuilder.AddAttribute(243, "Immediate", true);
                                                editItemBuilder.AddAttribute(244, "Value", propValue);
                                                // Only updates the captured local string; the model
                                                // itself changes through TextChanged alone.
                                                editItemBuilder.AddAttribute(245, "ValueChanged", EventCallback.Factory.Create<string>(this, value => propValue = value));
                                                editItemBuilder.CloseComponent();
                                            }));
                                            editGridBuilder.CloseComponent();
                                        }));
                                        propertyItemBuilder.CloseComponent();
                                        return;
                                    }

                                    propertyItemBuilder.OpenComponent<MudGrid>(246);
                                    propertyItemBuilder.AddAttribute(247, "Spacing", 0);
                                    propertyItemBuilder.AddAttribute(248, "ChildContent", (RenderFragment)(viewGridBuilder =>
                                    {
                                        viewGridBuilder.OpenComponent<MudItem>(249);
                                        viewGridBuilder.AddAttribute(250, "xs", 8);
                                        viewGridBuilder.AddAttribute(251, "ChildContent", (RenderFragment)(nameItemBuilder =>
                                        {
                                            nameItemBuilder.OpenComponent<MudText>(252);
                                            nameItemBuilder.AddAttribute(253, "Typo", Typo.subtitle2);
                                            nameItemBuilder.AddAttribute(254, "ChildContent", (RenderFragment)(nameTextBuilder =>
                                            {
                                                nameTextBuilder.AddContent(255, GetFriendlyName(prop.Name));
                                                nameTextBuilder.AddContent(256, ":");
                                            }));
                                            nameItemBuilder.CloseComponent();
                                        }));
                                        viewGridBuilder.CloseComponent();
                                        viewGridBuilder.AddMarkupContent(257, "\r\n                                                    ");

                                        viewGridBuilder.OpenComponent<MudItem>(258);
                                        viewGridBuilder.AddAttribute(259, "xs", 3);
                                        viewGridBuilder.AddAttribute(260, "ChildContent", (RenderFragment)(valueItemBuilder =>
                                        {
                                            valueItemBuilder.OpenComponent<MudText>(261);
                                            valueItemBuilder.AddAttribute(262, "Typo", Typo.subtitle2);
                                            valueItemBuilder.AddAttribute(263, "Align", Align.Right);
                                            valueItemBuilder.AddAttribute(264, "ChildContent", (RenderFragment)(valueTextBuilder =>
                                            {
                                                // View mode reads the property again rather than
                                                // using propValue, and shows it as currency;
                                                // anything that does not parse as a number, such as
                                                // names or ids, shows as "-".
                                                valueTextBuilder.AddContent(265, FormatPropertyValue(prop?.GetValue(context, null)));
                                            }));
                                            valueItemBuilder.CloseComponent();
                                        }));
                                        viewGridBuilder.CloseComponent();
                                    }));
                                    propertyItemBuilder.CloseComponent();
                                }));
                                propertyGridBuilder.CloseComponent();
                            }
                        }));
                        detailBuilder.CloseComponent();

                        // Cancel reverts this row from the snapshot, and Save sends
                        // selectedModelForEdit to the API; both exist only while the row is
                        // expanded and in edit mode.
                        if (context.showEdit && context.showDetails)
                        {
                            detailBuilder.OpenComponent<MudStack>(266);
                            detailBuilder.AddAttribute(267, "AlignItems", AlignItems.End);
                            detailBuilder.AddAttribute(268, "Spacing", 2);
                            detailBuilder.AddAttribute(269, "Row", true);
                            detailBuilder.AddAttribute(270, "Justify", Justify.FlexEnd);
                            detailBuilder.AddAttribute(271, "ChildContent", (RenderFragment)(actionsBuilder =>
                            {
                                actionsBuilder.OpenComponent<MudButton>(272);
                                actionsBuilder.AddAttribute(273, "Variant", Variant.Filled);
                                actionsBuilder.AddAttribute(274, "Size", Size.Small);
                                actionsBuilder.AddAttribute(275, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Cancel(context)));
                                actionsBuilder.AddAttribute(276, "StartIcon", Icons.Material.Filled.Cancel);
                                actionsBuilder.AddAttribute(277, "Color", Color.Secondary);
                                actionsBuilder.AddAttribute(278, "ChildContent", (RenderFragment)(buttonBuilder =>
                                {
                                    buttonBuilder.AddMarkupContent(279, "\r\n                                    Cancel\r\n                                ");
                                }));
                                actionsBuilder.CloseComponent();
                                actionsBuilder.AddMarkupContent(280, "\r\n                                ");

                                actionsBuilder.OpenComponent<MudButton>(281);
                                actionsBuilder.AddAttribute(282, "Variant", Variant.Filled);
                                actionsBuilder.AddAttribute(283, "Size", Size.Small);
                                actionsBuilder.AddAttribute(284, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save()));
                                actionsBuilder.AddAttribute(285, "StartIcon", Icons.Material.Filled.Save);
                                actionsBuilder.AddAttribute(286, "Color", Color.Secondary);
                                actionsBuilder.AddAttribute(287, "ChildContent", (RenderFragment)(buttonBuilder =>
                                {
                                    buttonBuilder.AddMarkupContent(288, "\r\n                                    Save\r\n                                ");
                                }));
                                actionsBuilder.CloseComponent();
                            }));
                            detailBuilder.CloseComponent();
                        }
                    }));
                    trBuilder.CloseComponent();
                    trBuilder.CloseElement();
                }));
                childRowBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(289, "\r\n");

            // Add button for administrators
            builder.OpenComponent<AuthorizeView>(290);
            builder.AddAttribute(291, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
            builder.AddAttribute(292, "ChildContent", (RenderFragment<AuthenticationState>)(authState => authorizedBuilder =>
            {
                authorizedBuilder.OpenComponent<MudFab>(293);
                authorizedBuilder.AddAttribute(294, "Disabled", isAddDisabled);
                authorizedBuilder.AddAttribute(295, "Title", "Add New Cost");
                authorizedBuilder.AddAttribute(296, "Style", "position:fixed; bottom:70px;right:20px");
                authorizedBuilder.AddAttribute(297, "Color", Color.Secondary);
                authorizedBuilder.AddAttribute(298, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDialog));
                authorizedBuilder.AddAttribute(299, "StartIcon", Icons.Material.Filled.Add);
                authorizedBuilder.AddAttribute(300, "Size", Size.Small);
                authorizedBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // The export is left out during loading and otherwise exports exactly the filtered
            // rows the table shows.
            if (!_loading)
            {
                builder.OpenComponent<CmpExportData<LocationCost>>(301);
                builder.AddAttribute(302, "FileName", "Location Cost");
                builder.AddAttribute(303, "Data", filterLocationCosts);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Roles are checked before data is loaded. A null authentication state or user leaves
        /// editing off; InitializeVars then fills all lists and turns the loading indicator off.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState;
            user = authState?.User;
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = true;
                }
            }
            await InitializeVars();
            StateHasChanged();
        }

        /// <summary>
        /// Copies the snapshot back onto the given record, then clears the edit and alert flags on
        /// selectedModelForEdit, which need not be the same object (cleanUpDisplayGrid passes the
        /// matching list row). With no snapshot yet, all seven cost fields become null; the first
        /// EditButtonClick does this to the blank placeholder object.
        /// </summary>
        private void Cancel(LocationCost canceledRecord)
        {
            ResetItemToOriginalValues(canceledRecord);
            selectedModelForEdit.showSavedFailure = false;
            selectedModelForEdit.showSavedSuccess = false;
            selectedModelForEdit.showEdit = false;
            isAddDisabled = false;
        }

        /// <summary>
        /// Convert.ToDecimal parses with the current culture, so "12.5" stores 12.5, while empty or
        /// non-numeric text throws and the catch stores null instead. Either way the value goes
        /// onto selectedModelForEdit, not onto whichever row raised the event, so edits land on the
        /// row in edit mode.
        /// </summary>
        public void OnTextChangeHandler(string value, PropertyInfo prop)
        {
            try
            {
                prop.SetValue(selectedModelForEdit, Convert.ToDecimal(value));
            }
            catch (Exception)
            {
                prop.SetValue(selectedModelForEdit, null);
            }
            StateHasChanged();
        }

        /// <summary>
        /// A non-empty id marks the record as an update; otherwise the action it already carries is
        /// sent unchanged. The row stays expanded, leaves edit mode, and shows the success or
        /// failure alert.
        /// </summary>
        private async Task Save()
        {

            if (selectedModelForEdit.id != Guid.Empty)
            {
                selectedModelForEdit.action = "UPDATE";
            }
            // The current user's email is attached to every upsert; it is null if UserState or the
            // current user is missing.
            selectedModelForEdit.userEmail = State?.GetCurrentUser()?.email;
            var success = await api.UpsertLocationCost(selectedModelForEdit);

            selectedModelForEdit.showSavedFailure = !success;
            selectedModelForEdit.showSavedSuccess = success;
            selectedModelForEdit.showEdit = false;
            selectedModelForEdit.showDetails = true;
            var c = locationCosts?.FirstOrDefault(x => x.id == selectedModelForEdit.id);
            var a = selectedModelForEdit;
            // Only a successful save moves the snapshot to the saved object. After a failure the
            // old snapshot remains, so a later Cancel still reverts to the values from before the
            // edit.
            if (success) elementBeforeEdit = selectedModelForEdit;
            // The add button is re-enabled whether or not the save succeeded.
            isAddDisabled = false;
            StateHasChanged();
        }

        /// <summary>
        /// Runs at startup and after each successful add dialog. It reloads everything, resets the
        /// view to the newest year, and turns the dialog result in newLocationCost into the success
        /// or failure alert.
        /// </summary>
        private async Task InitializeVars()
        {
            _loading = true;
            propertiesToHide = LocationCost.propertiesToHide;

            locationCosts = await GetAllLocationCosts();
            // Years are compared as strings, so sorting and Max match numeric order only while all
            // years have the same number of digits, e.g. "2024" sorts above "2023".
            years = locationCosts?
                .DistinctBy(x => x.year.ToString())
                .OrderByDescending(x => x.year.ToString())
                .Select(x => x.year.ToString())
                .ToList();

            // On an empty list Max over strings yields null, so selectedYear is null and the
            // filtered list is empty.
            maxYear = locationCosts?.Max(x => x.year.ToString());
            selectedYear = maxYear;

            // The initial view is the newest year sorted by location name; later year changes do
            // not re-sort.
            filterLocationCosts = locationCosts?
                .Where(x => x.year.ToString() == maxYear)
                .OrderBy(x => x.locationName)
                .ToList();

            locations = await api.GetLocations();
            // Locations that have no record in the newest year's list, copied into new Location
            // objects marked "INSERT" with the current user's email. This becomes the choice list
            // of the add dialog. Each location is checked against every visible record, so the
            // cost grows with both list sizes.
            missinglocations = locations
                .Where(lc => !filterLocationCosts.Any(flc => flc.locationId == lc.id))
                .Select(lc => new Location
                {
                    id = lc.id, 
                    locationName = lc.locationName, 
                    riverCode = lc.riverCode,
                    milePt = lc.milePt,
                    districtId = lc.districtId,
                    action = "INSERT",
                    userEmail = State?.GetCurrentUser()?.email
                }).ToList();

            // A dialog result other than "SAVEFAILED" is treated as the saved name for the success
            // alert; no result clears both alerts.
            if (!string.IsNullOrEmpty(newLocationCost) && newLocationCost != "SAVEFAILED")
            {
                displayNewLocationSaveSuccess = true;
                displayNewLocationSaveFailure = false;
            } 
            else if (newLocationCost == "SAVEFAILED")
            {
                displayNewLocationSaveSuccess = false;
                displayNewLocationSaveFailure = true;
            }
            else
            {
                ResetDisplaySaveAlert();
            }

            _loading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Finds the property by name ignoring case, through GetRuntimeProperties. It returns the
        /// value's ToString, or "" when the property is missing, the value is null, or reading it
        /// throws.
        /// </summary>
        public string GetPropValue(Object source, string propertyName)
        {
            try
            {
                var pi = source.GetType().GetRuntimeProperties().FirstOrDefault(p => String.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));

                if (pi != null && pi?.GetValue(source) != null)
                {
                    return pi.GetValue(source).ToString();
                }
                return "";

            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// Any failure from the API call is reported in a snackbar and an empty list is returned,
        /// so the page still renders with no rows instead of failing to load.
        /// </summary>
        private async Task<List<LocationCost>> GetAllLocationCosts()
        {
            var locationCosts = new List<LocationCost>();
            try
            {
                locationCosts = await api.GetAllLocationCosts();
            }
            catch (Exception ex)
            {
                Snackbar.Add($"Loading the location costs failed: {ex.Message}", Severity.Error);
            }
            return locationCosts;
        }

        /// <summary>
        /// The previous row is reverted with its own snapshot before the snapshot is replaced.
        /// Backing up the clicked row first would make Cancel copy its values onto the old row. The
        /// toggle always ends true, because the button is hidden while showEdit is already true.
        /// </summary>
        private void EditButtonClick(LocationCost clickedRecord)
        {
            Cancel(selectedModelForEdit);
            selectedModelForEdit.showEdit = false;
            selectedModelForEdit = clickedRecord;
            selectedModelForEdit.showEdit = !selectedModelForEdit.showEdit;

            BackupItem(clickedRecord);

            // Adding is blocked while a row is in edit mode, and any add-dialog alert is cleared.
            isAddDisabled = true; 
            ResetDisplaySaveAlert();
        }

        /// <summary>
        /// Toggles only the clicked row, so several rows can be expanded at once; a null item is
        /// ignored.
        /// </summary>
        private void RowClick(TableRowClickEventArgs<LocationCost> clickedRecord)
        {
            if (clickedRecord?.Item != null)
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
        /// Parses the value's string form as a double with the current culture and formats it as
        /// currency with four decimals. For example, 12.5 becomes "$12.5000" in an en-US culture,
        /// while null, text or a Guid becomes "-".
        /// </summary>
        private string FormatPropertyValue(object propValue)
        {
            if (!double.TryParse(propValue != null ? propValue.ToString() : null, out double number))
            {
                return "-";
            }

            return number.ToString("C4");
        }

        /// <summary>
        /// The pattern puts a space before each inner capital-plus-lowercase word start, each run
        /// of capitals or digits that ends before such a word or at the end, and each digit run.
        /// "totalDryFleetRate" becomes "total Dry Fleet Rate", then "Total Dry Fleet Rate" after
        /// ToUpperCase.
        /// </summary>
        private string GetFriendlyName(string propName)
        {
            string result = "";
            result = Regex.Replace(propName, @"(?<a>(?<!^)((?:[A-Z][a-z])|(?:(?<!^[A-Z]+)[A-Z0-9]+(?:(?=[A-Z][a-z])|$))|(?:[0-9]+)))", " ${a}");

            result = ToUpperCase(result);
            return result ?? "";
        }

        /// <summary>
        /// Capitalises only the first character and leaves the rest unchanged; null or empty input
        /// gives an empty string.
        /// </summary>
        public string ToUpperCase(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            char[] a = s.ToCharArray();
            a[0] = char.ToUpper(a[0]);

            return new string(a);
        }

        /// <summary>
        /// Empty search text lists every record of the selected year. Otherwise it matches
        /// locationName as a substring, ignoring case, still within the selected year.
        /// </summary>
        private async Task<IEnumerable<LocationCost>> SearchLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
            { return locationCosts.Where(x => x.year.ToString() == selectedYear).AsEnumerable(); }

            return locationCosts.Where(x => x.year.ToString() == selectedYear).Where(x => x.locationName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Does nothing until a location is chosen. It reverts and collapses the row held in
        /// selectedModelForEdit, then shows the selected year's records with the same locationId,
        /// compared as strings. Other expanded rows keep their flags. The river select is emptied
        /// so only one filter looks active.
        /// </summary>
        private void FilterGridLocationByLocation()
        {
            if (selectedLocation != null)
            {
                Cancel(selectedModelForEdit);
                selectedModelForEdit.showDetails = false;
                selectedModelForEdit.showEdit = false;
                selectedModelForEdit.showSavedFailure = false;
                selectedModelForEdit.showSavedSuccess = false;

                filterLocationCosts = locationCosts?.Where(x => x.year.ToString() == selectedYear)
                    .Where(x => x.locationId.ToString() == selectedLocation.locationId.ToString()).ToList();
                selectedRiver = String.Empty;
            }
        }

        private void FilterGridLocationByRiver()
        {
            // An empty selection does nothing; "AllRivers" shows the whole selected year, and any
            // other value must equal a record's riverCode.
            if (!String.IsNullOrEmpty(selectedRiver))
            {

                Cancel(selectedModelForEdit);
                selectedModelForEdit.showDetails = false;
                selectedModelForEdit.showEdit = false;
                selectedModelForEdit.showSavedFailure = false;
                selectedModelForEdit.showSavedSuccess = false;
                if (selectedRiver != "AllRivers")
                {
                    filterLocationCosts = locationCosts?.Where(x => x.year.ToString() == selectedYear)
                        .Where(x => x.riverCode.ToString() == selectedRiver).ToList();
                }
                else
                {
                    filterLocationCosts = locationCosts?.Where(x => x.year.ToString() == selectedYear).ToList();
                }
                // Clearing the location pick keeps the two filters mutually exclusive, like the
                // reset of the river in the location filter.
                if (selectedLocation != null)
                {
                    selectedLocation = null;
                }
            }
        }

        /// <summary>
        /// Only the seven cost fields and the id are copied, so Cancel can restore just these;
        /// edits to any other listed property are not reverted.
        /// </summary>
        private void BackupItem(object element)
        {
            elementBeforeEdit = new()
            {
                totalPort = ((LocationCost)element).totalPort,
                variablePort = ((LocationCost)element).variablePort,
                coverHandling = ((LocationCost)element).coverHandling,
                totalDryFleetRate = ((LocationCost)element).totalDryFleetRate,
                variableDryFleetRate = ((LocationCost)element).variableDryFleetRate,
                totalTankerFleetRate = ((LocationCost)element).totalTankerFleetRate,
                variableTankerFleetRate = ((LocationCost)element).variableTankerFleetRate,
                id = ((LocationCost)element).id
            };
            StateHasChanged();
        }

        /// <summary>
        /// Does not compare ids. The caller must pass the row the snapshot was taken from, or one
        /// that should receive those values.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((LocationCost)element).totalPort = elementBeforeEdit?.totalPort;
            ((LocationCost)element).variablePort = elementBeforeEdit?.variablePort;
            ((LocationCost)element).coverHandling = elementBeforeEdit?.coverHandling;
            ((LocationCost)element).totalDryFleetRate = elementBeforeEdit?.totalDryFleetRate;
            ((LocationCost)element).variableDryFleetRate = elementBeforeEdit?.variableDryFleetRate;
            ((LocationCost)element).totalTankerFleetRate = elementBeforeEdit?.totalTankerFleetRate;
            ((LocationCost)element).variableTankerFleetRate = elementBeforeEdit?.variableTankerFleetRate;
        }

        /// <summary>
        /// Shows the chosen year unsorted. Editing is allowed only for the admin roles on the
        /// newest year, and adding only on the newest year while missinglocations, which was
        /// computed for that year, is not empty.
        /// </summary>
        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            _canUsrEdit = false;

            filterLocationCosts = locationCosts?.Where(x => x.year.ToString() == year).ToList();

            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            // reset add button
            isAddDisabled = missinglocations.Count == 0 || selectedYear != maxYear;

            // Runs over the newly selected year's rows, collapsing them and reverting any whose id
            // matches the snapshot.
            cleanUpDisplayGrid();
            // reset filter selections
            selectedRiver = String.Empty;
            if (selectedLocation != null)
            {
                selectedLocation = null;
            }
        }

        /// <summary>
        /// Collapses every visible row and leaves edit mode. Only the row whose id matches
        /// elementBeforeEdit is passed to Cancel, which restores its cost fields and clears the
        /// flags and alerts on selectedModelForEdit.
        /// </summary>
        private void cleanUpDisplayGrid()
        {
            foreach (var item in filterLocationCosts)
            {
                item.showDetails = false;
                item.showEdit = false;
                if (item.id == elementBeforeEdit?.id)
                {
                    Cancel(item);
                }
            }
        }

        /// <summary>
        /// Passes the locations lacking a cost for the newest year, and the selected year, to the
        /// add dialog. Escape and backdrop clicks cannot close it. A non-cancelled result is stored
        /// as text and triggers a full reload, which shows the matching alert.
        /// </summary>
        private async Task OpenDialog()
        {
            var parameters = new DialogParameters<CmpAddLocationCost>();
            parameters.Add(x => x.locationList, missinglocations);
            parameters.Add(x => x.selectedYear, selectedYear);

            var options = new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, NoHeader = false, FullWidth = true, MaxWidth = MaxWidth.ExtraLarge };
            var dialog = await DialogService.ShowAsync<CmpAddLocationCost>("Add new location cost", parameters, options);

            var result = await dialog.Result;
            if (!result.Canceled)
            {
                newLocationCost = result.Data.ToString();
                await InitializeVars();
            }

        }

        /// <summary>
        /// Hides both add-dialog alerts and forgets the last dialog result; called when an edit
        /// starts and on a reload without a dialog result.
        /// </summary>
        private void ResetDisplaySaveAlert()
        {
            displayNewLocationSaveSuccess = false;
            displayNewLocationSaveFailure = false;
            newLocationCost = null;
        }
    }
}
