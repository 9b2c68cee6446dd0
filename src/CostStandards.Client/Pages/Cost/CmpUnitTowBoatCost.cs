using CostStandards.Client.Models.Cost;
using CostStandards.Client.Pages.Cost.DialogService;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Security.Claims;

namespace CostStandards.Client.Pages.Cost;

[Route("/UnitTowBoat")]
[Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
public class CmpUnitTowBoatCost : ComponentBase
{
#pragma warning disable CS0649
#pragma warning disable CS0169
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private UserState State { get; set; }
    [Inject] private ApiManagerService api { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState> authenticationState { get; set; }

    private List<UnitTowBoatCost> allUnitTowBoatCosts = new List<UnitTowBoatCost>();
    private List<UnitTowBoatCost> filteredUnitTowBoatCosts = new List<UnitTowBoatCost>();
    private bool _loading;
    private UnitTowBoatCost rowToEdit = new UnitTowBoatCost();
    private UnitTowBoatCost elementBeforeEdit;
    private string selectedYear { get; set; }
    private List<string> years = new List<string>();
    private string maxYear { get; set; }
    private bool isAddDisabled = true;
    private bool _canUsrEdit;
    private Guid? newUnitTowBoatCostId;
    private ClaimsPrincipal user = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<style>\r\n    .mud-table-root .mud-table-head {\r\n        background-color: #B0BEC5;\r\n    }\r\n</style>\r\n\r\n");

        __builder.OpenComponent<PageTitleHeader>(1);
        __builder.AddAttribute(2, "LeftIcon", Icons.Material.Filled.DirectionsBoatFilled);
        __builder.AddAttribute(3, "Title", "Unit Tow Boat Cost");
        __builder.AddAttribute(4, "HasYearSelection", true);
        __builder.AddAttribute(5, "SelectedYear", selectedYear);
        __builder.AddAttribute(6, "SelectedYearChanged", EventCallback.Factory.Create<string>(this, (string year) => SelectedYearChange(year)));
        __builder.AddAttribute(7, "Years", years);
        __builder.AddAttribute(8, "HasRightIcon", true);
        __builder.AddAttribute(9, "RightIconTooltipText", "View Unit Tow Boat Audit");
        __builder.AddAttribute(10, "RightIconHrefValue", "/AuditUnitTowBoat");
        __builder.AddAttribute(11, "RightIcon", Icons.Material.Outlined.LibraryAddCheck);
        __builder.CloseComponent();

        if (rowToEdit.showSavedSuccess)
        {
            __builder.OpenComponent<MudAlert>(12);
            __builder.AddAttribute(13, "Severity", Severity.Success);
            __builder.AddAttribute(14, "Dense", true);
            __builder.AddAttribute(15, "ContentAlignment", HorizontalAlignment.Center);
            __builder.AddAttribute(16, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(17, rowToEdit.boatClassDesc);
                __builder2.AddMarkupContent(18, " Cost Saved Successfully\r\n    ");
            }));
            __builder.CloseComponent();
        }
        else if (rowToEdit.showSavedFailure)
        {
            __builder.OpenComponent<MudAlert>(19);
            __builder.AddAttribute(20, "Severity", Severity.Error);
            __builder.AddAttribute(21, "Dense", true);
            __builder.AddAttribute(22, "ContentAlignment", HorizontalAlignment.Center);
            __builder.AddAttribute(23, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(24, rowToEdit.boatClassDesc);
                __builder2.AddMarkupContent(25, " Cost Save Failed\r\n    ");
            }));
            __builder.CloseComponent();
        }

        __builder.OpenComponent<MudTable<UnitTowBoatCost>>(26);
        __builder.AddAttribute(27, "SortLabel", "Sort By");
        __builder.AddAttribute(28, "Items", filteredUnitTowBoatCosts);
        __builder.AddAttribute(29, "Hover", true);
        __builder.AddAttribute(30, "Breakpoint", Breakpoint.Sm);
        __builder.AddAttribute(31, "Elevation", 3);
        __builder.AddAttribute(32, "ReadOnly", !_canUsrEdit);
        __builder.AddAttribute(33, "Loading", _loading);
        __builder.AddAttribute(34, "LoadingProgressColor", Color.Info);
        __builder.AddAttribute(35, "CanCancelEdit", true);
        __builder.AddAttribute(36, "CommitEditTooltip", "Commit Edit");
        __builder.AddAttribute(37, "RowEditCancel", new Action<object>(ResetItemToOriginalValues));
        __builder.AddAttribute(38, "OnCommitEditClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Save(rowToEdit)));
        __builder.AddAttribute(39, "RowEditPreview", new Action<object>(BackupItem));
        __builder.AddAttribute(40, "EditTrigger", TableEditTrigger.EditButton);
        __builder.AddAttribute(41, "IsEditRowSwitchingBlocked", true);
        __builder.AddAttribute(42, "Dense", true);
        __builder.AddAttribute(43, "SelectedItem", rowToEdit);
        __builder.AddAttribute(44, "SelectedItemChanged", EventCallback.Factory.Create<UnitTowBoatCost>(this, (UnitTowBoatCost __value) => rowToEdit = __value));
        __builder.AddAttribute(45, "HeaderContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudTh>(46);
            __builder2.AddAttribute(47, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudTableSortLabel<UnitTowBoatCost>>(48);
                __builder3.AddAttribute(49, "SortBy", new Func<UnitTowBoatCost, object>(x => x.boatClassDesc));
                __builder3.AddAttribute(50, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(51, "Boat Class")));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(52, "\r\n        ");
            __builder2.OpenComponent<MudTh>(53);
            __builder2.AddAttribute(54, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudTableSortLabel<UnitTowBoatCost>>(55);
                __builder3.AddAttribute(56, "SortBy", new Func<UnitTowBoatCost, object>(x => x.cost));
                __builder3.AddAttribute(57, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(58, "Cost")));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(59, "RowTemplate", (RenderFragment<UnitTowBoatCost>)(context => __builder2 =>
        {
            __builder2.OpenComponent<MudTd>(60);
            __builder2.AddAttribute(61, "DataLabel", "Boat Class");
            __builder2.AddAttribute(62, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(63, context?.boatClassDesc)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(64, "\r\n            ");
            __builder2.OpenComponent<MudTd>(65);
            __builder2.AddAttribute(66, "DataLabel", "Cost");
            __builder2.AddAttribute(67, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddContent(68, context?.cost?.ToString("C2"))));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(69, "RowEditingTemplate", (RenderFragment<UnitTowBoatCost>)(context => __builder2 =>
        {
            __builder2.OpenComponent<MudTd>(70);
            __builder2.AddAttribute(71, "Style", "background:" + Colors.Blue.Lighten5 + ";");
            __builder2.AddAttribute(72, "DataLabel", "Boat Class");
            __builder2.AddAttribute(73, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudTextField<string>>(74);
                __builder3.AddAttribute(75, "ReadOnly", true);
                __builder3.AddAttribute(76, "Disabled", true);
                __builder3.AddAttribute(77, "Value", context.boatClassDesc);
                __builder3.AddAttribute(78, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => context.boatClassDesc = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(79, "\r\n            ");
            __builder2.OpenComponent<MudTd>(80);
            __builder2.AddAttribute(81, "Style", "background:" + Colors.Blue.Lighten5 + ";");
            __builder2.AddAttribute(82, "DataLabel", "Cost");
            __builder2.AddAttribute(83, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudTextField<decimal?>>(84);
                __builder3.AddAttribute(85, "Value", context.cost);
                __builder3.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (decimal? __value) => context.cost = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.AddMarkupContent(87, "\r\n\r\n");

        __builder.OpenComponent<AuthorizeView>(88);
        __builder.AddAttribute(89, "Roles", "ADMINISTRATOR,COST_STANDARDS_ADMIN");
        __builder.AddAttribute(90, "ChildContent", (RenderFragment<AuthenticationState>)(context => __builder2 =>
        {
            __builder2.OpenComponent<MudFab>(91);
            __builder2.AddAttribute(92, "Disabled", isAddDisabled);
            __builder2.AddAttribute(93, "Title", "Add New Cost");
            __builder2.AddAttribute(94, "Style", "position:fixed; bottom:70px;right:20px");
            __builder2.AddAttribute(95, "Color", Color.Secondary);
            __builder2.AddAttribute(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDialog));
            __builder2.AddAttribute(97, "StartIcon", Icons.Material.Filled.Add);
            __builder2.AddAttribute(98, "Size", Size.Small);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        if (!_loading)
        {
            __builder.OpenComponent<CmpExportData<UnitTowBoatCost>>(99);
            __builder.AddAttribute(100, "FileName", "Unit Tow Boat Cost");
            __builder.AddAttribute(101, "Data", filteredUnitTowBoatCosts);
            __builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await authenticationState;
        user = authState?.User;

        if (user != null)
        {
            if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
            {
                _canUsrEdit = this.selectedYear == maxYear;
            }
        }

        InitializeVars();
        StateHasChanged();
    }

    private async void InitializeVars()
    {
        _loading = true;
        allUnitTowBoatCosts = await GetAllUnitTowBoatCosts();
        years = allUnitTowBoatCosts?.DistinctBy(x => x.year.ToString()).OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString()).ToList();
        maxYear = allUnitTowBoatCosts?.Max(x => x.year.ToString());
        selectedYear = maxYear;
        filteredUnitTowBoatCosts = allUnitTowBoatCosts?.Where(x => x.year.ToString() == maxYear).ToList();

        if (this.newUnitTowBoatCostId != Guid.Empty && this.newUnitTowBoatCostId != null)
        {
            rowToEdit = filteredUnitTowBoatCosts.Where(x => x.id == this.newUnitTowBoatCostId).FirstOrDefault();
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = true;
        }

        if (this.newUnitTowBoatCostId == Guid.Empty)
        {
            rowToEdit.showSavedFailure = true;
            rowToEdit.showSavedSuccess = false;
            rowToEdit.boatClassDesc = null;
        }

        this.newUnitTowBoatCostId = null;

        _loading = false;
        StateHasChanged();
    }

    private void BackupItem(object element)
    {
        rowToEdit = (UnitTowBoatCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
        rowToEdit.showSavedFailure = false;
        rowToEdit.showSavedSuccess = false;

        elementBeforeEdit = new()
        {
            cost = ((UnitTowBoatCost)element).cost
        };

        isAddDisabled = true;

        StateHasChanged();
    }

    private void ResetItemToOriginalValues(object element)
    {
        ((UnitTowBoatCost)element).cost = elementBeforeEdit?.cost;

        isAddDisabled = false;
    }

    private async Task Save(UnitTowBoatCost obj)
    {
        if (obj.id != Guid.Empty)
        {
            obj.action = "UPDATE";
        }

        obj.userEmail = State?.GetCurrentUser()?.email;

        var result = await api.UpsertUnitTowBoatCost(obj);

        rowToEdit.showSavedFailure = !result;
        rowToEdit.showSavedSuccess = result;
        isAddDisabled = false;
        StateHasChanged();
    }

    private async Task<List<UnitTowBoatCost>> GetAllUnitTowBoatCosts()
    {
        List<UnitTowBoatCost> result = new List<UnitTowBoatCost>();

        try
        {
            result = await api.GetAllUnitTowBoatCosts();
        }
        catch (Exception e)
        {
            Snackbar.Add($"Loading the unit tow boat costs failed: {e.Message}", Severity.Error);
        }

        return result;
    }

    private void SelectedYearChange(string year)
    {
        this.selectedYear = year;
        _canUsrEdit = false;

        this.filteredUnitTowBoatCosts = allUnitTowBoatCosts?.Where(x => x.year.ToString() == year).ToList();

        if (user != null)
        {
            if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
            {
                _canUsrEdit = this.selectedYear == maxYear;
            }
        }

        this.isAddDisabled = (this.selectedYear != maxYear);
    }

    private async Task OpenDialog()
    {
        var parameters = new DialogParameters<CmpAddUnitTowBoatCost>();
        parameters.Add(x => x.selectedYear, selectedYear);

        var options = new DialogOptions()
        {
            CloseOnEscapeKey = false,
            BackdropClick = false,
            NoHeader = false,
            FullWidth = true,
            MaxWidth = MaxWidth.Medium,
        };

        var dialog = await this.DialogService.ShowAsync<CmpAddUnitTowBoatCost>("Add new unit tow boat cost", parameters, options);

        var result = await dialog.Result;

        if (!result.Canceled)
        {
            this.newUnitTowBoatCostId = Guid.Parse(((Object)result.Data).ToString());
            InitializeVars();
        }
    }
#pragma warning restore CS0649
#pragma warning restore CS0169
}
