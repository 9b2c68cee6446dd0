/*
 * Admin page for managing directory group membership and for starting a new year of cost
 * standards. On load it fetches employees, groups and fuel costs. The selected group id is shared
 * by listing, adding and removing members. After each add or remove, the member list is fetched
 * again and the first tab is activated.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using CostStandards.Client.Models;
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Services;

namespace CostStandards.Client.Pages
{
    [Authorize(Roles = "ADMINISTRATOR")]
    [Route("/Administration")]
    public partial class UserAdministration
    {
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        List<UserResponse> UserResp = new List<UserResponse>();
        UserResponse UserRespSelected = new UserResponse();
        List<EmployeeInformation> emps = new List<EmployeeInformation>();
        List<AdGrps> Grps = new List<AdGrps>();
        private MudAutocomplete<EmployeeInformation> employeeAutocomplete;
        private MudTabs tabs;
        private bool _loading;
        private bool _loadingProgressBar;
        private EmployeeInformation selectedEmployee;
        private string selectedGroupId { get; set; }
        List<FuelCost> fuelCost;
        bool isDisabled;
        protected override async Task OnInitializedAsync()
        {
            _loadingProgressBar = true;
            emps = await api.GetAllShoreSideEmployees();
            await GetAdGroups();

            fuelCost = await api.GetAllFuelCosts();

            // If fuel costs exist up to year N and the UTC year is also N, the two match and the
            // add-year button is disabled; a null cost list leaves maxYear null, so the check
            // fails and the button stays enabled.
            maxYear = fuelCost?.Max(x => x.year);
            currentYear = DateTime.UtcNow.Year;

            if (currentYear == maxYear) 
            {
                isDisabled = true;
            }
            _loadingProgressBar = false;
          
        }
        private int? maxYear;

        private int? currentYear;

        private async void AddCostYear()
        {
            var result = await DialogService.ShowMessageBox(
        "Warning",
        "Are you sure you wish to create new cost standards for the current year: " + currentYear + " ?",
        yesText: "Yes!", cancelText: "No");

            // MudBlazor returns null when the box is cancelled, so any non-null result counts as
            // confirmation.
            var state = result == null ? "Canceled" : "Yes!";
            if (state == "Yes!")
            {
                // The button is disabled and re-rendered before the API call so it cannot be
                // clicked again while the request runs.
                isDisabled = true;
                StateHasChanged();
                var res = await api.AddRemoveNewYearCosts("AddMaxYear");
            }
        }
        private async Task GetUsersByGroupId(string GrpId)
        {
            _loading = true;
            // The member list is loaded using the bound selectedGroupId field.
            UserResp = await api.GetUsersByAdGroup(selectedGroupId);
            _loading = false;
        }
        private async Task GetAdGroups()
        {
            Grps = await api.GetAdGroups();
        }
        private async Task AddUserToGroup()
        {
            if (selectedEmployee == null)
            {
                return;
            }

            _loading = true;

            // The directory id is looked up from the employee's email because adding a member
            // needs that id, not the employee record.
            UserRespSelected = await api.GetUserAdByEmail(selectedEmployee.email);
            await api.AddUserToAdGroupAsync(UserRespSelected.id, selectedGroupId);
            UserResp = await api.GetUsersByAdGroup(selectedGroupId);

            tabs.ActivatePanel(0, false);

            _loading = false;

        }

        private async Task RemoveUserFromGroup(UserResponse _usr)
        {
            // The group is looked up only to show its name in the confirmation text.
            var grp = Grps.FirstOrDefault(x => x.Id == selectedGroupId);
            var result = await DialogService.ShowMessageBox(
        "Warning",
        "Are you sure you wish to remove this user from the " + grp.GroupName + " group ? ",
        yesText: "Delete!", cancelText: "Cancel");

            var state = result == null ? "Canceled" : "Deleted!";
            if (state == "Deleted!")
            {
                _loading = true;

                UserRespSelected = await api.GetUserAdByEmail(_usr.mail);
                await api.RemoveUserFromAdGroupAsync(UserRespSelected.id, selectedGroupId);
                UserResp = await api.GetUsersByAdGroup(selectedGroupId);

                tabs.ActivatePanel(0, false);
                // The re-render is requested explicitly after the list and tab change inside the
                // confirmed branch.
                StateHasChanged();
                _loading = false;
            }



        }
        private async Task<IEnumerable<EmployeeInformation>> SearchEmployees(string value, CancellationToken token)
        {
            // An empty query returns every employee, including those with status "T". A non-empty
            // query drops those and matches the display name as a case-insensitive substring.
            if (string.IsNullOrEmpty(value))
            {
                return emps.AsEnumerable();
            }

            return emps
                .Where(x => x.status != "T")
                .Where(x => x.displayName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
