/*
 * Wraps each backend call in a typed method. List reads go through GetList, which turns a JSON
 * null body into an empty list. Writes go through Post, which reports true only for a success
 * status whose body is the JSON value true. Each cost, operational and master-data resource has
 * one path under api/ that serves GET to read and POST to upsert. Audit reads take a table name;
 * directory calls sit under api/directory and year actions under api/years. All paths are relative
 * to the base address Program sets.
 */
using System.Net.Http.Json;
using CostStandards.Client.Models;
using CostStandards.Client.Models.Audit;
using CostStandards.Client.Models.Cost;
using CostStandards.Client.Models.MasterData;
using CostStandards.Client.Models.Operational;

namespace CostStandards.Client.Services
{
    /// <summary>The app's client of the backend API; requests carry the signed-in user's access token.</summary>
    public class ApiManagerService
    {
        /// <summary>
        /// The scoped client from Program, whose base address is the app's origin and whose handler
        /// attaches the access token.
        /// </summary>
        private readonly HttpClient http;

        public ApiManagerService(HttpClient http)
        {
            this.http = http;
        }

        /// <summary>
        /// GetFromJsonAsync throws HttpRequestException on a non-success status, so failures
        /// surface as exceptions rather than empty lists; only a null body gives an empty list.
        /// </summary>
        private async Task<List<T>> GetList<T>(string uri) => await http.GetFromJsonAsync<List<T>>(uri) ?? new List<T>();

        private async Task<bool> Post<T>(string uri, T value)
        {
            var response = await http.PostAsJsonAsync(uri, value);
            // The && short-circuits, so a failed response body is never read; a success body that
            // is not a JSON boolean makes ReadFromJsonAsync throw.
            return response.IsSuccessStatusCode && await response.Content.ReadFromJsonAsync<bool>();
        }

        public Task<List<BargeTypeCost>> GetAllBargeTypeCosts() => GetList<BargeTypeCost>("api/BargeTypeCosts");
        public Task<List<CleaningCost>> GetAllCleaningCosts() => GetList<CleaningCost>("api/CleaningCosts");
        public Task<List<CommodityCost>> GetAllCommodityCosts() => GetList<CommodityCost>("api/CommodityCosts");
        public Task<List<EmptyProrationCost>> GetAllEmptyProrationCosts() => GetList<EmptyProrationCost>("api/EmptyProrationCosts");
        public Task<List<FuelCost>> GetAllFuelCosts() => GetList<FuelCost>("api/FuelCosts");
        public Task<List<InterchangePortCost>> GetAllInterchangePortCosts() => GetList<InterchangePortCost>("api/InterchangePortCosts");
        public Task<List<LocationCost>> GetAllLocationCosts() => GetList<LocationCost>("api/LocationCosts");
        public Task<List<OverheadCost>> GetAllOverheadCosts() => GetList<OverheadCost>("api/OverheadCosts");
        public Task<List<PoolingDayCost>> GetAllPoolingDayCosts() => GetList<PoolingDayCost>("api/PoolingDayCosts");
        public Task<List<TowSizeCost>> GetAllTowSizeCosts() => GetList<TowSizeCost>("api/TowSizeCosts");
        public Task<List<UnitTowBoatCost>> GetAllUnitTowBoatCosts() => GetList<UnitTowBoatCost>("api/UnitTowBoatCosts");
        public Task<List<AwaitPickupDay>> GetAllAwaitPickupDays() => GetList<AwaitPickupDay>("api/AwaitPickupDays");
        public Task<List<BackhaulDistrict>> GetAllBackhaulDistricts() => GetList<BackhaulDistrict>("api/BackhaulDistricts");
        public Task<List<TonsPerBarge>> GetAllTonsPerBarges() => GetList<TonsPerBarge>("api/TonsPerBarges");
        public Task<List<RiverMaster>> GetAllRivers() => GetList<RiverMaster>("api/Rivers");
        public Task<List<BargeType>> GetBargeTypes() => GetList<BargeType>("api/BargeTypes");
        public Task<List<Commodity>> GetCommodities() => GetList<Commodity>("api/Commodities");
        public Task<List<Location>> GetLocations() => GetList<Location>("api/Locations");

