/*
 * A MudBlazor dialog that collects an origin, a destination, a barge type and a number of days,
 * builds an insert record for the selected year, and sends it through the API service. The two
 * search methods feed the location autocompletes from locationList. Submit closes the dialog with
 * the new record's id on success. It closes with Guid.Empty when the upsert returns false or an
 * HTTP request fails, so the caller gets an Ok result either way and must check the id.
 */
using CostStandards.Client.Models;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Models.Operational;
using CostStandards.Client.StateManagement;
using CostStandards.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using MudBlazor.Services;
using Microsoft.AspNetCore.Authorization;
using System.Security.Claims;


namespace CostStandards.Client.Pages.Cost.DialogService
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN")]
    public partial class CmpAddAwaitPickUpDay
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationState { get; set; }
        [CascadingParameter]MudDialogInstance MudDialog { get; set; }


        [Parameter] public List<Location> locationList { get; set; }
        [Parameter] public List<BargeType> bargeTypeList { get; set; }
        [Parameter] public List<AwaitPickupDay> awaitPickupDays { get; set; }
        [Parameter] public string selectedYear { get; set; }

        private Location ddlOrigin { get; set; }
        private Location ddlDestination { get; set; }
        private MudAutocomplete<Location> refOrigin;
        private MudAutocomplete<Location> refDestination;

        private decimal? txtDays = 0.00M;

        private string? ddlBargeType { get; set; }
        private MudSelect<string>? refBargeType;
        private ClaimsPrincipal user;

        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState;
            // user stays null when the cascaded state carries no user.
            user = authState?.User;
        }

        /// <summary>
        /// DistinctBy keeps the first location of each name, so two locations both named "Port A"
        /// show as one entry and only the first one's id can be chosen. Empty text lists all names,
        /// and any other text is a case-insensitive substring match, so "por" matches "Port A".
        /// </summary>
        private async Task<IEnumerable<Location>> SearchOriginLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
                return locationList.DistinctBy(x => x.locationName).AsEnumerable();
            return locationList.DistinctBy(x => x.locationName).Where(x => x.locationName.Contains(value, StringComparison.InvariantCultureIgnoreCase));               
        }

        /// <summary>
        /// Uses the same name-based filtering as the origin search.
        /// </summary>
        private async Task<IEnumerable<Location>> SearchDestinationLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
                return locationList.DistinctBy(x => x.locationName).AsEnumerable();
            return locationList.DistinctBy(x => x.locationName).Where(x => x.locationName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }


        private async void Submit()
        {
            refOrigin?.Validate();
            refDestination?.Validate();
            refBargeType?.Validate();
            try
            {
                AwaitPickupDay awaitPickupDayDetails = new AwaitPickupDay();
                awaitPickupDayDetails.action = "INSERT";
                awaitPickupDayDetails.id = Guid.NewGuid();
                awaitPickupDayDetails.originLocationId = ddlOrigin.id;
                awaitPickupDayDetails.destinationLocationId = ddlDestination.id;
                // The barge type select holds the id as a string, which must parse as a Guid.
                awaitPickupDayDetails.bargeTypeId = new Guid(ddlBargeType);
                awaitPickupDayDetails.nbrOfdays = txtDays;
                // selectedYear must hold an integer string such as "2024".
                awaitPickupDayDetails.year = int.Parse(selectedYear);
                awaitPickupDayDetails.userEmail = State?.GetCurrentUser()?.email;

                var awaitPickupResponse = await api.UpsertAwaitPickupDays(awaitPickupDayDetails);
                if (!awaitPickupResponse)
                {
                    // An empty id tells the caller the save was not accepted.
                    awaitPickupDayDetails.id = Guid.Empty;
                }
                MudDialog.Close(DialogResult.Ok(awaitPickupDayDetails.id));
            }
            catch (HttpRequestException)
            {
                MudDialog.Close(DialogResult.Ok(Guid.Empty));
            }
            catch (Exception)
            {
            }
        }

        private void Cancel()
        {
            // Yields a canceled result, unlike the Ok(Guid.Empty) that Submit returns on failure.
            MudDialog.Cancel();
        }
    }
}
