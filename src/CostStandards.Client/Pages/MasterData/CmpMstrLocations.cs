/*
 * Shows an admin page for browsing, searching and editing river locations. On startup it loads
 * every location from the API into a master list and also shows that list in a sortable, paged
 * table. The autocomplete searches the master list, and the Filter button narrows the table to the
 * chosen row. The form on the right edits one shared Location object: Edit copies a row into it,
 * Reset clears it, and Save sends it to the API as an INSERT or an UPDATE depending on whether its
 * id is empty. After each save the page reloads the list and shows an alert for the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CostStandards.Client.Pages.MasterData
{
    /// <summary>
    /// A user in any one of the three listed roles can open the page.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/MstrLocations")]
    public class CmpMstrLocations : ComponentBase
    {
        [Inject] UserState State { get; set; }
        [Inject] ApiManagerService api { get; set; }
        [CascadingParameter] Task<AuthenticationState> authenticationState { get; set; }

        string ddlRiverCode { get; set; }
        string ddlDistrict { get; set; }

        /// <summary>
        /// The rows the table shows. It starts as the same list object as allLocationsInitial, and
        /// FilterGridLocation replaces it with a narrowed copy. The river and district dropdowns
        /// are also built from this list, so their options follow the table's current rows.
        /// </summary>
        List<Location> allLocations = new List<Location>();
        /// <summary>
        /// The full list from the last API load. Search reads it and Filter narrows it, and neither
        /// one changes it.
        /// </summary>
        List<Location> allLocationsInitial = new List<Location>();
        /// <summary>
        /// The record that Save sends. A Guid.Empty id marks a new record (INSERT), and any other
        /// id marks an existing one (UPDATE). EditButtonClick fills it, and ResetValues returns it
        /// to the empty state.
        /// </summary>
        Location location = new Location();

        /// <summary>
        /// Passed to the table's Loading attribute so a progress bar shows while GetLocations waits
        /// on the API.
        /// </summary>
        bool _loading;
        string locationName;
        MudTextField<string> locationTextBox;
        MudSelect<string> refRiverCode;
        /// <summary>
        /// The autocomplete's current pick. It only affects the table when the Filter button runs
        /// FilterGridLocation.
        /// </summary>
        Location selectedLocation;
        MudTextField<decimal> milePtTextBox;
        MudSelect<string> refDistrict;
        /// <summary>
        /// Three states drive the alert: null shows nothing, true shows success and false shows
        /// failure.
        /// </summary>
        bool? isSavedSuccess;
        ClaimsPrincipal user;

        /// <summary>
        /// The heading above the form. It switches to "Update location: &lt;name&gt;" on Edit and
        /// back to this text on reset.
        /// </summary>
        string textLabel = "Enter new location:";
        decimal milePt = 0.00m;

        /// <summary>
        /// Builds the page by hand through the render tree API. Each sequence number is a fixed
        /// constant for its call site, so the diff can match frames between renders. Inside loops
        /// the same number repeats for every item, which is what the diff expects.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenComponent<PageTitleHeader>(1);
            builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.LocationOn);
            builder.AddAttribute(3, "Title", "Locations");
            builder.AddAttribute(4, "HasYearSelection", false);
            builder.AddAttribute(5, "HasRightIcon", false);
            builder.CloseComponent();

            // Nullable comparison: when the value is null neither branch matches, so no alert
            // renders.
            if (isSavedSuccess == true)
            {
                builder.OpenComponent<MudAlert>(6);
                builder.AddAttribute(7, "Severity", Severity.Success);
                builder.AddAttribute(8, "Dense", true);
                builder.AddAttribute(9, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(b => b.AddContent(11, "Saved Successfully")));
                builder.CloseComponent();
            }
            else if (isSavedSuccess == false)
            {
                builder.OpenComponent<MudAlert>(12);
                builder.AddAttribute(13, "Severity", Severity.Error);
                builder.AddAttribute(14, "Dense", true);
                builder.AddAttribute(15, "ContentAlignment", HorizontalAlignment.Center);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(b => b.AddContent(17, "Save Failed")));
                builder.CloseComponent();
            }
            builder.AddMarkupContent(18, "<br>");

            builder.OpenComponent<MudGrid>(19);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(grid =>
            {
                // left column: search and table
                grid.OpenComponent<MudItem>(21);
                grid.AddAttribute(22, "sm", 6);
                grid.AddAttribute(23, "xs", 12);
                grid.AddAttribute(24, "ChildContent", (RenderFragment)(left =>
                {
                    left.OpenComponent<MudPaper>(25);
                    left.AddAttribute(26, "Class", "pa-4 mb-4");
                    left.AddAttribute(27, "Elevation", 3);
                    left.AddAttribute(28, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudGrid>(29);
                        paper.AddAttribute(30, "Spacing", 2);
                        paper.AddAttribute(31, "ChildContent", (RenderFragment)(innerGrid =>
                        {
                            innerGrid.OpenComponent<MudStack>(32);
                            innerGrid.AddAttribute(33, "Justify", Justify.Center);
                            innerGrid.AddAttribute(34, "Row", true);
                            innerGrid.AddAttribute(35, "Spacing", 3);
                            innerGrid.AddAttribute(36, "AlignItems", AlignItems.Center);
                            innerGrid.AddAttribute(37, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudAutocomplete<Location>>(38);
                                stack.AddAttribute(39, "Variant", Variant.Outlined);
                                stack.AddAttribute(40, "AdornmentIcon", Icons.Material.Filled.Search);
                                stack.AddAttribute(41, "AdornmentColor", Color.Secondary);
                                stack.AddAttribute(42, "Margin", Margin.Dense);
                                stack.AddAttribute(43, "MaxItems", 20);
                                stack.AddAttribute(44, "Placeholder", "Location");
                                stack.AddAttribute(45, "SelectValueOnTab", true);
                                stack.AddAttribute(46, "Label", "Search Location name");
                                // The autocomplete calls SearchLocation with the typed text each
                                // time the text changes.
                                stack.AddAttribute(47, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Location>>>(SearchLocation));
                                // Sets the text shown for a picked location: null for no
                                // selection, and an empty string when the name itself is null.
                                stack.AddAttribute(48, "ToStringFunc", new Func<Location, string>(e => e == null ? null : e.locationName ?? ""));
                                stack.AddAttribute(49, "Value", selectedLocation);
                                // Only stores the pick. The table stays the same until Filter is
                                // clicked.
                                stack.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<Location>(this, value => selectedLocation = value));
                                stack.CloseComponent();

                                stack.OpenComponent<MudButton>(51);
                                stack.AddAttribute(52, "Variant", Variant.Outlined);
                                stack.AddAttribute(53, "Size", Size.Small);
                                stack.AddAttribute(54, "Color", Color.Primary);
                                stack.AddAttribute(55, "EndIcon", Icons.Material.Filled.FilterAlt);
                                stack.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, FilterGridLocation));
                                stack.AddAttribute(57, "ChildContent", (RenderFragment)(b => b.AddContent(58, "Filter")));
                                stack.CloseComponent();
                            }));
                            innerGrid.CloseComponent();
                        }));
                        paper.CloseComponent();
                    }));
                    left.CloseComponent();

                    left.OpenComponent<MudTable<Location>>(59);
                    left.AddAttribute(60, "SortLabel", "Sort By");
                    // Reads the field at render time, so assigning a new list to allLocations and
                    // re-rendering swaps the table's rows.
                    left.AddAttribute(61, "Items", allLocations);
                    left.AddAttribute(62, "Hover", true);
                    left.AddAttribute(63, "Breakpoint", Breakpoint.Sm);
                    left.AddAttribute(64, "Elevation", 3);
                    left.AddAttribute(65, "ReadOnly", true);
                    left.AddAttribute(66, "Loading", _loading);
                    left.AddAttribute(67, "LoadingProgressColor", Color.Info);
                    left.AddAttribute(68, "FixedHeader", true);
                    left.AddAttribute(69, "FixedFooter", true);
                    // Shows up to 100 rows per page. The pager below hides page numbers and only
                    // offers navigation.
                    left.AddAttribute(70, "RowsPerPage", 100);
                    left.AddAttribute(71, "HeaderContent", (RenderFragment)(head =>
                    {
                        head.OpenComponent<MudTh>(72);
                        head.AddAttribute(73, "ChildContent", (RenderFragment)(th =>
                        {
                            th.OpenComponent<MudTableSortLabel<Location>>(74);
                            th.AddAttribute(75, "SortBy", new Func<Location, object>(x => x.locationName));
                            th.AddAttribute(76, "ChildContent", (RenderFragment)(b => b.AddContent(77, "Location")));
                            th.CloseComponent();
                        }));
                        head.CloseComponent();

                        head.OpenComponent<MudTh>(78);
                        head.AddAttribute(79, "ChildContent", (RenderFragment)(th =>
                        {
                            th.OpenComponent<MudTableSortLabel<Location>>(80);
                            th.AddAttribute(81, "SortBy", new Func<Location, object>(x => x.riverCode));
                            th.AddAttribute(82, "ChildContent", (RenderFragment)(b => b.AddContent(83, "River")));
                            th.CloseComponent();
                        }));
                        head.CloseComponent();

                        head.OpenComponent<MudTh>(84);
                        head.AddAttribute(85, "ChildContent", (RenderFragment)(th =>
                        {
                            th.OpenComponent<MudTableSortLabel<Location>>(86);
                            th.AddAttribute(87, "SortBy", new Func<Location, object>(x => x.milePt));
                            th.AddAttribute(88, "ChildContent", (RenderFragment)(b => b.AddContent(89, "MilePt")));
                            th.CloseComponent();
                        }));
                        head.CloseComponent();

                        // An empty header cell for the edit-button column, so the header lines up
                        // with the four cells in each row.
                        head.OpenComponent<MudTh>(90);
                        head.CloseComponent();
                    }));
                    left.AddAttribute(91, "RowTemplate", (RenderFragment<Location>)(data => row =>
                    {
                        row.OpenComponent<MudTd>(92);
                        row.AddAttribute(93, "DataLabel", "Location");
                        row.AddAttribute(94, "ChildContent", (RenderFragment)(b => b.AddContent(95, data?.locationName)));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(96);
                        row.AddAttribute(97, "DataLabel", "River");
                        row.AddAttribute(98, "ChildContent", (RenderFragment)(b => b.AddContent(99, data?.riverCode)));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(100);
                        row.AddAttribute(101, "DataLabel", "MilePt");
                        row.AddAttribute(102, "ChildContent", (RenderFragment)(b => b.AddContent(103, data.milePt)));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(104);
                        row.AddAttribute(105, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<MudIconButton>(106);
                            cell.AddAttribute(107, "Icon", Icons.Material.Filled.Edit);
                            cell.AddAttribute(108, "Color", Color.Secondary);
                            cell.AddAttribute(109, "Size", Size.Small);
                            // The lambda captures this row's Location, so each edit button loads
                            // its own record into the form.
                            cell.AddAttribute(110, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditButtonClick(data)));
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    left.AddAttribute(111, "PagerContent", (RenderFragment)(pager =>
                    {
                        pager.OpenComponent<MudTablePager>(112);
                        pager.AddAttribute(113, "HorizontalAlignment", HorizontalAlignment.Start);
                        pager.AddAttribute(114, "HidePageNumber", true);
                        pager.CloseComponent();
                    }));
                    left.CloseComponent();
                }));
                grid.CloseComponent();

                // right column: edit form
                grid.OpenComponent<MudItem>(115);
                grid.AddAttribute(116, "sm", 6);
                grid.AddAttribute(117, "xs", 12);
                grid.AddAttribute(118, "ChildContent", (RenderFragment)(right =>
                {
                    right.OpenComponent<MudPaper>(119);
                    right.AddAttribute(120, "Elevation", 3);
                    right.AddAttribute(121, "Class", "p-4");
                    right.AddAttribute(122, "Style", "background-color:#B0BEC5");
                    right.AddAttribute(123, "ChildContent", (RenderFragment)(outer =>
                    {
                        outer.OpenComponent<MudPaper>(124);
                        outer.AddAttribute(125, "Elevation", 3);
                        outer.AddAttribute(126, "Class", "p-4 mb-2");
                        outer.AddAttribute(127, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudText>(128);
                            paper.AddAttribute(129, "Typo", Typo.body1);
                            paper.AddAttribute(130, "ChildContent", (RenderFragment)(text =>
                            {
                                text.OpenElement(131, "strong");
                                text.AddContent(132, textLabel);
                                text.CloseElement();
                            }));
                            paper.CloseComponent();
                        }));
                        outer.CloseComponent();

                        outer.OpenComponent<MudPaper>(133);
                        outer.AddAttribute(134, "Elevation", 3);
                        outer.AddAttribute(135, "Class", "p-4 mb-2");
                        outer.AddAttribute(136, "ChildContent", (RenderFragment)(form =>
                        {
                            form.OpenComponent<MudTextField<string>>(137);
                            form.AddAttribute(138, "Margin", Margin.Dense);
                            form.AddAttribute(139, "Label", "Location");
                            form.AddAttribute(140, "Variant", Variant.Outlined);
                            form.AddAttribute(141, "Clearable", true);
                            form.AddAttribute(142, "Value", locationName);
                            form.AddAttribute(143, "ValueChanged", EventCallback.Factory.Create<string>(this, value => locationName = value));
                            // The reference is set only after the first render. Until then it is
                            // null, which is why the handlers reach it through ?. calls.
                            form.AddComponentReferenceCapture(144, component => locationTextBox = (MudTextField<string>)component);
                            form.CloseComponent();

                            form.AddMarkupContent(145, "<br>");

                            form.OpenComponent<MudStack>(146);
                            form.AddAttribute(147, "Row", true);
                            form.AddAttribute(148, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudSelect<string>>(149);
                                stack.AddAttribute(150, "Margin", Margin.Dense);
                                stack.AddAttribute(151, "Label", "Location");
                                stack.AddAttribute(152, "Variant", Variant.Outlined);
                                stack.AddAttribute(153, "AnchorOrigin", Origin.BottomCenter);
                                stack.AddAttribute(154, "Clearable", true);
                                stack.AddAttribute(155, "Value", ddlRiverCode);
                                stack.AddAttribute(156, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ddlRiverCode = value));
                                stack.AddAttribute(157, "ChildContent", (RenderFragment)(items =>
                                {
                                    // Lists each river code once, sorted by code. The value and
                                    // the label are both the code string, which matches what
                                    // EditButtonClick assigns to ddlRiverCode.
                                    foreach (var rvr in allLocations.DistinctBy(x => x.riverCode).OrderBy(x => x.riverCode))
                                    {
                                        items.OpenComponent<MudSelectItem<string>>(158);
                                        items.AddAttribute(159, "Value", rvr.riverCode);
                                        items.AddAttribute(160, "ChildContent", (RenderFragment)(b => b.AddContent(161, rvr.riverCode)));
                                        items.CloseComponent();
                                    }
                                }));
                                stack.AddComponentReferenceCapture(162, component => refRiverCode = (MudSelect<string>)component);
                                stack.CloseComponent();

                                stack.OpenComponent<MudTextField<decimal>>(163);
                                stack.AddAttribute(164, "Margin", Margin.Dense);
                                stack.AddAttribute(165, "Label", "MilePt");
                                stack.AddAttribute(166, "Variant", Variant.Outlined);
                                // In a MudBlazor PatternMask each 0 accepts one digit, so the
                                // input takes the form 123.45.
                                stack.AddAttribute(167, "Mask", new PatternMask("000.00"));
                                stack.AddAttribute(168, "Clearable", true);
                                stack.AddAttribute(169, "Value", milePt);
                                stack.AddAttribute(170, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => milePt = value));
                                stack.AddComponentReferenceCapture(171, component => milePtTextBox = (MudTextField<decimal>)component);
                                stack.CloseComponent();
                            }));
                            form.CloseComponent();

                            form.AddMarkupContent(172, "<br>");

                            form.OpenComponent<MudSelect<string>>(173);
                            form.AddAttribute(174, "Margin", Margin.Dense);
                            form.AddAttribute(175, "Label", "District");
                            form.AddAttribute(176, "Variant", Variant.Outlined);
                            form.AddAttribute(177, "AnchorOrigin", Origin.BottomCenter);
                            form.AddAttribute(178, "Clearable", true);
                            form.AddAttribute(179, "Value", ddlDistrict);
                            form.AddAttribute(180, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ddlDistrict = value));
                            form.AddAttribute(181, "ChildContent", (RenderFragment)(items =>
                            {
                                // Lists one option per district number, sorted by number. The
                                // option value is the district's Guid as a string, which SaveClick
                                // parses back with Guid.Parse.
                                foreach (var dst in allLocations.DistinctBy(x => x.districtNumber).OrderBy(x => x.districtNumber))
                                {
                                    items.OpenComponent<MudSelectItem<string>>(182);
                                    // Uses Guid.ToString() so the value matches the string
                                    // EditButtonClick puts in ddlDistrict and the selection shows
                                    // when a row is edited.
                                    items.AddAttribute(183, "Value", dst.districtId.ToString());
                                    items.AddAttribute(184, "ChildContent", (RenderFragment)(b => b.AddContent(185, dst.districtNumber)));
                                    items.CloseComponent();
                                }
                            }));
                            form.AddComponentReferenceCapture(186, component => refDistrict = (MudSelect<string>)component);
                            form.CloseComponent();
                        }));
                        outer.CloseComponent();

                        outer.OpenComponent<MudPaper>(187);
                        outer.AddAttribute(188, "Elevation", 3);
                        outer.AddAttribute(189, "Class", "p-4");
                        outer.AddAttribute(190, "ChildContent", (RenderFragment)(paper =>
                        {
                            paper.OpenComponent<MudStack>(191);
                            paper.AddAttribute(192, "AlignItems", AlignItems.End);
                            paper.AddAttribute(193, "Justify", Justify.FlexEnd);
                            paper.AddAttribute(194, "Row", true);
                            paper.AddAttribute(195, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudButton>(196);
                                stack.AddAttribute(197, "Color", Color.Secondary);
                                stack.AddAttribute(198, "Variant", Variant.Outlined);
                                // Clears the form and the alert without calling the API.
                                stack.AddAttribute(199, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetClick));
                                stack.AddAttribute(200, "ChildContent", (RenderFragment)(b => b.AddContent(201, "Reset")));
                                stack.CloseComponent();

                                stack.OpenComponent<MudButton>(202);
                                stack.AddAttribute(203, "Color", Color.Secondary);
                                stack.AddAttribute(204, "Variant", Variant.Filled);
                                stack.AddAttribute(205, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveClick));
                                stack.AddAttribute(206, "ChildContent", (RenderFragment)(b => b.AddContent(207, "Save Location")));
                                stack.CloseComponent();
                            }));
                            paper.CloseComponent();
                        }));
                        outer.CloseComponent();
                    }));
                    right.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Waits for the cascading authentication state before loading data. The ?. on state keeps
        /// user null when no state is provided.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Obtain the current authentication state
            var state = await authenticationState;
            // Access the user from the authentication state
            user = state?.User;

            // Not awaited, so initialization finishes while the fetch runs. GetLocations calls
            // StateHasChanged itself once the data arrives.
            GetLocations();
        }

        /// <summary>
        /// Being async void, nothing awaits this method and the renderer does not track it. The
        /// explicit StateHasChanged at the end is what makes the loaded rows and the cleared
        /// spinner appear.
        /// </summary>
        private async void GetLocations()
        {
            // Setting the flag does not re-render by itself. The spinner shows only if something
            // else renders the page before the API call returns.
            _loading = true;
            allLocationsInitial = await api.GetLocations();
            // Both fields now point at the same list, which also undoes any earlier Filter.
            allLocations = allLocationsInitial;
            _loading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Narrows the table to the picked location by matching ids as strings. If nothing is
        /// picked, the table keeps its current rows.
        /// </summary>
        private void FilterGridLocation()
        {
            if (selectedLocation != null)
                allLocations = allLocationsInitial?.Where(x => x.id.ToString() == selectedLocation.id.ToString()).ToList();

        }

        /// <summary>
        /// Validates the inputs, builds or updates the shared location, and calls UpsertLocation
        /// unless the trimmed name is empty. It then records the result for the alert, clears the
        /// form after a success, and reloads the list. Any exception on the way, such as Guid.Parse
        /// on a null or empty district or Trim on a null name, lands in the catch and shows "Save
        /// Failed".
        /// </summary>
        private async void SaveClick()
        {
            //validate form
            locationTextBox?.Validate();
            // The ?. calls skip any control whose reference has not been captured yet.
            refRiverCode?.Validate();
            milePtTextBox.Validate();
            refDistrict?.Validate();

            try
            {

                // If the GUID is empty, it indicates a new location
                if (location.id != Guid.Empty)
                {
                    // A non-empty id means the values came from EditButtonClick, so the existing
                    // record is updated in place with the form values.
                    location.action = "UPDATE";

                    // Trims and upper-cases the name, so " mile 5 " is stored as "MILE 5".
                    location.locationName = locationName.Trim().ToUpper();
                    location.riverCode = ddlRiverCode;
                    location.milePt = milePt;
                    // ddlDistrict holds the district Guid as text from the dropdown. A null or
                    // empty value throws here, and the catch below handles it.
                    location.districtId = Guid.Parse(ddlDistrict);
                }
                else
                {
                    // Replaces the shared object with a fresh record that has its own new id.
                    // ResetValues later empties that id after a successful save.
                    location = new Location
                        {
                            action = "INSERT",
                            id = Guid.NewGuid(),
                            locationName = locationName.Trim().ToUpper(),
                            riverCode = ddlRiverCode,
                            milePt = milePt,
                            districtId = Guid.Parse(ddlDistrict)
                        };
                }

                // Stamps the record with the current user's email, or null when no user state or
                // user is available.
                location.userEmail = State?.GetCurrentUser()?.email;

                // A blank or whitespace-only name skips the API call and counts as a failure. For
                // example, "   " trims to length 0, so result is false and the error alert shows.
                var result = (locationName.Trim().Length == 0) ? false : await api.UpsertLocation(location);


                isSavedSuccess = result;

                if (isSavedSuccess == true)
                {
                    // Clears the form only after a success, so a failed save keeps the user's
                    // input for another try.
                    ResetValues();
                }

                // Reloads the list after every save attempt that does not throw. This also drops
                // any active Filter, because both lists are reset to the fresh data.
                GetLocations();

            }
            catch (Exception)
            {
                // Leaves the form values as they are, so the user can correct the input and save
                // again.
                isSavedSuccess = false;
            }

            // Needed because this async void handler finishes after the event callback's own
            // re-render.
            StateHasChanged();
        }

        /// <summary>
        /// Switches the form into update mode for the clicked row. It clears old validation
        /// messages, copies the row's fields into the shared location (giving it a non-empty id, so
        /// the next Save sends UPDATE), and fills the bound form fields.
        /// </summary>
        private void EditButtonClick(Location clickedRecord)
        {
            locationTextBox?.ResetValidation();
            refRiverCode?.ResetValidation();
            milePtTextBox?.ResetValidation();
            refDistrict?.ResetValidation();

            // The heading shows which record is being edited.
            textLabel = "Update location: " + clickedRecord.locationName;
            location.locationName = clickedRecord.locationName;
            location.id = clickedRecord.id;
            location.riverCode = clickedRecord.riverCode;
            location.milePt = clickedRecord.milePt;
            location.districtNumber = clickedRecord.districtNumber;
            location.districtId = clickedRecord.districtId;

            locationName = clickedRecord.locationName;
            ddlRiverCode = clickedRecord.riverCode;
            milePt = clickedRecord.milePt;
            // Converts the Guid to the same string form the district options use as their value,
            // so the dropdown selects the matching district.
            ddlDistrict = clickedRecord.districtId.ToString();



            // Called from a button callback that re-renders anyway. This call queues one more
            // render.
            StateHasChanged();

        }

        /// <summary>
        /// Clears the alert and validation messages, then puts the form back into new-record mode
        /// through ResetValues.
        /// </summary>
        private void ResetClick()
        {
            isSavedSuccess = null;

            locationTextBox.ResetValidation();
            refRiverCode.ResetValidation();
            milePtTextBox?.ResetValidation();
            refDistrict?.ResetValidation();

            ResetValues();

            StateHasChanged();




        }

        /// <summary>
        /// Serves the autocomplete from the already loaded master list, so no API call is made. An
        /// empty input returns every location, and the autocomplete then shows at most 20 (its
        /// MaxItems). Otherwise it matches any name that contains the text, ignoring case. For
        /// example, "mile" matches "MILE 5". Nothing here awaits, so the results come back at once
        /// and the cancellation token is not checked.
        /// </summary>
        private async Task<IEnumerable<Location>> SearchLocation(string value, CancellationToken token)
        {
            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return allLocationsInitial.AsEnumerable();
            return allLocationsInitial.Where(x => x.locationName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }



        /// <summary>
        /// Returns the form and the shared location to new-record mode. The empty id makes the next
        /// Save take the INSERT branch, and the heading goes back to the default text. Callers
        /// re-render afterwards, either directly or through the callback.
        /// </summary>
        private void ResetValues()
        {
            locationName = null;        
            location.locationName = null;
            location.action = null;
            location.id = Guid.Empty;
            location.riverCode = null;
            location.milePt = 0.00m;
            location.districtId = Guid.Empty;
            ddlRiverCode = null;
            ddlDistrict = null;
            milePt = 0.00m;
            textLabel = "Enter new location:";


        }


    }
}
