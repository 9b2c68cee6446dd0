/*
 * A Blazor dialog where the user picks a barge type and enters ten decimal cost values for one
 * year, then posts them as a new record through the API service. The render tree is built by hand.
 * BuildRenderTree passes title and content fragments to a MudDialog, and the content stacks three
 * papers: the type select, the cost grid and the buttons. Each input writes back into a private
 * field through its ValueChanged callback, so those fields hold the form state that Submit reads.
 * Submit closes the dialog with the new record's id, or with Guid.Empty when the save fails or an
 * HTTP error occurs, while Cancel cancels the dialog.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Json;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Models;
using CostStandards.Client.Services;
using CostStandards.Client.Models.Cost;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;

namespace CostStandards.Client.Pages.Cost.DialogService
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public class CmpAddBargeTypeCost : ComponentBase
    {
        private const string TitleIcon = Icons.Material.Filled.CropLandscape;
        private const string CancelIcon = Icons.Material.Filled.Cancel;
        private const string SaveIcon = Icons.Material.Filled.Save;

        private List<BargeType> allbargeTypes = new();
        private BargeTypeCost bgTypeCost = new();
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        /// <summary>
        /// Supplied by the MudBlazor dialog host. Submit and Cancel both finish the dialog through
        /// it, so the dialog must be shown through the dialog service for this to be set.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        /// <summary>
        /// Options for the barge type select. The render loop enumerates this list directly, so it
        /// has to be passed in non-null.
        /// </summary>
        [Parameter] public List<BargeType> bgTypeList { get; set; }
        /// <summary>
        /// Parsed with Int32.Parse in Submit. A null or non-numeric value throws there and lands in
        /// the general catch, so nothing is saved and the dialog stays open.
        /// </summary>
        [Parameter] public string selectedYear { get; set; }
        /// <summary>
        /// Holds the selected barge type's id in string form and stays null until an item is
        /// chosen. Submit turns it back into a Guid.
        /// </summary>
        private string ddlBgType { get; set; }
        /// <summary>
        /// Each cost starts at zero. The fields are nullable, so a value the text field reports as
        /// null is sent to the API unchanged.
        /// </summary>
        private decimal? txtTotalBargeCost = 0.0000m;
        private decimal? txtVariableBargeCost = 0.0000m;
        private decimal? txtContribution1 = 0.0000m;
        private decimal? txtContribution2 = 0.0000m;
        private decimal? txtContribution3 = 0.0000m;
        private decimal? txtCleaningDaysDed = 0.0000m;
        private decimal? txtCleaningDaysNonDed = 0.0000m;
        private decimal? txtShiftToClean = 0.0000m;
        private decimal? txtShiftToCleanDedSuperTank = 0.0000m;
        private decimal? txtBargeRepair = 0.0000m;
        /// <summary>
        /// Captured during rendering so that Submit can ask the select to run its Required
        /// validation.
        /// </summary>
        MudSelect<string> refBgType;

        /// <summary>
        /// Taken from the cascading authentication state once, during initialisation.
        /// </summary>
        private ClaimsPrincipal user;

        /// <summary>
        /// Sequence numbers only have to be unique within one builder. Every nested RenderFragment
        /// gets its own builder, which is why each fragment starts again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "Style", "background-color:#B0BEC5");
            // Method groups are cast to RenderFragment so that MudDialog calls them while
            // rendering its title and content slots.
            builder.AddAttribute(2, "TitleContent", (RenderFragment)RenderTitle);
            builder.AddAttribute(3, "DialogContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        private void RenderTitle(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h6);
            builder.AddAttribute(2, "Align", Align.Center);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<MudIcon>(0);
                title.AddAttribute(1, "Icon", TitleIcon);
                title.AddAttribute(2, "Class", "mr-3");
                title.AddAttribute(3, "Size", Size.Large);
                title.CloseComponent();
                title.AddMarkupContent(4, " Add new barge type cost");
            }));
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 3);
            builder.AddAttribute(2, "Class", "p-2 mud-width-full");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderBargeTypeSelect);
            builder.CloseComponent();

            // Sequence numbers continue from 4 and then 8 within this builder, which keeps the
            // three papers distinct when the renderer diffs them.
            builder.OpenComponent<MudPaper>(4);
            builder.AddAttribute(5, "Elevation", 3);
            builder.AddAttribute(6, "Class", "p-2 mud-width-full mt-2");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderCostFields);
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(8);
            builder.AddAttribute(9, "Elevation", 3);
            builder.AddAttribute(10, "Class", "p-2 mud-width-full my-2");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderButtons);
            builder.CloseComponent();
        }

        private void RenderBargeTypeSelect(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddAttribute(1, "Margin", Margin.Dense);
            builder.AddAttribute(2, "Label", "Barge Type");
            builder.AddAttribute(3, "Variant", Variant.Outlined);
            builder.AddAttribute(4, "AnchorOrigin", Origin.BottomCenter);
            builder.AddAttribute(5, "Required", true);
            builder.AddAttribute(6, "Value", ddlBgType);
            // Binding the callback to this makes the component re-render after the selection is
            // stored.
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ddlBgType = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(items =>
            {
                // Adds one item per barge type. The id string is the item's value and the
                // bargeType text is its label.
                foreach (BargeType bg in bgTypeList)
                {
                    items.OpenComponent<MudSelectItem<string>>(0);
                    items.AddAttribute(1, "Value", bg.id.ToString());
                    items.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, bg.bargeType)));
                    items.CloseComponent();
                }
            }));
            // Stores the select instance after render, which gives Submit something to validate.
            builder.AddComponentReferenceCapture(9, component => refBgType = (MudSelect<string>)component);
            builder.CloseComponent();
        }

        private void RenderCostFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Justify", Justify.FlexStart);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                // Each call passes the field's current value together with a lambda that writes a
                // new value back into the same field.
                RenderCostField(grid, "Total Barge Cost", txtTotalBargeCost, value => txtTotalBargeCost = value);
                RenderCostField(grid, "Variable Barge Cost", txtVariableBargeCost, value => txtVariableBargeCost = value);
                RenderCostField(grid, "Contribution 1", txtContribution1, value => txtContribution1 = value);
                RenderCostField(grid, "Contribution 2", txtContribution2, value => txtContribution2 = value);
                RenderCostField(grid, "Contribution 3", txtContribution3, value => txtContribution3 = value);
                RenderCostField(grid, "Cleaning Days Ded", txtCleaningDaysDed, value => txtCleaningDaysDed = value);
                RenderCostField(grid, "Cleaning Days Non Ded", txtCleaningDaysNonDed, value => txtCleaningDaysNonDed = value);
                RenderCostField(grid, "Shift To Clean", txtShiftToClean, value => txtShiftToClean = value);
                RenderCostField(grid, "Shift To Clean Ded Super", txtShiftToCleanDedSuperTank, value => txtShiftToCleanDedSuperTank = value);
                RenderCostField(grid, "Barge Repair", txtBargeRepair, value => txtBargeRepair = value);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one grid cell that spans all 12 columns on extra-small screens and 3 of 12 from
        /// small screens up. That gives four fields per row, so the ten fields fall into rows of 4,
        /// 4 and 2.
        /// </summary>
        private void RenderCostField(RenderTreeBuilder builder, string label, decimal? value, Action<decimal?> setValue)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTextField<decimal?>>(0);
                item.AddAttribute(1, "Label", label);
                item.AddAttribute(2, "Variant", Variant.Outlined);
                item.AddAttribute(3, "Margin", Margin.Dense);
                item.AddAttribute(4, "Adornment", Adornment.Start);
                item.AddAttribute(5, "Value", value);
                // Wrapping the setter in an EventCallback both stores the typed value and triggers
                // a re-render of this component.
                item.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, setValue));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddAttribute(1, "xs", 12);
                grid.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(0);
                    item.AddAttribute(1, "Justify", Justify.Center);
                    item.AddAttribute(2, "AlignItems", AlignItems.Center);
                    item.AddAttribute(3, "Row", true);
                    item.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
                    {
                        // Offsets 0 and 10 keep the two buttons apart. Each button uses six
                        // sequence numbers, so Cancel takes 0 to 5 and Save takes 10 to 15.
                        RenderButton(stack, 0, CancelIcon, "Cancel", Cancel);
                        RenderButton(stack, 10, SaveIcon, "Save", Submit);
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses the sequence numbers from sequence through sequence+5, so callers have to space
        /// their calls at least six apart.
        /// </summary>
        private void RenderButton(RenderTreeBuilder builder, int sequence, string icon, string text, Action onClick)
        {
            builder.OpenComponent<MudButton>(sequence);
            builder.AddAttribute(sequence + 1, "StartIcon", icon);
            builder.AddAttribute(sequence + 2, "Color", Color.Secondary);
            builder.AddAttribute(sequence + 3, "Variant", Variant.Filled);
            // The plain Action becomes a mouse click callback. After the handler runs, the
            // component re-renders.
            builder.AddAttribute(sequence + 4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Waits for the cascading authentication task. If the state comes back null, user
            // stays null.
            AuthenticationState authState = await authenticationState;
            user = authState?.User;
        }

        /// <summary>
        /// Declared async void so it can be passed as an Action to RenderButton. Validate only
        /// refreshes the select's error display, and the method carries on either way.
        /// </summary>
        private async void Submit()
        {
            refBgType?.Validate();
            try
            {
                BargeTypeCost objBgType = new BargeTypeCost();
                // Marks the record for insertion under a freshly generated id.
                objBgType.action = "INSERT";
                objBgType.id = Guid.NewGuid();
                // An empty selection makes this constructor throw. That exception goes to the
                // general catch, so the dialog stays open.
                objBgType.bargeTypeId = new Guid(ddlBgType);
                objBgType.totalBargeCost = txtTotalBargeCost;
                objBgType.variableBargeCost = txtVariableBargeCost;
                objBgType.contribution1 = txtContribution1;
                objBgType.contribution2 = txtContribution2;
                objBgType.contribution3 = txtContribution3;
                objBgType.cleaningDaysDed = txtCleaningDaysDed;
                objBgType.cleaningDaysNonDed = txtCleaningDaysNonDed;
                objBgType.shiftToClean = txtShiftToClean;
                objBgType.shiftToCleanDedSuperTank = txtShiftToCleanDedSuperTank;
                objBgType.bargeRepair = txtBargeRepair;
                objBgType.year = Int32.Parse(selectedYear);
                // Null when there is no current user.
                objBgType.userEmail = State?.GetCurrentUser()?.email;
                // The service reports success as a boolean.
                var success = await api.UpsertBargeTypeCost(objBgType);
                if (!success)
                {
                    // On a false result the id is cleared to Guid.Empty, so the caller can detect
                    // the failure from the dialog result alone.
                    objBgType.id = Guid.Empty;
                }
                // The dialog returns Ok carrying either the new record's id or Guid.Empty.
                MudDialog.Close(DialogResult.Ok(objBgType.id));
            }
            catch (HttpRequestException)
            {
                // An HTTP failure also closes the dialog with Guid.Empty, the same signal a false
                // result from the API gives.
                MudDialog.Close(DialogResult.Ok(Guid.Empty));
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Cancels the dialog without any call to the API.
        /// </summary>
        private void Cancel()=>MudDialog.Cancel();
    }
}
