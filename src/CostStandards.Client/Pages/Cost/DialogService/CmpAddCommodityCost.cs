/*
 * A MudBlazor dialog, built in C# rather than markup, lets a user pick a commodity and enter
 * cleaning and insurance costs, then inserts that cost for the given year through the API service.
 * BuildRenderTree lays out three papers: a required commodity select filled from commodityList,
 * two decimal fields, and Cancel and Save buttons. Each input writes back to a private field
 * through its ValueChanged callback, and Submit reads those fields into a CommodityCost marked
 * "INSERT". The dialog closes with the new id when the API reports success, or with Guid.Empty
 * when it returns false or throws an HttpRequestException; Cancel closes it as canceled.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;

namespace CostStandards.Client.Pages.Cost.DialogService
{
    /// <summary>
    /// Limits the component to users in either role; the roles are given as one comma-separated
    /// list.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public class CmpAddCommodityCost : ComponentBase
    {
        /// <summary>
        /// Supplied by an enclosing authentication cascade and awaited once in OnInitializedAsync.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState>? authenticationState { get; set; }
        [Inject]
        private UserState State { get; set; }
        [Inject]
        private ApiManagerService api { get; set; }
        /// <summary>
        /// Cascaded by the MudBlazor dialog host, so this component has to be opened through the
        /// dialog service for Submit and Cancel to close it.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the first render
        /// completes.
        /// </summary>
        private MudSelect<string> refCommodity;
        private List<Commodity> allCommodities = new List<Commodity>();
        /// <summary>
        /// The select's items are built by enumerating this list directly, so the caller must pass
        /// one.
        /// </summary>
        [Parameter]
        public List<Commodity>? commodityList { get; set; }
        CommodityCost commodityCost = new CommodityCost();
        /// <summary>
        /// Both cost fields start at zero and are copied into the model unchanged, so a field the
        /// user clears is sent as null.
        /// </summary>
        decimal? txtCleaningCost = 0.0000m;
        decimal? txtInsuranceCost = 0.0000m;

        System.Security.Claims.ClaimsPrincipal? user;
        /// <summary>
        /// Parsed with int.Parse in Submit, so it must hold digits only; any other text ends in the
        /// general catch and the dialog stays open.
        /// </summary>
        [Parameter]
        public string? selectedYear { get; set; }
        /// <summary>
        /// Holds the chosen commodity id in Guid string form; it stays null until the user picks an
        /// item.
        /// </summary>
        string ddlCommodity { get; set; }

        private const string CancelIcon = Icons.Material.Filled.Cancel;
        private const string SaveIcon = Icons.Material.Filled.Save;

        /// <summary>
        /// Every frame has a fixed sequence number so Blazor's diff can match frames across
        /// renders; the loop reuses 16 to 19 for each item, which the renderer allows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "Style", "background-color:#B0BEC5");
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudPaper>(3);
                content.AddAttribute(4, "Elevation", 3);
                content.AddAttribute(5, "Class", "p-2 mud-width-full");
                content.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudSelect<string>>(7);
                    paper.AddAttribute(8, "Margin", Margin.Dense);
                    paper.AddAttribute(9, "Label", "Commodity");
                    paper.AddAttribute(10, "Variant", Variant.Outlined);
                    paper.AddAttribute(11, "AnchorOrigin", Origin.BottomCenter);
                    paper.AddAttribute(12, "Required", true);
                    // Value together with ValueChanged forms manual two-way binding: the callback
                    // stores the choice, and the EventCallback re-renders this component so Value
                    // shows it.
                    paper.AddAttribute(13, "Value", ddlCommodity);
                    paper.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ddlCommodity = value));
                    paper.AddAttribute(15, "ChildContent", (RenderFragment)(items =>
                    {
                        foreach (var cmdy in commodityList)
                        {
                            items.OpenComponent<MudSelectItem<string>>(16);
                            // The option value is the commodity's id as a string, which Submit
                            // turns back into a Guid with new Guid.
                            items.AddAttribute(17, "Value", cmdy.id.ToString());
                            items.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, cmdy.commodityName)));
                            items.CloseComponent();
                        }
                    }));
                    // Blazor requires the reference capture after the attributes and before
                    // CloseComponent.
                    paper.AddComponentReferenceCapture(20, component => refCommodity = (MudSelect<string>)component);
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudPaper>(22);
                content.AddAttribute(23, "Elevation", 3);
                content.AddAttribute(24, "Class", "p-2 mud-width-full mt-2");
                content.AddAttribute(25, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(26);
                    paper.AddAttribute(27, "Justify", Justify.FlexStart);
                    paper.AddAttribute(28, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(29);
                        grid.AddAttribute(30, "xs", 12);
                        grid.AddAttribute(31, "sm", 6);
                        grid.AddAttribute(32, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<decimal?>>(33);
                            item.AddAttribute(34, "Label", "Cleaning Cost");
                            item.AddAttribute(35, "Variant", Variant.Outlined);
                            item.AddAttribute(36, "Margin", Margin.Dense);
                            item.AddAttribute(37, "Adornment", Adornment.Start);
                            // Same binding pattern as the select, typed as decimal? so an empty
                            // field becomes null and not zero.
                            item.AddAttribute(38, "Value", txtCleaningCost);
                            item.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => txtCleaningCost = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(41);
                        grid.AddAttribute(42, "xs", 12);
                        grid.AddAttribute(43, "sm", 6);
                        grid.AddAttribute(44, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<decimal?>>(45);
                            item.AddAttribute(46, "Label", "Insurance Cost");
                            item.AddAttribute(47, "Variant", Variant.Outlined);
                            item.AddAttribute(48, "Margin", Margin.Dense);
                            item.AddAttribute(49, "Adornment", Adornment.Start);
                            item.AddAttribute(50, "Value", txtInsuranceCost);
                            item.AddAttribute(51, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => txtInsuranceCost = value));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudPaper>(53);
                content.AddAttribute(54, "Elevation", 3);
                content.AddAttribute(55, "Class", "p-2 mud-width-full my-2");
                content.AddAttribute(56, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(57);
                    paper.AddAttribute(58, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(59);
                        grid.AddAttribute(60, "xs", 12);
                        grid.AddAttribute(61, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudStack>(62);
                            item.AddAttribute(63, "Justify", Justify.Center);
                            item.AddAttribute(64, "AlignItems", AlignItems.Center);
                            item.AddAttribute(65, "Row", true);
                            item.AddAttribute(66, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudButton>(67);
                                stack.AddAttribute(68, "StartIcon", CancelIcon);
                                stack.AddAttribute(69, "Color", Color.Secondary);
                                stack.AddAttribute(70, "Variant", Variant.Filled);
                                // Cancel and Submit are parameterless void methods, so the factory
                                // wraps them as plain actions and ignores the mouse arguments.
                                stack.AddAttribute(71, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                                stack.AddAttribute(72, "ChildContent", (RenderFragment)(label => label.AddContent(73, "Cancel")));
                                stack.CloseComponent();

                                stack.OpenComponent<MudButton>(75);
                                stack.AddAttribute(76, "StartIcon", SaveIcon);
                                stack.AddAttribute(77, "Color", Color.Secondary);
                                stack.AddAttribute(78, "Variant", Variant.Filled);
                                // Submit returns void, so this callback can't await the save; the
                                // dialog closes from inside Submit once the API call returns.
                                stack.AddAttribute(79, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                                stack.AddAttribute(80, "ChildContent", (RenderFragment)(label => label.AddContent(81, "Save")));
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

        /// <summary>
        /// Awaits the cascaded authentication state once to capture the signed-in principal.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState;
            user = authState?.User;
        }

        private async void Submit()
        {
            // Runs the select's Required check so its error state appears on screen.
            refCommodity?.Validate();
            try
            {
                var commodityModel = new CommodityCost();
                // The upsert endpoint receives the action "INSERT", and the record's own id is
                // generated here in the client.
                commodityModel.action = "INSERT";
                commodityModel.id = Guid.NewGuid();
                commodityModel.commodityId = new Guid(ddlCommodity);
                commodityModel.cleaning = txtCleaningCost;
                commodityModel.insurance = txtInsuranceCost;
                commodityModel.year = int.Parse(selectedYear);
                // The null-conditional chain yields a null email when no state or no current user
                // is available.
                commodityModel.userEmail = State?.GetCurrentUser()?.email;

                var isAdded = await api.UpsertCommodityCost(commodityModel);
                // A failed insert is reported as Guid.Empty, so the caller still receives an Ok
                // result and has to check the id to tell failure from success.
                if (isAdded == false)
                    commodityModel.id = Guid.Empty;

                // On success the caller receives the freshly generated id of the inserted cost.
                MudDialog.Close(DialogResult.Ok(commodityModel.id));
            }
            catch (HttpRequestException)
            {
                // A transport failure is reported the same way as a false return from the API: Ok
                // with Guid.Empty.
                MudDialog.Close(DialogResult.Ok(Guid.Empty));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Closes the dialog with a canceled result, so the caller sees Canceled and no data.
        /// </summary>
        void Cancel() => MudDialog.Cancel();
    }
}
