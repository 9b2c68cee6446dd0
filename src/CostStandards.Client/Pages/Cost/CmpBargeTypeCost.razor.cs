/*
 * Loads every barge type cost record, groups the records by year and shows the chosen year's rows,
 * letting admin users edit rows of the latest year and add costs for barge types that lack a
 * record in it. OnInitializedAsync decides edit rights and starts InitializeVars, which fetches
 * costs and barge types and derives the year list, the latest year, the shown rows and the missing
 * barge types. An edit goes through EditButtonClick, which snapshots the row, then
 * OnTextChangeHandler, which writes typed values into it, and ends in Save or Cancel; Cancel
 * restores the snapshot. OpenDialog adds a record and then reruns InitializeVars, which marks the
 * new row.
 */
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Pages.Cost.DialogService;
using CostStandards.Client.Services;
using CostStandards.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http.Json;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Claims;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.Web;

namespace CostStandards.Client.Pages.Cost
{
    [Authorize(Roles = "ADMINISTRATOR,COST_STANDARDS_ADMIN,COST_STANDARDS_VIEW")]
    [Route("/BargeType")]
    public partial class CmpBargeTypeCost
    {
        [CascadingParameter]
        private Task<AuthenticationState> authenticationState { get; set; }
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private UserState State { get; set; }
        [Inject] private ApiManagerService api { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Records for all years; filteredBargeTypeCosts is recomputed from this list on each year
        /// change.
        /// </summary>
        private List<BargeTypeCost> bgTypeCost = new List<BargeTypeCost>();

        private List<BargeTypeCost> filteredBargeTypeCosts = new List<BargeTypeCost>();

        private BargeTypeCost bargeTypeCostForInsert = new BargeTypeCost();

        private List<BargeType> bargeTypes = new List<BargeType>();

        private List<string> propertiesToHide = new List<string>();

        /// <summary>
        /// Distinct years as strings, newest first, for the year selector.
        /// </summary>
        private List<string> years = new List<string>();

        private string selectedYear { get; set; }

        /// <summary>
        /// Largest year string in the data; only this year can be edited or extended.
        /// </summary>
        private string maxYear { get; set; }

        /// <summary>
        /// Barge types with no cost row in the latest year, passed to the add dialog.
        /// </summary>
        private List<BargeType> missingBargeTypes = new List<BargeType>();

        private bool isAddDisabled = true;

        /// <summary>
        /// Row currently in edit mode; it starts as a blank placeholder so the first
        /// EditButtonClick has something to cancel.
        /// </summary>
        BargeTypeCost selectedModelForEdit = new BargeTypeCost();

        private bool _loading;

        private bool _canUsrEdit = false;

        /// <summary>
        /// Snapshot of the edited row's cost fields, used by ResetItemToOriginalValues and matched
        /// by id in cleanUpDisplayGrid.
        /// </summary>
        private BargeTypeCost elementBeforeEdit;

        ClaimsPrincipal user;

        protected override async Task OnInitializedAsync()
        {
            _loading = true;

            var authState = await authenticationState;
            user = authState?.User;

            if (user != null)
            {
                // Only these two roles may edit; the view-only role from the Authorize attribute
                // leaves _canUsrEdit false.
                if (user.IsInRole("COST_STANDARDS_ADMIN") ||
                    user.IsInRole("ADMINISTRATOR"))
                {
                    _canUsrEdit = true;
                }
            }
            // InitializeVars is async void and is not awaited, so it calls StateHasChanged itself
            // once its data arrive.
            InitializeVars();


            StateHasChanged();
            _loading = false;
        }


        /// <summary>
        /// Restores the passed row from the snapshot, but the status flags are cleared on
        /// selectedModelForEdit, whichever row is passed.
        /// </summary>
        private void Cancel(BargeTypeCost canceledRecord)
        {
            ResetItemToOriginalValues(canceledRecord);
            selectedModelForEdit.showSavedFailure = false;
            selectedModelForEdit.showSavedSuccess = false;
            selectedModelForEdit.showEdit = false;
            isAddDisabled = false;
        }


        /// <summary>
        /// Parses the text as decimal into the edited row's property; any conversion failure, such
        /// as "" or "abc", stores null, while "12.5" stores 12.5.
        /// </summary>
        public void OnTextChangeHandler(string value, System.Reflection.PropertyInfo prop)
        {
            try
            {
                prop.SetValue(selectedModelForEdit, Convert.ToDecimal(value));
            }
            catch (Exception)
            {
                prop.SetValue(selectedModelForEdit, null);
            }
            StateHasChanged();
        }

        private async void Save()
        {
            // A non-empty id marks an existing row; otherwise action keeps whatever value the row
            // already has.
            if (selectedModelForEdit.id != Guid.Empty)
            {
                selectedModelForEdit.action = "UPDATE";
            }

            selectedModelForEdit.userEmail = State?.GetCurrentUser()?.email;

            bool saved = await api.UpsertBargeTypeCost(selectedModelForEdit);
            selectedModelForEdit.showSavedFailure = !saved;
            selectedModelForEdit.showSavedSuccess = saved;
            selectedModelForEdit.showEdit = false;
            selectedModelForEdit.showDetails = true;

            // Pointing the snapshot at the saved row itself makes a later Cancel copy the row onto
            // itself, so saved values are kept.
            if (saved) elementBeforeEdit = selectedModelForEdit;

            isAddDisabled = false;
            StateHasChanged();
        }

        private async void InitializeVars()
        {

            propertiesToHide = BargeTypeCost.propertiesToHide;
            bgTypeCost = await GetAllBargeTypeCosts();

            // Example: rows for 2023, 2024 and 2024 give ["2024", "2023"].
            years = bgTypeCost?.DistinctBy(x => x.year.ToString())?.OrderByDescending(x => x.year.ToString()).Select(x => x.year.ToString())?.ToList();

            // Compares year strings; on an empty list this yields null, so no row matches and
            // nothing is shown.
            maxYear = bgTypeCost.Max(x => x.year.ToString());

            selectedYear = maxYear;



            // Each reload shows the latest year again, even if another year was selected before
            // the add dialog.
            filteredBargeTypeCosts = bgTypeCost?.Where(x => x.year.ToString() == maxYear).ToList();

            bargeTypes = await api.GetBargeTypes();

            // New BargeType objects are built rather than reusing the fetched ones, so action and
            // userEmail are set only on these copies.
            missingBargeTypes = bargeTypes
               .Where(bt => !filteredBargeTypeCosts.Any(btc => btc.bargeTypeId == bt.id))
               .Select(bt => new BargeType
               {
                   id = bt.id,
                   bargeType = bt.bargeType,
                   action = "INSERT",
                   userEmail = State?.GetCurrentUser()?.email
               })
               .ToList();


            // Set by OpenDialog after a successful add; that row opens with its success notice.
            if (newBgTypeCostId != null && newBgTypeCostId != Guid.Empty)
            {
                displaySavedFailure = false;

                foreach (var bc in filteredBargeTypeCosts)
                {
                    if (bc.id == newBgTypeCostId)

                    {
                        bc.showDetails = true;
                        bc.showSavedSuccess = true;
                        bc.showSavedFailure = false;
                    }

                }
            }

            // An empty id returned by the dialog is taken as a failed insert.
            if (newBgTypeCostId == Guid.Empty)
            {
                displaySavedFailure = true;

            }
            // Cleared so later reloads do not mark the same row again.
            newBgTypeCostId = null;
            StateHasChanged();
        }

        public string GetPropValue(object source, string propertyName)
        {

            try
            {

                // Property names match case-insensitively, so "TotalBargeCost" finds
                // totalBargeCost; a missing property, a null value or a throwing getter all give
                // "".
                System.Reflection.PropertyInfo property = source.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
                if (property != null && property.GetValue(source) != null)
                {
                    return property?.GetValue(source)?.ToString();
                }
            }
            catch (Exception)
            {
                return "";
            }

            return "";

        }

        private async Task<List<BargeTypeCost>> GetAllBargeTypeCosts()
        {
            List<BargeTypeCost> bargeTypeCost = new List<BargeTypeCost>();

            try
            {

                // On failure the snackbar reports the error and the empty list is returned, so
                // callers never see the exception.
                bargeTypeCost = await api.GetAllBargeTypeCosts();


            }
            catch (Exception ex)
            {
                Snackbar.Add($"Loading the barge type costs failed: {ex.Message}", Severity.Error);
            }

            return bargeTypeCost;
        }



        void EditButtonClick(BargeTypeCost clickedRecord)
        {
            // Order matters: the previous row is restored from the old snapshot before BackupItem
            // overwrites it with the clicked row's values.
            Cancel(selectedModelForEdit);
            BackupItem(clickedRecord);
            selectedModelForEdit.showEdit = false;
            selectedModelForEdit = clickedRecord;
            // Cancel has just set showEdit false on the previous row, so clicking the same row
            // again turns edit mode back on.
            selectedModelForEdit.showEdit = !selectedModelForEdit.showEdit;
            isAddDisabled = true;
        }

        void RowClick(TableRowClickEventArgs<BargeTypeCost> clickedRecord)
        {
            if (clickedRecord?.Item != null)
            {
                try
                {
                    // Toggles the expanded detail view; exceptions here are ignored.
                    clickedRecord.Item.showDetails = !clickedRecord.Item.showDetails;
                }
                catch (Exception)
                {
                }
            }

        }

        string FormatPropertyValue(object propValue)
        {


            // Values that are null or not numeric show "-"; numbers use 4-decimal currency in the
            // current culture, e.g. 12.5 gives "$12.5000" in en-US.
            if (!double.TryParse(propValue?.ToString(), out double propValueTyped))
            {
                return "-";
            }
            return propValueTyped.ToString("C4");
        }

        string GetFriendlyName(string propName)
        {

            string name = "";

            // Inserts a space before each inner capitalized word, uppercase or digit run, and
            // digit group, e.g. "cleaningDaysDed" becomes "cleaning Days Ded" and "contribution1"
            // becomes "contribution 1".
            name = Regex.Replace(propName, @"(?<a>(?<!^)((?:[A-Z][a-z])|(?:(?<!^[A-Z]+)[A-Z0-9]+(?:(?=[A-Z][a-z])|$))|(?:[0-9]+)))", " ${a}");

            name = ToUpperCase(name);

            return name ?? "";
        }

        public string ToUpperCase(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            char[] a = s.ToCharArray();
            // Only the first character is uppercased, so "cleaning Days Ded" becomes "Cleaning
            // Days Ded".
            a[0] = char.ToUpper(a[0]);
            return new string(a);
        }

        // backup the item
        private void BackupItem(object element)
        {
            // A new object is built so the snapshot keeps the old values while reflection edits
            // the live row; id is copied for the match in cleanUpDisplayGrid.
            elementBeforeEdit = new()
            {
                totalBargeCost = ((BargeTypeCost)element).totalBargeCost,
                variableBargeCost = ((BargeTypeCost)element).variableBargeCost,
                contribution1 = ((BargeTypeCost)element).contribution1,
                contribution2 = ((BargeTypeCost)element).contribution2,
                contribution3 = ((BargeTypeCost)element).contribution3,
                cleaningDaysDed = ((BargeTypeCost)element).cleaningDaysDed,
                cleaningDaysNonDed = ((BargeTypeCost)element).cleaningDaysNonDed,
                shiftToClean = ((BargeTypeCost)element).shiftToClean,
                shiftToCleanDedSuperTank = ((BargeTypeCost)element).shiftToCleanDedSuperTank,
                bargeRepair = ((BargeTypeCost)element).bargeRepair,
                id = ((BargeTypeCost)element).id,
            };
        }
        /// <summary>
        /// With no snapshot, every listed field is set to null, as happens to the blank placeholder
        /// on the first edit click.
        /// </summary>
        private void ResetItemToOriginalValues(object element)
        {
            ((BargeTypeCost)element).totalBargeCost = elementBeforeEdit?.totalBargeCost;
            ((BargeTypeCost)element).variableBargeCost = elementBeforeEdit?.variableBargeCost;
            ((BargeTypeCost)element).contribution1 = elementBeforeEdit?.contribution1;
            ((BargeTypeCost)element).contribution2 = elementBeforeEdit?.contribution2;
            ((BargeTypeCost)element).contribution3 = elementBeforeEdit?.contribution3;
            ((BargeTypeCost)element).cleaningDaysDed = elementBeforeEdit?.cleaningDaysDed;
            ((BargeTypeCost)element).cleaningDaysNonDed = elementBeforeEdit?.cleaningDaysNonDed;
            ((BargeTypeCost)element).shiftToClean = elementBeforeEdit?.shiftToClean;
            ((BargeTypeCost)element).shiftToCleanDedSuperTank = elementBeforeEdit?.shiftToCleanDedSuperTank;
            ((BargeTypeCost)element).bargeRepair = elementBeforeEdit?.bargeRepair;
        }


        private void SelectedYearChange(string year)
        {
            selectedYear = year;

            // Edit rights are recomputed: admins may edit only when the latest year is selected.
            _canUsrEdit = false;

            filteredBargeTypeCosts = bgTypeCost?.Where(x => x.year.ToString() == year).ToList();

            if (user != null)
            {
                if (user.IsInRole("COST_STANDARDS_ADMIN") ||
                    user.IsInRole("ADMINISTRATOR")
                    )
                {
                    _canUsrEdit = selectedYear == maxYear;
                }
            }

            // Adding needs the latest year and at least one barge type without a cost row in that
            // year.
            isAddDisabled = missingBargeTypes.Count == 0 || selectedYear != maxYear;
            cleanUpDisplayGrid();

        }

        /// <summary>
        /// Collapses every shown row, and reverts unsaved edits on the row whose id matches the
        /// snapshot, so abandoned edits do not stay in memory.
        /// </summary>
        private void cleanUpDisplayGrid()
        {

            foreach (var filteredTblEntry in filteredBargeTypeCosts)
            {
                filteredTblEntry.showDetails = false;
                filteredTblEntry.showEdit = false;
                if(filteredTblEntry.id == elementBeforeEdit?.id) 
                {
                    Cancel(filteredTblEntry);
                }
            }

        }

        /// <summary>
        /// Id returned by the add dialog; null means no add is pending.
        /// </summary>
        Guid? newBgTypeCostId;

        private bool displaySavedFailure;

        private async Task OpenDialog()
        {
            DialogParameters<CmpAddBargeTypeCost> parameters = new()
            {
                { x => x.bgTypeList, missingBargeTypes },
                { x => x.selectedYear, selectedYear }
            };

            // The dialog closes only through its own buttons, not by Escape or a backdrop click.
            DialogOptions options = new()
            {
                CloseOnEscapeKey = false,
                BackdropClick = false,
                NoHeader = false,
                FullWidth = true,
                MaxWidth = MaxWidth.ExtraLarge,
            };


            var dialog = await DialogService.ShowAsync<CmpAddBargeTypeCost>(null, parameters, options);
            var result = await dialog.Result;

            if (!result.Canceled)
            {
                // result.Data must be a GUID string, or Guid.Parse throws.
                this.newBgTypeCostId = Guid.Parse(result.Data.ToString());

                // Reloads everything so the new row and the shorter missing-type list appear.
                InitializeVars();
            }

        }
    }
}