        /// <summary>
        /// Each upsert posts to the same path its read uses; the bool follows Post's rule, so false
        /// can mean an error status or a server answer of false.
        /// </summary>
        public Task<bool> UpsertBargeTypeCost(BargeTypeCost value) => Post("api/BargeTypeCosts", value);
        public Task<bool> UpsertCleaningCost(CleaningCost value) => Post("api/CleaningCosts", value);
        public Task<bool> UpsertCommodityCost(CommodityCost value) => Post("api/CommodityCosts", value);
        public Task<bool> UpsertEmptyProrationCost(EmptyProrationCost value) => Post("api/EmptyProrationCosts", value);
        public Task<bool> UpsertFuelCost(FuelCost value) => Post("api/FuelCosts", value);
        public Task<bool> UpsertInterchangePortCost(InterchangePortCost value) => Post("api/InterchangePortCosts", value);
        public Task<bool> UpsertLocationCost(LocationCost value) => Post("api/LocationCosts", value);
        public Task<bool> UpsertOverheadCost(OverheadCost value) => Post("api/OverheadCosts", value);
        public Task<bool> UpsertPoolingDayCost(PoolingDayCost value) => Post("api/PoolingDayCosts", value);
        public Task<bool> UpsertTowSizeCost(TowSizeCost value) => Post("api/TowSizeCosts", value);
        public Task<bool> UpsertUnitTowBoatCost(UnitTowBoatCost value) => Post("api/UnitTowBoatCosts", value);
        public Task<bool> UpsertAwaitPickupDays(AwaitPickupDay value) => Post("api/AwaitPickupDays", value);
        public Task<bool> UpsertTonsPerBarge(TonsPerBarge value) => Post("api/TonsPerBarges", value);
        public Task<bool> UpsertBargeType(BargeType value) => Post("api/BargeTypes", value);
        public Task<bool> UpsertLocation(Location value) => Post("api/Locations", value);

        /// <summary>
        /// The table name is appended as is, e.g. "FuelCosts" gives api/audit/FuelCosts; it is not
        /// escaped, so it must be a plain path segment.
        /// </summary>
        public Task<List<T>> GetAudit<T>(string table) => GetList<T>("api/audit/" + table);

        public Task<List<AdGrps>> GetAdGroups() => GetList<AdGrps>("api/directory/groups");
        /// <summary>
        /// groupId goes into the path unescaped.
        /// </summary>
        public Task<List<UserResponse>> GetUsersByAdGroup(string groupId) => GetList<UserResponse>($"api/directory/groups/{groupId}/users");
        public Task<UserResponse> GetUserAdByEmail(string email) => http.GetFromJsonAsync<UserResponse>("api/directory/users?email=" + Uri.EscapeDataString(email ?? ""));
        /// <summary>
        /// Both ids go into the path; userId is also sent as the JSON string body.
        /// </summary>
        public Task<bool> AddUserToAdGroupAsync(string userId, string groupId) => Post($"api/directory/groups/{groupId}/users/{userId}", userId);
        /// <summary>
        /// Only the status decides the result; no body is read.
        /// </summary>
        public async Task<bool> RemoveUserFromAdGroupAsync(string userId, string groupId)
            => (await http.DeleteAsync($"api/directory/groups/{groupId}/users/{userId}")).IsSuccessStatusCode;
        public Task<List<EmployeeInformation>> GetAllShoreSideEmployees() => GetList<EmployeeInformation>("api/directory/employees");
        /// <summary>
        /// The action string is both the path segment and the JSON body, and it is not escaped.
        /// </summary>
        public Task<bool> AddRemoveNewYearCosts(string action) => Post("api/years/" + action, action);
    }
}
