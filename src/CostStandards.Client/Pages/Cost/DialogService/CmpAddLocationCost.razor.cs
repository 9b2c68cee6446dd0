/*
 * A dialog that collects six cost figures for one location and saves them as a new location cost
 * record for the selected year. Submit builds a LocationCost from the selected location and the
 * fields, sends it through ApiManagerService.UpsertLocationCost, and closes the dialog with a
 * string result. The caller gets either the location's display name or the marker SAVEFAILED.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using System.Security.Claims;

namespace CostStandards.Client.Pages.Cost.DialogService
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public partial class CmpAddLocationCost : ComponentBase
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Parameter] public List<Location> locationList { get; set; }
        [Parameter] public string selectedYear { get; set; }
        [Inject] UserState State { get; set; }
        [Inject] ApiManagerService api { get; set; }
        MudSelect<string> refLocation;
        /// <summary>
        /// Holds a value of the form id|name: Submit parses the part before the first '|' as a Guid
        /// and hands the part after it back to the caller.
        /// </summary>
        private string ddlLocation { get; set; }
        private string ddlLocationText { get; set; }
        /// <summary>
        /// The cost fields start at zero, so a field the user never touches is sent as 0 rather
        /// than null.
        /// </summary>
        private decimal? txtTotalPortCost = 0.0000m;
        private decimal? txtVarPortCost = 0.0000m;
        private decimal? txtCoverHandling = 0.0000m;
        private decimal? txtTotalDryFleetRate = 0.0000m;
        private decimal? txtVarDryFleetRate = 0.0000m;
        private decimal? txtVarTankerFleetRate = 0.0000m;
        private ClaimsPrincipal user;
        protected override async Task OnInitializedAsync()
        {
            var state = await authenticationState;
            user = state?.User;
        }


        private async void Submit()
        {
            refLocation?.Validate();

            // Any exception other than HttpRequestException, such as a null or malformed
            // ddlLocation or a non-numeric selectedYear, is caught silently and the dialog stays
            // open.
            try
            {
                // Each submit creates a fresh id with action INSERT, and int.Parse throws unless
                // selectedYear is a whole number.
                LocationCost locationCost = new()
                {
                    action = "INSERT",
                    id = Guid.NewGuid(),
                    locationId = new Guid(ddlLocation.Split('|')[0]),
                    totalPort = txtTotalPortCost,
                    variablePort = txtVarPortCost,
                    coverHandling = txtCoverHandling,
                    totalDryFleetRate = txtTotalDryFleetRate,
                    variableDryFleetRate = txtVarDryFleetRate,
                    variableTankerFleetRate = txtVarTankerFleetRate, 
                    year = int.Parse(selectedYear),
                    userEmail = State?.GetCurrentUser()?.email
                };

                var result = await api.UpsertLocationCost(locationCost);

                // A false result is reported the same way as an HttpRequestException, so callers
                // must treat SAVEFAILED as distinct from any location name.
                if (result == false)
                {
                    MudDialog.Close(DialogResult.Ok<string>("SAVEFAILED"));
                    return;
                }
                MudDialog.Close(DialogResult.Ok<string>(ddlLocation.Split('|')[1]));
            }
            catch (HttpRequestException)
            {
                MudDialog.Close(DialogResult.Ok<string>("SAVEFAILED"));
            }
            catch (Exception)
            {

            }
        }


        private void Cancel()
        {
            // Closes the dialog as cancelled, so the caller receives no data.
            MudDialog.Cancel();
        }
    }
}
