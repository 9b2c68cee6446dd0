/*
 * A MudBlazor dialog collects a boat class description and a cost, then sends them as an insert
 * record for the selected year through the API service. The dialog closes with the new record's id
 * when the save succeeds. It closes with Guid.Empty when the save returns false or an HTTP request
 * fails, so the caller can tell the outcome from the result. The signed-in user is read from the
 * authentication state on initialization, while the record's email comes from the injected user
 * state.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Security.Claims;

namespace CostStandards.Client.Pages.Cost.DialogService
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public partial class CmpAddUnitTowBoatCost
    {
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Parameter] public string selectedYear { get; set; }
        private UnitTowBoatCost unitTowBoatCost = new UnitTowBoatCost();
        private MudTextField<string> txtBoatClassRef;
        private MudTextField<decimal?> txtCostRef;
        private string txtBoatClass = null;
        /// <summary>
        /// Starts at zero, so the cost check in Submit passes unless the field is cleared.
        /// </summary>
        private decimal? txtCost = 0.00m;
        private bool? isSavedSuccess = null;
        ClaimsPrincipal? user;

        protected override async Task OnInitializedAsync()
        {
            var authstate = await authenticationState;
            user = authstate?.User;
        }

        private async void Submit()
        {
            // Validating both fields makes their error messages show, but the guard below tests
            // the bound values directly.
            txtBoatClassRef.Validate();
            txtCostRef.Validate();
            // A boat class of only whitespace counts as empty.
            if (!string.IsNullOrEmpty(txtBoatClass?.Trim()) && txtCost != null)
            {
                try
                {
                    // A fresh Guid is made on each submit, and selectedYear must parse as an
                    // integer.
                    UnitTowBoatCost record = new ()
                    {
                        action = "INSERT",
                        id = Guid.NewGuid(),
                        boatClassDesc = txtBoatClass?.Trim(),
                        cost = txtCost,
                        year = Int32.Parse(selectedYear),
                        userEmail = State?.GetCurrentUser()?.email                         
                    };

                    var isSaved = await api.UpsertUnitTowBoatCost(record);

                    // A false result becomes Guid.Empty so the caller can tell a failed save from
                    // a successful one.
                    if (!isSaved)
                        record.id = Guid.Empty;

                    MudDialog.Close(DialogResult.Ok(record.id));
                }
                catch (HttpRequestException)
                {
                    // HTTP failures give the same Guid.Empty result as a failed save.
                    MudDialog.Close(DialogResult.Ok(Guid.Empty));
                }
                catch (Exception)
                {

                }
            }            
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

    }
}
