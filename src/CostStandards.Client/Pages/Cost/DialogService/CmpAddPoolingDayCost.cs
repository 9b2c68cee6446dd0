/*
 * Renders a MudBlazor dialog that collects a barge type, a river, a start and end mile point and a
 * pooling day cost, then sends them as a new pooling day cost record. The markup is built by hand
 * in BuildRenderTree, and each input writes its value back into a field of this component through
 * a ValueChanged callback. Submit reads those fields together with the selectedYear and riverList
 * parameters, builds one PoolingDayCost with action "INSERT", and hands it to ApiManagerService.
 * The dialog closes with an Ok result carrying the new id on success, or Guid.Empty when the API
 * reports failure or the HTTP call throws. Cancel closes it with a cancelled result instead.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Security.Claims;

namespace CostStandards.Client.Pages.Cost.DialogService
{
    /// <summary>
    /// The comma-separated role list lets a user in either role through.
    /// </summary>
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public class CmpAddPoolingDayCost : ComponentBase
    {
        private const string CancelIcon = Icons.Material.Filled.Cancel;
        private const string SaveIcon = Icons.Material.Filled.Save;

        /// <summary>
        /// Awaited once in OnInitializedAsync to read the signed-in principal.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }

        [Inject]
        private UserState State { get; set; }

        [Inject]
        private ApiManagerService api { get; set; }

        /// <summary>
        /// Supplied by the MudBlazor dialog service that opened this component; Submit and Cancel
        /// end the dialog through it.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Filled by AddComponentReferenceCapture during rendering, so these stay null until the
        /// first render has finished; Submit uses the null-conditional operator on them for that
        /// reason.
        /// </summary>
        MudSelect<string>? refBargeType;
        MudSelect<string>? refRiver;
        MudTextField<decimal>? txtStartMilePtRef;
        MudTextField<decimal>? txtEndMilePtRef;
        /// <summary>
        /// Bound mile point values, written by the text fields' ValueChanged callbacks and read by
        /// Submit.
        /// </summary>
        decimal txtStartMilePt;
        decimal txtEndMilePt;
        /// <summary>
        /// Must be supplied before rendering, because the barge select loops over it directly to
        /// build its items.
        /// </summary>
        [Parameter]
        public List<BargeType>? bargeTypeList { get; set; }
        /// <summary>
        /// Used both to fill the river select and, in Submit, to look up the river code of the
        /// chosen waterway.
        /// </summary>
        [Parameter]
        public List<RiverMaster>? riverList { get; set; }
        [Parameter]
        public List<PoolingDayCost>? poolingDayCost { get; set; }
        /// <summary>
        /// Parsed with int.Parse in Submit, so it must hold a plain integer string such as "2024".
        /// </summary>
        [Parameter]
        public string selectedYear { get; set; }

        CommodityCost commodityCost = new CommodityCost();
        /// <summary>
        /// Nullable so the field can be cleared; it starts at zero with four decimal places of
        /// scale.
        /// </summary>
        decimal? txtPoolingDayCost = 0.0000M;
        /// <summary>
        /// Hold the selected item values, which are id strings that Submit converts back into
        /// Guids.
        /// </summary>
        private string? ddlBargeType { get; set; }
        private string? ddlRiver { get; set; }
        ClaimsPrincipal user;

        /// <summary>
        /// Sequence numbers are fixed literals that rise in source order, so Blazor can match
        /// elements between renders; new elements need new unique numbers rather than computed
        /// ones. Items inside a loop reuse the same numbers on every pass, which is how repeated
        /// content is expressed. Four MudPaper blocks are produced in order: barge select, river
        /// select, the three numeric fields, and the button row.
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
                    paper.AddAttribute(9, "Label", "Barge");
                    paper.AddAttribute(10, "Variant", Variant.Outlined);
                    paper.AddAttribute(11, "AnchorOrigin", Origin.BottomCenter);
                    paper.AddAttribute(12, "Required", true);
                    paper.AddAttribute(13, "Value", ddlBargeType);
                    // Creating the callback with this as receiver makes the component re-render
                    // after the assignment, so the Value attribute above picks up the new
                    // selection.
                    paper.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { ddlBargeType = value; }));
                    paper.AddAttribute(15, "ChildContent", (RenderFragment)(items =>
                    {
                        foreach (var bg in bargeTypeList)
                        {
                            items.OpenComponent<MudSelectItem<string>>(16);
                            // The item value is the id's string form; Submit passes it to the Guid
                            // constructor, so the selected value round-trips only if the id is a
                            // Guid.
                            items.AddAttribute(17, "Value", bg.id.ToString());
                            items.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, bg.bargeType)));
                            items.CloseComponent();
                        }
                    }));
                    paper.AddComponentReferenceCapture(20, component => refBargeType = (MudSelect<string>)component);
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
                        grid.AddAttribute(30, "sm", 12);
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
                                // Rivers are listed alphabetically by name, whatever order the
                                // parameter arrives in.
                                foreach (var rv in riverList.OrderBy(x => x.riverName))
                                {
                                    items.OpenComponent<MudSelectItem<string>>(41);
                                    // The waterway Guid string is the select value; Submit
                                    // compares it against waterwayGuid.ToString() of each river,
                                    // so the two formats always agree.
                                    items.AddAttribute(42, "Value", rv.waterwayGuid.ToString());
                                    items.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, rv.riverName)));
                                    items.CloseComponent();
                                }
                            }));
                            item.AddComponentReferenceCapture(45, component => refRiver = (MudSelect<string>)component);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudPaper>(46);
                content.AddAttribute(47, "Elevation", 3);
                content.AddAttribute(48, "Class", "p-2 mud-width-full mt-2");
                content.AddAttribute(49, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(50);
                    paper.AddAttribute(51, "Justify", Justify.FlexStart);
                    paper.AddAttribute(52, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(53);
                        grid.AddAttribute(54, "xs", 12);
                        grid.AddAttribute(55, "sm", 4);
                        grid.AddAttribute(56, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<decimal>>(57);
                            item.AddAttribute(58, "Label", "Start Mile Pt");
                            item.AddAttribute(59, "Variant", Variant.Outlined);
                            item.AddAttribute(60, "Margin", Margin.Dense);
                            item.AddAttribute(61, "Adornment", Adornment.Start);
                            // In the MudBlazor pattern, 0 stands for a digit, so input is shaped
                            // as three digits, a point and two digits, for example 123.45, which
                            // caps mile points at 999.99.
                            item.AddAttribute(62, "Mask", new PatternMask("000.00"));
                            item.AddAttribute(63, "Required", true);
                            item.AddAttribute(64, "Value", txtStartMilePt);
                            item.AddAttribute(65, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { txtStartMilePt = value; }));
                            item.AddComponentReferenceCapture(66, component => txtStartMilePtRef = (MudTextField<decimal>)component);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(67);
                        grid.AddAttribute(68, "xs", 12);
                        grid.AddAttribute(69, "sm", 4);
                        grid.AddAttribute(70, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudTextField<decimal>>(71);
                            item.AddAttribute(72, "Label", "End Mile Pt");
                            item.AddAttribute(73, "Variant", Variant.Outlined);
                            item.AddAttribute(74, "Margin", Margin.Dense);
                            item.AddAttribute(75, "Adornment", Adornment.Start);
                            item.AddAttribute(76, "Mask", new PatternMask("000.00"));
                            item.AddAttribute(77, "Required", true);
                            item.AddAttribute(78, "Value", txtEndMilePt);
                            item.AddAttribute(79, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => { txtEndMilePt = value; }));
                            item.AddComponentReferenceCapture(80, component => txtEndMilePtRef = (MudTextField<decimal>)component);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(81);
                        grid.AddAttribute(82, "xs", 12);
                        grid.AddAttribute(83, "sm", 4);
                        grid.AddAttribute(84, "ChildContent", (RenderFragment)(item =>
                        {
                            // Unlike the mile point fields, this one has no mask and binds a
                            // nullable decimal, so an empty field yields null for the cost.
                            item.OpenComponent<MudTextField<decimal?>>(85);
                            item.AddAttribute(86, "Label", "Pooling Cost");
                            item.AddAttribute(87, "Variant", Variant.Outlined);
                            item.AddAttribute(88, "Margin", Margin.Dense);
                            item.AddAttribute(89, "Adornment", Adornment.Start);
                            item.AddAttribute(90, "Value", txtPoolingDayCost);
                            item.AddAttribute(91, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { txtPoolingDayCost = value; }));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudPaper>(92);
                content.AddAttribute(93, "Elevation", 3);
                content.AddAttribute(94, "Class", "p-2 mud-width-full my-2");
                content.AddAttribute(95, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(96);
                    paper.AddAttribute(97, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(98);
                        grid.AddAttribute(99, "xs", 12);
                        grid.AddAttribute(100, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudStack>(101);
                            item.AddAttribute(102, "Justify", Justify.Center);
                            item.AddAttribute(103, "AlignItems", AlignItems.Center);
                            item.AddAttribute(104, "Row", true);
                            item.AddAttribute(105, "ChildContent", (RenderFragment)(stack =>
                            {
                                stack.OpenComponent<MudButton>(106);
                                stack.AddAttribute(107, "StartIcon", CancelIcon);
                                stack.AddAttribute(108, "Color", Color.Secondary);
                                stack.AddAttribute(109, "Variant", Variant.Filled);
                                // Both buttons route through EventCallback so that this component
                                // re-renders after the handler runs.
                                stack.AddAttribute(110, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                                stack.AddAttribute(111, "ChildContent", (RenderFragment)(text => text.AddContent(112, "Cancel")));
                                stack.CloseComponent();

                                stack.OpenComponent<MudButton>(113);
                                stack.AddAttribute(114, "StartIcon", SaveIcon);
                                stack.AddAttribute(115, "Color", Color.Secondary);
                                stack.AddAttribute(116, "Variant", Variant.Filled);
                                stack.AddAttribute(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                                stack.AddAttribute(118, "ChildContent", (RenderFragment)(text => text.AddContent(119, "Save")));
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
        /// Reads the cascaded authentication state once; if the state is null, user becomes null as
        /// well.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var state = await authenticationState;
            user = state?.User;
        }

        /// <summary>
        /// An async void handler, so exceptions from the awaited call do not reach the Blazor
        /// renderer; they are handled by the catch blocks below.
        /// </summary>
        private async void Submit()
        {

            // Runs the required-field validation of both selects so their messages appear; the
            // outcome is not checked here. An empty selection instead reaches new Guid below as an
            // empty string, which throws a FormatException and ends in the general catch, leaving
            // the dialog open.
            refBargeType?.Validate();
            refRiver?.Validate();
            try
            {
                // A fresh Guid is created client-side and becomes the id the dialog returns on
                // success.
                PoolingDayCost PoolingDayCosts = new()
                {
                    action = "INSERT",
                    id = Guid.NewGuid(),
                    bargeTypeId = new Guid(ddlBargeType ?? ""),
                    waterwayGuid = new Guid(ddlRiver ?? ""),
                    riverCode = riverList?.FirstOrDefault(x => x.waterwayGuid.ToString() == ddlRiver)!.riverCode,
                    startMilePt = txtStartMilePt,
                    endMilePt = txtEndMilePt,
                    cost = txtPoolingDayCost,
                    year = int.Parse(selectedYear),
                    userEmail = State?.GetCurrentUser()?.email
                };

                // A false result means the API handled the request but did not store the record.
                var success = await api.UpsertPoolingDayCost(PoolingDayCosts);
                if (!success)
                {
                    // The caller treats Guid.Empty as the failure signal, so this id replaces the
                    // generated one before closing.
                    PoolingDayCosts.id = Guid.Empty;//invalidate id for messaging
                }
                // The dialog is closed with Ok even on failure; only the carried id tells the
                // caller whether the insert succeeded.
                MudDialog.Close(DialogResult.Ok(PoolingDayCosts.id));
            }
            catch (HttpRequestException)
            {
                // Network or HTTP errors are reported the same way as an API failure: an Ok result
                // carrying Guid.Empty.
                MudDialog.Close(DialogResult.Ok(Guid.Empty));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Closes the dialog with a cancelled result, so the caller receives no id and nothing is
        /// sent.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();
    }
}
