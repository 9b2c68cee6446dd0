/*
 * Blazor page that lists barge types and lets the user add one or rename an existing one. On
 * initialization it reads the cascaded authentication state and loads the list from the API
 * service. A row's edit button copies that record into the shared bargeType object and the bound
 * text, and save then sends an update or an insert carrying the current user's email. The
 * bargeType instance and bgType string are form state shared by save, edit and reset, and the list
 * is reloaded after each save attempt.
 */
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Services;
using CostStandards.Client.Shared;
using CostStandards.Client.StateManagement;
using MudBlazor;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace CostStandards.Client.Pages.MasterData
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/MstrBargeTypes")]
    public partial class CmpMstrBargeTypes : ComponentBase
    {

        #region Properties

        private List<BargeType> allbargeTypes = new List<BargeType>();
        private bool _loading = false;
        /// <summary>
        /// Record being edited; an id of Guid.Empty means no row is selected, so save inserts.
        /// </summary>
        private BargeType bargeType = new BargeType();
        private string textLabel = "Enter new barge type:";
        private string? bgType = null;
        /// <summary>
        /// Null means no save since the last reset; true or false is the outcome of the last save.
        /// </summary>
        private bool? isSavedSuccess = null;
        private ClaimsPrincipal? user;
        private MudTextField<string> bgTypeTextBox;

        #endregion

        #region Methods

        protected override async Task OnInitializedAsync()
        {
            var authState = await authenticationState;
            user = authState?.User;
            // Not awaited, since GetBargeTypes is async void, so initialization can finish before
            // the list arrives.
            GetBargeTypes();
        }
        /// <summary>
        /// GetBargeTypes
        /// </summary>

        private async void GetBargeTypes()
        {
            _loading = true;
            allbargeTypes = await api.GetBargeTypes();
            _loading = false;
            // Needed because this async void method runs outside the awaited render cycle, so the
            // table only redraws with the loaded data on this call.
            StateHasChanged();
        }

        /// <summary>
        /// Event Handler For  SaveButton Click
        /// </summary>
        private async void SaveClick()
        {
            bgTypeTextBox?.Validate();

            try
            {
                if (bargeType.id != Guid.Empty)
                {
                    bargeType.action = "UPDATE";
                    // Input is trimmed and upper-cased, e.g. " hopper " is saved as "HOPPER".
                    bargeType.bargeType = bgType.Trim().ToUpper();
                }
                else
                {
                    // Insert mode builds a fresh object with a new Guid.
                    bargeType = new()
                    {
                        action = "INSERT",
                        id = Guid.NewGuid(),
                        bargeType = bgType.Trim().ToUpper()
                    };
                }
                bargeType.userEmail = State?.GetCurrentUser()?.email;
                // Blank or whitespace-only text counts as a failure without calling the API.
                isSavedSuccess = bgType.Trim().Length != 0 ? await api.UpsertBargeType(bargeType) : false;
                if (isSavedSuccess == true)
                {
                    bargeType.bargeType = null;
                    // Clearing the id returns the form to insert mode.
                    bargeType.id = Guid.Empty;
                    bgType = null;
                }
                // Reloads the list whether or not the save succeeded.
                GetBargeTypes();
            }
            catch (Exception)
            {
                // Any exception is reported as a failed save.
                isSavedSuccess = false;
            }
            StateHasChanged();

        }

        /// <summary>
        /// Event Handler For table Row Edit Button Click
        /// </summary>
        private void EditButtonClick(BargeType clickedRecord)
        {
            bgTypeTextBox.ResetValidation();
            textLabel = "Update barge type: " + clickedRecord.bargeType;
            // Only the name and id are copied, so the next save updates this record.
            bargeType.bargeType = clickedRecord.bargeType;
            bargeType.id = clickedRecord.id;
            bgType = clickedRecord.bargeType;
            StateHasChanged();
        }

        /// <summary>
        /// Event Handler For Reset Button Click
        /// </summary>
        private void ResetClick()
        {
            isSavedSuccess = null;

            // reset display messages
            bgTypeTextBox.ResetValidation();

            // reset input boxes
            bgType = null;
            bargeType.bargeType = null;
            bargeType.action = null;
            bargeType.id = Guid.Empty;

            // reset label
            textLabel = "Enter new barge type:";
            StateHasChanged();
        }
        #endregion

        #region Protected/Private Properties
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }
        #endregion
    }
}
