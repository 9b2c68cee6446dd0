/*
 * Shows tons-per-barge records in a grid that can be filtered by year, origin, destination,
 * commodity or barge type, and lets permitted users edit or add rows. InitializeVars loads all
 * records and lookup lists once, then each filter method rebuilds filteredTonsPerBarges from
 * allTonsPerBarges for the selected year plus one criterion, and ClearSelection resets the other
 * filters so only one applies at a time. Editing goes through BackupItem, then Save or
 * ResetItemToOriginalValues, with save status shown through flags on rowToEdit. Adding opens a
 * dialog whose returned id is kept in newTonsPerBargeId, and InitializeVars then reloads the data
 * and marks that row.
 */
using CostStandards.Client.StateManagement;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Models.Operational;
using CostStandards.Client.Services;
using MudBlazor;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using CostStandards.Client.Pages.Cost.DialogService;
using MudBlazor.Extensions;
using CostStandards.Client.Models;

namespace CostStandards.Client.Pages.Operational
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/TonsPerBarge")]
    public partial class CmpTonsPerBarge : ComponentBase
    {
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }

        /// <summary>
        /// True while InitializeVars is fetching data and false once the fetch is done.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// Every record returned by the API for all years; the filters always start from this list
        /// rather than narrowing filteredTonsPerBarges further.
        /// </summary>
        private List<TonsPerBarge> allTonsPerBarges = new();
        /// <summary>
        /// The rows bound to the grid: the current year's records, narrowed by at most one other
        /// filter.
        /// </summary>
        private List<TonsPerBarge> filteredTonsPerBarges = new();
        /// <summary>
        /// Holds only the tons value of the row being edited, which is all
        /// ResetItemToOriginalValues restores.
        /// </summary>
        private TonsPerBarge elementBeforeEdit = new();
        /// <summary>
        /// The row whose showSavedSuccess and showSavedFailure flags are set after a save or dialog
        /// add, and cleared whenever a filter is applied.
        /// </summary>
        private TonsPerBarge rowToEdit = new();
        private List<string> years = new();
        private bool isAddDisabled = true;
        private List<Location> locations = new();
        private List<Commodity> commodities = new();
        private List<BargeType> bargeTypes = new();

        /// <summary>
        /// Autocomplete selections hold a whole record; only its id field is used when filtering.
        /// </summary>
        private TonsPerBarge? selectedOriginLocation;
        private TonsPerBarge? selectedDestinationLocation;
        private TonsPerBarge? selectedCommodity;
        private string? selectedBarge { get; set; }
        private string? selectedYear { get; set; }
        private string? maxYear { get; set; }
        private bool _canUsrEdit;
        private ClaimsPrincipal? user;
        /// <summary>
        /// Passes the dialog result to InitializeVars: null means nothing to show, Guid.Empty marks
        /// a failed save, and any other value marks that row as saved; it is reset to null after
        /// use.
        /// </summary>
        private Guid? newTonsPerBargeId;

        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private UserState State { get; set; }
        [Inject]
        private ApiManagerService api { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState;
            user = authState?.User;
            if (user != null)
            {
                // Only the two admin roles can ever get edit rights; view-only users keep
                // _canUsrEdit false.
                if (user.IsInRole("COST_STANDARDS_ADMIN") ||
                    user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            InitializeVars();
            StateHasChanged();
        }

        private async void InitializeVars()
        {
            _loading = true;
            allTonsPerBarges = await GetAllTonsPerBarges();

            locations = await api.GetLocations();
            commodities = await api.GetCommodities();
            bargeTypes = await api.GetBargeTypes();

            // Years are kept as strings, newest first, so the year selector and the filters
            // compare against year.ToString().
            years = allTonsPerBarges?.DistinctBy(x => x.year.ToString())?.OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString())?.ToList()!;
            // If the load failed and the list is empty, Max over strings returns null, so maxYear
            // and selectedYear become null and the grid shows no rows.
            maxYear = allTonsPerBarges?.Max(x => x.year.ToString());
            selectedYear = maxYear;

            filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == maxYear)?.ToList();

            // A real id from the dialog means the add worked, so the new row is looked up in the
            // freshly loaded latest-year list and marked as saved.
            if (newTonsPerBargeId is not null && newTonsPerBargeId != Guid.Empty && newTonsPerBargeId is Guid)
            {
                rowToEdit = filteredTonsPerBarges.Where(x => x.id == newTonsPerBargeId).FirstOrDefault();
                rowToEdit.showSavedFailure = false;
                rowToEdit.showSavedSuccess = true;
            }

            // If TonsPerBarge Update or Save cannot find an existing TonsPerBarge or it is not created then show a save failure
            if (newTonsPerBargeId == Guid.Empty)
            {
                rowToEdit.showSavedFailure = true;
                rowToEdit.showSavedSuccess = false;
                rowToEdit.originLocation = null;
            }

            // Reset the newTonsPerBargeId
            newTonsPerBargeId = null;

            _loading = false;
            // Passing "Year" clears all four other selections, so the reloaded grid starts
            // unfiltered apart from the year.
            ClearSelection("Year");
            StateHasChanged();
        }

        private async Task<IEnumerable<TonsPerBarge>> SearchOriginLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
            {
                allTonsPerBarges.Where(x => x.year.ToString() == selectedYear).ToList();
                // Returns one record per distinct origin name to act as the autocomplete option;
                // an empty search shows them all.
                return allTonsPerBarges.DistinctBy(x => x.originLocation).AsEnumerable();
            }

            allTonsPerBarges.Where(x => x.year.ToString() == selectedYear).ToList();
            // Matches are case-insensitive substrings, so typing "ort" matches any origin
            // containing "ORT" or "ort".
            return allTonsPerBarges.DistinctBy(x => x.originLocation).Where(x => x.originLocation.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        private async Task<IEnumerable<TonsPerBarge>> SearchDestinationLocation(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
            {
                allTonsPerBarges.Where(x => x.year.ToString() == selectedYear).ToList();
                return allTonsPerBarges.DistinctBy(x => x.destinationLocation).AsEnumerable();
            }

            allTonsPerBarges.Where(x => x.year.ToString() == selectedYear).ToList();
            return allTonsPerBarges.DistinctBy(x => x.destinationLocation).Where(x => x.destinationLocation.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        private async Task<IEnumerable<TonsPerBarge>> SearchCommodity(string value, CancellationToken token)
        {
            if (string.IsNullOrEmpty(value))
            {
                allTonsPerBarges.Where(x => x.year.ToString() == selectedYear).ToList();
                return allTonsPerBarges.DistinctBy(x => x.commodityName).AsEnumerable();
            }

            allTonsPerBarges.Where(x => x.year.ToString() == selectedYear).ToList();
            return allTonsPerBarges.DistinctBy(x => x.commodityName).Where(x => x.commodityName.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        private void FilterGridByOriginLocation()
        {
            if (selectedOriginLocation != null)
            {
                rowToEdit.showSavedFailure = false;
                rowToEdit.showSavedSuccess = false;

                // Only the year and the origin apply here; the destination, commodity and barge
                // selections are cleared below, so filters do not combine.
                filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == selectedYear)?.Where(x => x.originLocationId.ToString() == selectedOriginLocation.originLocationId.ToString())?.ToList();
                ClearSelection("Origin");
            }
        }

        private void FilterGridByDestinationLocation()
        {
            if (selectedDestinationLocation != null)
            {
                rowToEdit.showSavedFailure = false;
                rowToEdit.showSavedSuccess = false;

                filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == selectedYear)?.Where(x => x.destinationLocationId.ToString() == selectedDestinationLocation.destinationLocationId.ToString())?.ToList();
                ClearSelection("Destination");
            }
        }

        private void FilterGridByCommodity()
        {
            if (selectedCommodity != null)
            {
                rowToEdit.showSavedFailure = false;
                rowToEdit.showSavedSuccess = false;

                filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == selectedYear)?.Where(x => x.commodityId.ToString() == selectedCommodity.commodityId.ToString())?.ToList();
                ClearSelection("Commodity");
            }
        }

        private void FilterGridByBarge()
        {
            if (string.IsNullOrEmpty(selectedBarge) == false)
            {
                rowToEdit.showSavedFailure = false;
                rowToEdit.showSavedSuccess = false;

                // "AllBarges" is the option that drops the barge filter and shows the whole year
                // again.
                if (selectedBarge != "AllBarges")
                {
                    filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == selectedYear)?.Where(x => x.bargeType.ToString() == selectedBarge)?.ToList();
                }
                else
                {
                    filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == selectedYear).ToList();
                }

                ClearSelection("Barge");
            }
        }

        private void BackupItem(object element)
        {
            // Setting rowToEdit here makes later save status flags show on the row that was opened
            // for editing.
            rowToEdit = (TonsPerBarge)element; /* MudBlazor 7's edit button no longer passes its click on to the row */
            rowToEdit.showSavedFailure = false;
            rowToEdit.showSavedSuccess = false;

            elementBeforeEdit = new()
            {
                tons = ((TonsPerBarge)element).tons
            };
            // Adding stays disabled while a row is being edited; Save or a reset turns it back on.
            isAddDisabled = true;
            StateHasChanged();
        }

        private void ResetItemToOriginalValues(object element)
        {
            ((TonsPerBarge)element).tons = elementBeforeEdit?.tons;
            isAddDisabled = false;
            StateHasChanged();
        }

        private async Task Save(TonsPerBarge obj)
        {
            // A record that already has an id is sent as an update; a new record keeps whatever
            // action it already carries.
            if (obj.id != Guid.Empty)
            {
                obj.action = "UPDATE";
            }

            obj.userEmail = State?.GetCurrentUser()?.email;
            // The outcome is shown on rowToEdit, the row chosen in BackupItem, not necessarily on
            // obj.
            var success = await api.UpsertTonsPerBarge(obj);

            rowToEdit.showSavedFailure = success == false;
            rowToEdit.showSavedSuccess = success == true;

            isAddDisabled = false;
            StateHasChanged();
        }

        private async Task<List<TonsPerBarge>> GetAllTonsPerBarges()
        {
            var tonsPerBarges = new List<TonsPerBarge>();
            try
            {
                // If this call throws, the empty list made above is returned, so the page still
                // renders with no data instead of failing.
                tonsPerBarges = await api.GetAllTonsPerBarges();
            }
            catch (Exception)
            {
                // sometime odd errors are triggered in certain browsers but the data will grid display data anyway
            }

            return tonsPerBarges;
        }

        private void SelectedYearChange(string year)
        {
            selectedYear = year;
            _canUsrEdit = false;
            // The grid resets to every record of the chosen year, dropping any origin,
            // destination, commodity or barge filter.
            filteredTonsPerBarges = allTonsPerBarges?.Where(x => x.year.ToString() == year)?.ToList();

            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") ||
                    user.IsInRole("ADMINISTRATOR"))
                {
                    // Admins can edit only the latest year; with years "2024" and "2023", choosing
                    // "2023" sets _canUsrEdit false.
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            ClearSelection("Year");
            // Adding follows the same latest-year rule for every user, whatever their role.
            isAddDisabled = selectedYear != maxYear;
        }

        /// <summary>
        /// selectedValue names the filter just applied, which is kept while all the others are
        /// reset.
        /// </summary>
        private void ClearSelection(string selectedValue)
        {
            if (selectedValue != "Origin" && selectedOriginLocation != null)
            {
                selectedOriginLocation = null;
            }

            if (selectedValue != "Destination" && selectedDestinationLocation != null)
            {
                selectedDestinationLocation = null;
            }

            if (selectedValue != "Commodity" && selectedCommodity != null)
            {
                selectedCommodity = null;
            }

            if (selectedValue != "Barge")
            {
                // The barge selection is reset to an empty string rather than null, which
                // FilterGridByBarge treats as no filter.
                selectedBarge = string.Empty;
            }
        }

        private async Task OpenDialog()
        {
            //pass latest tons per barges with all columns for the latest year
            //to prefill anything not filled already
            List<TonsPerBarge> latestYearTonsPerBarges = new();
            // The dialog always gets the latest year's rows for prefilling, even when an older
            // year is selected.
            latestYearTonsPerBarges = this.allTonsPerBarges?.Where(x => x.year.ToString() == maxYear)?.ToList();

            var parameters = new DialogParameters<CmpAddTonsPerBarge>
            {
                { x => x.locationList, locations },
                { x => x.bargeTypeList, bargeTypes },
                { x => x.commodityList, commodities },
                { x => x.tonsPerBarges, latestYearTonsPerBarges },
                { x => x.selectedYear, selectedYear }
            };

            // Escape and backdrop clicks do not close the dialog, so it ends only through its own
            // buttons.
            var options = new DialogOptions { CloseOnEscapeKey = false, BackdropClick = false, NoHeader = false, FullWidth = true, MaxWidth = MaxWidth.ExtraLarge };
            var dialog = await DialogService.ShowAsync<CmpAddTonsPerBarge>("Add new tons per barge", parameters, options);
            var result = await dialog.Result;

            if (result.Canceled == false)
            {
                // The dialog returns the new record's id, or Guid.Empty on failure; InitializeVars
                // then reloads everything and uses this id to mark the row.
                newTonsPerBargeId = Guid.Parse(result.Data.ToString());
                InitializeVars();
            }
        }
    }
}
