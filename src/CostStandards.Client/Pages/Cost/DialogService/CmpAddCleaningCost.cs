/*
 * A dialog form that adds one cleaning cost for a commodity on a river in the year it was opened
 * with. The caller supplies commodityList, riverList and selectedYear. Two dropdowns keep the
 * chosen ids as text in ddlCommodity and ddlRiver, and a number field keeps the cost. Submit
 * builds an INSERT record with a new id and sends it. The dialog closes with Ok carrying the new
 * id on success or Guid.Empty on a refused save or an HTTP error; Cancel closes it as cancelled.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CostStandards.Client.Pages.Cost.DialogService
{
    /// <summary>
    /// Only the two admin roles may use this form; view-only users are refused.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public class CmpAddCleaningCost : ComponentBase
    {
        private const string CancelIcon = Icons.Material.Filled.Cancel;
        private const string SaveIcon = Icons.Material.Filled.Save;

        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        /// <summary>
        /// Cascaded by the dialog service. Submit and Cancel use it to close the dialog and return
        /// a result to whoever opened it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Must not be null: both this list and riverList are enumerated on every render.
        /// </summary>
        [Parameter] public List<Commodity> commodityList { get; set; }
        [Parameter] public List<RiverMaster> riverList { get; set; }
        [Parameter] public List<CleaningCost> cleaningCost { get; set; }
        /// <summary>
        /// Must be text that int.Parse accepts; it becomes the record's year.
        /// </summary>
        [Parameter] public string selectedYear { get; set; }

        /// <summary>
        /// Captured at render so that Submit can call Validate and show the required-field errors.
        /// </summary>
        MudSelect<string> refCommodity;
        MudSelect<string> refRiver;
        private string ddlCommodity { get; set; }
        private string ddlRiver { get; set; }
        /// <summary>
        /// Starts at zero, so saving without typing sends a cost of 0.
        /// </summary>
        decimal? txtCleaningCost = 0.0000M;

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
                    paper.AddAttribute(13, "Value", ddlCommodity);
                    paper.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { ddlCommodity = value; }));
                    paper.AddAttribute(15, "ChildContent", (RenderFragment)(items =>
                    {
                        // Options are sorted by name; each value is the commodity id as text,
                        // which Submit parses back into a Guid.
                        foreach (var cm in commodityList.OrderBy(x => x.commodityName))
                        {
                            items.OpenComponent<MudSelectItem<string>>(16);
                            items.AddAttribute(17, "Value", cm.id.ToString());
                            items.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, cm.commodityName)));
                            items.CloseComponent();
                        }
                    }));
                    paper.AddComponentReferenceCapture(20, component => refCommodity = (MudSelect<string>)component);
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudPaper>(21);
                content.AddAttribute(22, "Elevation", 3);
                content.AddAttribute(23, "Class", "p-2 mud-width-full mt-2");
                content.AddAttribute(24, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(25);
                    paper.AddAttribute(26, "Justify", Justify.FlexStart);
                    paper.AddAttribute(27, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(28);
                        grid.AddAttribute(29, "xs", 12);
                        grid.AddAttribute(30, "sm", 8);
                        grid.AddAttribute(31, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudSelect<string>>(32);
                            item.AddAttribute(33, "Margin", Margin.Dense);
                            item.AddAttribute(34, "Label", "River");
                            item.AddAttribute(35, "Variant", Variant.Outlined);
                            item.AddAttribute(36, "AnchorOrigin", Origin.BottomCenter);
                            item.AddAttribute(37, "Required", true);
                            item.AddAttribute(38, "Value", ddlRiver);
                            item.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { ddlRiver = value; }));
                            item.AddAttribute(40, "ChildContent", (RenderFragment)(items =>
                            {
                                // Rivers are keyed by waterwayGuid as text; Submit finds the river
                                // again by this text to copy its riverCode.
                                foreach (var rv in riverList.OrderBy(x => x.riverName))
                                {
                                    items.OpenComponent<MudSelectItem<string>>(41);
                                    items.AddAttribute(42, "Value", rv.waterwayGuid.ToString());
                                    items.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, rv.riverName)));
                                    items.CloseComponent();
                                }
                            }));
                            item.AddComponentReferenceCapture(45, component => refRiver = (MudSelect<string>)component);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(46);
                        grid.AddAttribute(47, "xs", 12);
                        grid.AddAttribute(48, "sm", 4);
                        grid.AddAttribute(49, "ChildContent", (RenderFragment)(item =>
                        {
                            // A nullable field: clearing it stores null, which Submit sends
                            // unchanged.
                            item.OpenComponent<MudTextField<decimal?>>(50);
                            item.AddAttribute(51, "Label", "Cleaning Cost");
                            item.AddAttribute(52, "Variant", Variant.Outlined);
                            item.AddAttribute(53, "Margin", Margin.Dense);
                            item.AddAttribute(54, "Adornment", Adornment.Start);
                            item.AddAttribute(55, "Value", txtCleaningCost);
                            item.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { txtCleaningCost = value; }));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudPaper>(57);
                content.AddAttribute(58, "Elevation", 3);
                content.AddAttribute(59, "Class", "p-2 mud-width-full my-2");
                content.AddAttribute(60, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudStack>(61);
                    paper.AddAttribute(62, "Justify", Justify.Center);
                    paper.AddAttribute(63, "AlignItems", AlignItems.Center);
                    paper.AddAttribute(64, "Row", true);
                    paper.AddAttribute(65, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudButton>(66);
                        stack.AddAttribute(67, "StartIcon", CancelIcon);
                        stack.AddAttribute(68, "Color", Color.Secondary);
                        stack.AddAttribute(69, "Variant", Variant.Filled);
                        stack.AddAttribute(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                        stack.AddAttribute(71, "ChildContent", (RenderFragment)(text => text.AddContent(72, "Cancel")));
                        stack.CloseComponent();

                        stack.OpenComponent<MudButton>(73);
                        stack.AddAttribute(74, "StartIcon", SaveIcon);
                        stack.AddAttribute(75, "Color", Color.Secondary);
                        stack.AddAttribute(76, "Variant", Variant.Filled);
                        stack.AddAttribute(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                        stack.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, "Save")));
                        stack.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Validate only marks the dropdowns; its result is not checked, so an empty choice goes on
        /// to the Guid parse below.
        /// </summary>
        private async void Submit()
        {
            refCommodity?.Validate();
            refRiver?.Validate();
            // A missing dropdown choice makes new Guid("") throw, a missing river match throws on
            // reading riverCode, and a bad year fails int.Parse. These fall to the last catch,
            // which leaves the dialog open with the validation errors shown.
            try
            {
                CleaningCost cost = new()
                {
                    action = "INSERT",
                    id = Guid.NewGuid(),
                    commodityId = new Guid(ddlCommodity ?? ""),
                    waterwayGuid = new Guid(ddlRiver ?? ""),
                    riverCode = riverList?.FirstOrDefault(x => x.waterwayGuid.ToString() == ddlRiver)!.riverCode,
                    cost = txtCleaningCost,
                    year = int.Parse(selectedYear),
                    userEmail = State?.GetCurrentUser()?.email
                };

                var success = await api.UpsertCleaningCost(cost);
                // A refused save still closes with Ok, so the caller reloads and shows the failure
                // alert; Guid.Empty is the failure signal.
                if (!success)
                {
                    cost.id = Guid.Empty;//invalidate id for messaging
                }
                MudDialog.Close(DialogResult.Ok(cost.id));
            }
            catch (HttpRequestException)
            {
                // HTTP errors are reported the same way as a refused save.
                MudDialog.Close(DialogResult.Ok(Guid.Empty));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The caller sees Canceled and reloads nothing.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();
    }
}
