/*
 * Builds a MudBlazor dialog that collects an origin, a destination, a commodity, a barge type and
 * a tonnage, then inserts one tons-per-barge record for the year the caller supplies. The parent
 * passes the lookup lists in as parameters. The three autocompletes query those lists through the
 * search methods, and every input's ValueChanged callback writes the user's pick into a private
 * field. Submit reads those fields, sends an INSERT record through the API service and closes the
 * dialog with the new record's id, or with Guid.Empty when the save is not confirmed. Cancel
 * closes the dialog with a cancelled result instead.
 */
#pragma warning disable 1591

namespace CostStandards.Client.Pages.Cost.DialogService
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System.Threading.Tasks;
    using MudBlazor;
    using System.Collections.Generic;
    using CostStandards.Client.Models.MasterData;
    using CostStandards.Client.Models.Operational;
    using System;
    using System.Security.Claims;
    using CostStandards.Client.StateManagement;
    using System.Linq;
    using CostStandards.Client.Services;
    using Microsoft.AspNetCore.Authorization;

    /// <summary>
    /// The roles are given as a comma-separated list, so a user in either role satisfies the
    /// attribute.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public class CmpAddTonsPerBarge : ComponentBase
    {
        #region PARAMETERS and VARIABLES
        /// <summary>
        /// This task is awaited once in OnInitializedAsync, where the user is read from it.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        /// <summary>
        /// The dialog service cascades this instance when it shows the component, and both Submit
        /// and Cancel end the dialog through it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Both the origin search and the destination search filter this one list, so it must be
        /// non-null before either autocomplete searches.
        /// </summary>
        [Parameter] public List<Location> locationList { get; set; }
        [Parameter] public List<Commodity> commodityList { get; set; }
        /// <summary>
        /// This list is enumerated and sorted on every render of the barge type select, so it must
        /// be non-null before the first render.
        /// </summary>
        [Parameter] public List<BargeType> bargeTypeList { get; set; }
        [Parameter] public List<TonsPerBarge> tonsPerBarges { get; set; }
        /// <summary>
        /// Submit converts this with int.Parse, so a null or non-numeric string throws there and
        /// the record is not sent.
        /// </summary>
        [Parameter] public string selectedYear { get; set; }

        /// <summary>
        /// Each reference is captured after its component renders, so it is null until the first
        /// render has finished, which is why Submit uses null-conditional calls.
        /// </summary>
        private MudAutocomplete<Location> refOrigin;
        private Location ddlOrigin { get; set; }
        private MudAutocomplete<Location> refDestination;
        private Location ddlDestination { get; set; }
        private MudAutocomplete<Commodity> refCommodity;
        private Commodity ddlCommodity { get; set; }
        private MudSelect<string> refBargeType;
        /// <summary>
        /// Holds the selected barge type's Guid as text, because the select items use id.ToString()
        /// as their values; Submit parses it back into a Guid.
        /// </summary>
        private string ddlBargeType { get; set; }

        private ClaimsPrincipal user;
        /// <summary>
        /// Starts at zero with four decimal places, and the Tons field is not marked Required, so
        /// whatever value it holds is copied into the record unchanged.
        /// </summary>
        private decimal? txtTons = 0.0000m;

        private const string SearchIcon = Icons.Material.Filled.Search;
        private const string CancelIcon = Icons.Material.Filled.Cancel;
        private const string SaveIcon = Icons.Material.Filled.Save;
        #endregion

        #region Layout
        /// <summary>
        /// The sequence numbers passed to the builder are fixed literals that Blazor's diff uses to
        /// match frames between renders, so any new attribute or component needs its own literal
        /// placed in order rather than a computed number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "Style", "background-color:#B0BEC5");
            // The dialog content is a column of five papers: origin, destination, commodity, barge
            // type with tons, and the buttons.
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
            {
                // origin
                content.OpenComponent<MudPaper>(3);
                content.AddAttribute(4, "Elevation", 3);
                content.AddAttribute(5, "Class", "p-2 mud-width-full");
                content.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudAutocomplete<Location>>(7);
                    paper.AddAttribute(8, "Variant", Variant.Outlined);
                    paper.AddAttribute(9, "AdornmentIcon", SearchIcon);
                    paper.AddAttribute(10, "AdornmentColor", Color.Secondary);
                    paper.AddAttribute(11, "Margin", Margin.Dense);
                    paper.AddAttribute(12, "MaxItems", 20);
                    paper.AddAttribute(13, "Placeholder", "Origin");
                    paper.AddAttribute(14, "SelectValueOnTab", true);
                    paper.AddAttribute(15, "Label", "Origin Location");
                    paper.AddAttribute(16, "Required", true);
                    // MudAutocomplete calls this on each change of the typed text and shows at
                    // most MaxItems of the returned locations.
                    paper.AddAttribute(17, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Location>>>(SearchOriginLocation));
                    // Shows only the location name, and a null selection renders as no text.
                    paper.AddAttribute(18, "ToStringFunc", new Func<Location, string>(e => e == null ? null : $"{e.locationName}"));
                    paper.AddAttribute(19, "Value", ddlOrigin);
                    // Because the callback is created with this component as its receiver,
                    // invoking it re-renders the dialog, so the Value attribute above receives the
                    // new selection on the next render.
                    paper.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<Location>(this, value => ddlOrigin = value));
                    // Submit uses this captured reference to call Validate on the origin input.
                    paper.AddComponentReferenceCapture(21, value => refOrigin = (MudAutocomplete<Location>)value);
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                // destination
                content.OpenComponent<MudPaper>(23);
                content.AddAttribute(24, "Elevation", 3);
                content.AddAttribute(25, "Class", "p-2 mud-width-full mt-2");
                content.AddAttribute(26, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudAutocomplete<Location>>(27);
                    paper.AddAttribute(28, "Variant", Variant.Outlined);
                    paper.AddAttribute(29, "AdornmentIcon", SearchIcon);
                    paper.AddAttribute(30, "AdornmentColor", Color.Secondary);
                    paper.AddAttribute(31, "Margin", Margin.Dense);
                    paper.AddAttribute(32, "MaxItems", 20);
                    paper.AddAttribute(33, "Placeholder", "Destination");
                    paper.AddAttribute(34, "SelectValueOnTab", true);
                    paper.AddAttribute(35, "Label", "Destination Location");
                    paper.AddAttribute(36, "Required", true);
                    // Searches the same locationList as the origin field, filtered by the same
                    // rule.
                    paper.AddAttribute(37, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Location>>>(SearchDestinationLocation));
                    paper.AddAttribute(38, "ToStringFunc", new Func<Location, string>(e => e == null ? null : $"{e.locationName}"));
                    paper.AddAttribute(39, "Value", ddlDestination);
                    paper.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<Location>(this, value => ddlDestination = value));
                    paper.AddComponentReferenceCapture(41, value => refDestination = (MudAutocomplete<Location>)value);
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                // commodity
                content.OpenComponent<MudPaper>(43);
                content.AddAttribute(44, "Elevation", 3);
                content.AddAttribute(45, "Class", "p-2 mud-width-full mt-2");
                content.AddAttribute(46, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudAutocomplete<Commodity>>(47);
                    paper.AddAttribute(48, "Variant", Variant.Outlined);
                    paper.AddAttribute(49, "AdornmentIcon", SearchIcon);
                    paper.AddAttribute(50, "AdornmentColor", Color.Secondary);
                    paper.AddAttribute(51, "Margin", Margin.Dense);
                    paper.AddAttribute(52, "MaxItems", 20);
                    paper.AddAttribute(53, "Placeholder", "Commodity");
                    paper.AddAttribute(54, "SelectValueOnTab", true);
                    paper.AddAttribute(55, "Label", "Commodity");
                    paper.AddAttribute(56, "Required", true);
                    // The search function receives the typed text and a cancellation token and
                    // returns commodities from commodityList.
                    paper.AddAttribute(57, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Commodity>>>(SearchCommodity));
                    paper.AddAttribute(58, "ToStringFunc", new Func<Commodity, string>(e => e == null ? null : $"{e.commodityName}"));
                    paper.AddAttribute(59, "Value", ddlCommodity);
                    paper.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<Commodity>(this, value => ddlCommodity = value));
                    paper.AddComponentReferenceCapture(61, value => refCommodity = (MudAutocomplete<Commodity>)value);
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                // barge type and tons
                content.OpenComponent<MudPaper>(63);
                content.AddAttribute(64, "Elevation", 3);
                content.AddAttribute(65, "Class", "p-2 mud-width-full mt-2");
                content.AddAttribute(66, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(67);
                    paper.AddAttribute(68, "Justify", Justify.FlexStart);
                    paper.AddAttribute(69, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(70);
                        grid.AddAttribute(71, "xs", 12);
                        grid.AddAttribute(72, "sm", 6);
                        grid.AddAttribute(73, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudSelect<string>>(74);
                            item.AddAttribute(75, "Margin", Margin.Dense);
                            item.AddAttribute(76, "Label", "Barge Type");
                            item.AddAttribute(77, "Variant", Variant.Outlined);
                            item.AddAttribute(78, "AnchorOrigin", Origin.BottomCenter);
                            item.AddAttribute(79, "Required", true);
                            item.AddAttribute(80, "Value", ddlBargeType);
                            item.AddAttribute(81, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ddlBargeType = value));
                            item.AddAttribute(82, "ChildContent", (RenderFragment)(select =>
                            {
                                // The options are re-sorted by barge type name on every render;
                                // reusing sequence numbers 83 to 86 for each pass of the loop is
                                // accepted by Blazor's diff.
                                foreach (var bg in bargeTypeList.OrderBy(x => x.bargeType))
                                {
                                    select.OpenComponent<MudSelectItem<string>>(83);
                                    // The Guid is stored as a string so that the select can stay
                                    // typed as string; the caption is the barge type name.
                                    select.AddAttribute(84, "Value", bg.id.ToString());
                                    select.AddAttribute(85, "ChildContent", (RenderFragment)(option => option.AddContent(86, bg.bargeType)));
                                    select.CloseComponent();
                                }
                            }));
                            item.AddComponentReferenceCapture(87, value => refBargeType = (MudSelect<string>)value);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(89);
                        grid.AddAttribute(90, "xs", 12);
                        grid.AddAttribute(91, "sm", 6);
                        grid.AddAttribute(92, "ChildContent", (RenderFragment)(item =>
                        {
                            // The field is bound to a nullable decimal, so txtTons can hold null
                            // as well as a number.
                            item.OpenComponent<MudTextField<decimal?>>(93);
                            item.AddAttribute(94, "Label", "Tons");
                            item.AddAttribute(95, "Variant", Variant.Outlined);
                            item.AddAttribute(96, "Margin", Margin.Dense);
                            item.AddAttribute(97, "Adornment", Adornment.Start);
                            item.AddAttribute(98, "Value", txtTons);
                            item.AddAttribute(99, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => txtTons = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                // buttons
                content.OpenComponent<MudPaper>(101);
                content.AddAttribute(102, "Elevation", 3);
                content.AddAttribute(103, "Class", "p-2 mud-width-full my-2");
                content.AddAttribute(104, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(105);
                    paper.AddAttribute(106, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(107);
                        grid.AddAttribute(108, "xs", 12);
                        grid.AddAttribute(109, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudStack>(110);
                            item.AddAttribute(111, "Justify", Justify.Center);
                            item.AddAttribute(112, "AlignItems", AlignItems.Center);
                            item.AddAttribute(113, "Row", true);
                            item.AddAttribute(114, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudButton>(115);
                                stack.AddAttribute(116, "StartIcon", CancelIcon);
                                stack.AddAttribute(117, "Color", Color.Secondary);
                                stack.AddAttribute(118, "Variant", Variant.Filled);
                                // Cancel takes no arguments, so the factory wraps it as a plain
                                // action that ignores the mouse event.
                                stack.AddAttribute(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                                stack.AddAttribute(120, "ChildContent", (RenderFragment)(button => button.AddContent(121, "Cancel")));
                                stack.CloseComponent();

                                stack.OpenComponent<MudButton>(123);
                                stack.AddAttribute(124, "StartIcon", SaveIcon);
                                stack.AddAttribute(125, "Color", Color.Secondary);
                                stack.AddAttribute(126, "Variant", Variant.Filled);
                                // Submit is async void, so this callback only starts it, and the
                                // click handling returns before the API call completes.
                                stack.AddAttribute(127, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                                stack.AddAttribute(128, "ChildContent", (RenderFragment)(button => button.AddContent(129, "Save")));
                                stack.CloseComponent();
                            }));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        protected async override Task OnInitializedAsync()
        {
            // If the cascaded state resolves to null, user stays null.
            var authState = await authenticationState;
            user = authState?.User;
        }

        #region DropDown Lists
        /// <summary>
        /// Returns one location per distinct name, keeping the first in list order; for example,
        /// two entries named Riverside with different ids yield only the first, so its id is the
        /// one that gets saved.
        /// </summary>
        private async Task<IEnumerable<Location>> SearchOriginLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
                return locationList.DistinctBy(x => x.locationName).AsEnumerable();
            // The match is a case-insensitive substring test, so typing "ORK" returns a location
            // named New York.
            return locationList.DistinctBy(x => x.locationName).Where(x => x.locationName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Uses the same rule as the origin search: one entry per name, filtered by a
        /// case-insensitive substring.
        /// </summary>
        private async Task<IEnumerable<Location>> SearchDestinationLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
                return locationList.DistinctBy(x => x.locationName).AsEnumerable();
            return locationList.DistinctBy(x => x.locationName).Where(x => x.locationName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Uses the same rule for commodity names: an empty query returns every distinct name, and
        /// otherwise it keeps the names containing the text in any case.
        /// </summary>
        private async Task<IEnumerable<Commodity>> SearchCommodity(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
                return commodityList.DistinctBy(x => x.commodityName).AsEnumerable();
            return commodityList.DistinctBy(x => x.commodityName).Where(x => x.commodityName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }
        #endregion

        #region Save Reject
        /// <summary>
        /// Builds a new record from the dialog fields, sends it, and closes the dialog with an id
        /// that tells the caller whether the insert succeeded.
        /// </summary>
        private async void Submit()
        {
            // Validate makes each required input display its error state, while the record is
            // still built below in every case.
            refOrigin?.Validate();
            refDestination?.Validate();
            refCommodity?.Validate();
            refBargeType?.Validate();

            // A missing origin, destination or commodity, a null barge type or an unparsable year
            // throws inside this block; that exception matches only the final catch, which does
            // nothing, so the dialog stays open.
            try
            {
                // save
                TonsPerBarge result = new TonsPerBarge();
                result.action = "INSERT";
                // The id is generated here in the client, and the caller receives it back when the
                // save succeeds.
                result.id = Guid.NewGuid();
                result.originLocationId = ddlOrigin.id;
                result.destinationLocationId = ddlDestination.id;
                result.commodityId = ddlCommodity.id;
                // Parses the barge type text from the select back into a Guid; it throws when
                // nothing has been selected.
                result.bargeTypeId = new Guid(ddlBargeType);
                result.tons = txtTons;
                result.year = int.Parse(selectedYear);
                // The email is null when the user state or the current user is absent, and the
                // record is still sent.
                result.userEmail = State?.GetCurrentUser()?.email;

                bool response = await api.UpsertTonsPerBarge(result);
                // A false reply from the API replaces the id with Guid.Empty, so the caller can
                // detect a failed insert from the value alone.
                if (!response) result.id = Guid.Empty;

                // The result is always Ok here, so the caller must compare the returned Guid with
                // Guid.Empty rather than check for cancellation.
                MudDialog.Close(DialogResult.Ok<Guid>(result.id));
            }
            catch (HttpRequestException)
            {
                // A failed HTTP request also closes the dialog, with Guid.Empty standing for no
                // insert.
                MudDialog.Close(DialogResult.Ok<Guid>(Guid.Empty));
            }
            catch(Exception) { }
        }

        /// <summary>
        /// Closes the dialog with a cancelled result, so the caller receives no Guid.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();
        #endregion

        #region Injections
        /// <summary>
        /// Supplies the current user whose email is stamped on the record in Submit.
        /// </summary>
        [Inject] private UserState State { get; set; }
        /// <summary>
        /// Sends the assembled record; its boolean reply decides whether Submit returns the new id
        /// or Guid.Empty.
        /// </summary>
        [Inject] private ApiManagerService api { get; set; }
        #endregion
    }
}
