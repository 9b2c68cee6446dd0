/*
 * Loads every overhead cost row once, shows one year at a time, and lets admin-role users edit
 * only while the latest year is shown. Initialisation fetches the list, derives the year choices
 * and the latest year, and filters to that year. Changing the year filters the cached list without
 * fetching again. Editing keeps the grid row plus a snapshot for rollback, and Save posts the row
 * and flags the result on it.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CostStandards.Client.Pages.Cost
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/Overhead")]
    public partial class CmpOverheadCost
    {
        [Inject] UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        private List<OverheadCost> allOverheadCosts = new List<OverheadCost>();
        private List<OverheadCost> filteredOverheadCosts = new List<OverheadCost>();
        private OverheadCost rowToEdit = new OverheadCost();
        private OverheadCost rowToEditAudit = new OverheadCost();
        private List<string> years = new List<string>();
        private string selectedYear { get; set; }
        private string maxYear { get; set; }
        private bool _loading;
        private OverheadCost elementBeforeEdit;
        /// <summary>
        /// Only admin roles get this, and only while the selected year equals the latest year.
        /// </summary>
        private bool _canUsrEdit;
        private ClaimsPrincipal user;

        protected override async Task OnInitializedAsync()
        {
            // Loading
            _loading = true;

            var auth = await authenticationState;
            user = auth?.User;
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    // Both years are still null at this point, so the comparison is true and
                    // admins can edit the first view, which shows the latest year.
                    _canUsrEdit = selectedYear == maxYear;
                }
            }



            allOverheadCosts = await GetAllOverheadCosts();
            // Years are compared as strings, so the order is lexical, which puts 2024 before 2023
            // for four-digit years. If the load failed, the list is empty, Max yields null and
            // nothing is shown.
            years = allOverheadCosts?.DistinctBy(x => x.year.ToString())?.OrderByDescending(x => x.year.ToString())?.Select(x => x.year.ToString())?.ToList();
            maxYear = allOverheadCosts?.Max(x => x.year.ToString());
            selectedYear = maxYear;
            filteredOverheadCosts = allOverheadCosts?.Where(x => x.year.ToString() == maxYear)?.ToList();
            StateHasChanged();
            _loading = false;
        }

        private void BackupItem(object element)
        {
            rowToEdit = (OverheadCost)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;

            // Only the two editable fields are copied; rowToEdit is the grid row itself, so edits
            // change it directly.
            elementBeforeEdit = new()
            {
                commodityGroupName = ((OverheadCost)element).commodityGroupName,
                overhead = ((OverheadCost)element).overhead,
            };

            StateHasChanged();
        }

        /// <summary>
        /// Restores just those two fields, and sets both to null if no snapshot was taken.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((OverheadCost)element).commodityGroupName = elementBeforeEdit?.commodityGroupName;
            ((OverheadCost)element).overhead = elementBeforeEdit?.overhead;
        }

        private async Task Save(OverheadCost obj)
        {

            // A non-empty id marks an existing row; for a new row, action keeps its current value.
            if (obj.id != Guid.Empty)
            {
                obj.action = "UPDATE";
            }

            obj.userEmail = State?.GetCurrentUser()?.email;
            var success = await api.UpsertOverheadCost(obj);
            rowToEdit.showSavedFailure = !success;
            rowToEdit.showSavedSuccess = success;
            StateHasChanged();
        }

        private async Task<List<OverheadCost>> GetAllOverheadCosts()
        {
            List<OverheadCost> overheadCosts = new List<OverheadCost>();
            try
            {
                overheadCosts = await api.GetAllOverheadCosts();
            }
            catch (Exception ex)
            {
                // An empty list is returned, so the page still renders after the error message.
                Snackbar.Add($"Loading the overhead costs failed: {ex.Message}", Severity.Error);
            }
            return overheadCosts;
        }

        private void SelectedYearChange(string year)
        {
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;
            selectedYear = year;
            // Editing is revoked first and granted again only for admin roles on the latest year,
            // so past years stay read-only.
            _canUsrEdit = false;
            filteredOverheadCosts = allOverheadCosts?.Where(x => x.year.ToString() == year)?.ToList();
            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") || user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }
        }
    }
}
